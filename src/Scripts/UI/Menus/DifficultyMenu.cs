/*
 * Shows and stores the active profile's timer setting: 1 for the timed toggle and 0 for untimed.
 */
using UnityEngine;

public class DifficultyMenu : SimpleMenu<DifficultyMenu>
{
    [SerializeField] private DifficultyToggle _timedToggle;
    [SerializeField] private DifficultyToggle _untimedToggle;

    protected override void PostOpenInit()
    {
        // Any stored value other than 1 shows as untimed.
        _timedToggle.Toggle.isOn = ProfileManager.GetDataFromActiveProfile("timer") == 1;
        _untimedToggle.Toggle.isOn = !_timedToggle.Toggle.isOn;
        _timedToggle.OnDifficultyChosen += () => Choose(_timedToggle, 1);
        _untimedToggle.OnDifficultyChosen += () => Choose(_untimedToggle, 0);
    }

    private void Choose(DifficultyToggle toggle, int timer)
    {
        toggle.Toggle.isOn = true;
        ProfileManager.SaveDataToActiveProfile("timer", timer);
    }
}
