/*
 * After opening, activates one language button per icon and passes each one the button that opens
 * this menu, plus its icon. The button array must be at least as long as the icon list.
 */
using UnityEngine;
using UnityEngine.UI;

public class LanguageSelectMenu : SimpleMenu<LanguageSelectMenu>
{
    [SerializeField]
    private LanguageButton[] _languageButtons;
    [SerializeField]
    private LanguageIcons _icons;

    protected override void PostOpenInit()
    {
        Button btn = FindObjectOfType<LanguageOpenMenuButton>().GetComponent<Button>();
        for (int i = 0; i < _icons.Length; i++)
        {
            LanguageButton lb = _languageButtons[i];
            lb.gameObject.SetActive(true);
            lb.Init(btn, _icons[i]);
        }
    }
}
