/*
 * After each open, asks the Blackboard to refresh all item views under this menu, inactive ones
 * included.
 */
using UnityEngine;

public class BlackboardMenu : SimpleMenu<BlackboardMenu>
{
    [SerializeField] private Blackboard _blackboard;

    protected override void PostOpenInit() =>
        _blackboard.UpdateAchievementProgress(GetComponentsInChildren<BlackboardItemView>(true));

    public void OpenAchievementInfo(int index)
    {
        // StartCoroutine runs Open before the first yield, so HiddenObjectInfoMenu.I is set on the
        // next line.
        StartCoroutine(HiddenObjectInfoMenu.OpenAnimated());
        HiddenObjectInfoMenu.I.SetInfo(_blackboard.GetInfo(index));
    }
}
