/// <summary>
/// Opens the help view animated and shows the page matching the button's index.
/// </summary>
public class HelpMenu : SimpleMenu<HelpMenu>
{
    public void OpenHelpViewMenu(int typeIndex)
    {
        StartCoroutine(Menu<HelpViewMenu>.OpenAnimated());
        Menu<HelpViewMenu>.I.SetHelpView((HelpViewMenu.HelpViewType)typeIndex);
    }
}
