/// <summary>
/// The scenes in build order; the value is the scene's build index.
/// </summary>
public enum Scene
{
    SplashScene = 0,
    MenuScene = 1,
    GameLoadingScene = 2,
    GameScene = 3
}
