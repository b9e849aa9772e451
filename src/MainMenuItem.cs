/// <summary>
/// The entries of the main menu.
/// </summary>
public enum MainMenuItem
{
    Play,
    Store,
    Settings
}
