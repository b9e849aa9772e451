/// <summary>
/// The screens of the menu scene.
/// </summary>
public enum ScreenItem
{
    MainMenu,
    Settings,
    LevelSelection,
    Store
}
