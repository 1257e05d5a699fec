/// <summary>
/// Menu type that adds no members to its SimpleMenu base.
/// </summary>
public class CreditsMenu : SimpleMenu<CreditsMenu>
{
}
