/*
 * Drives the game scene by wiring the HUD, pause, settings, store, level-over and game-over panels
 * to the game controller. Start takes the shared GameState, subscribes to every panel event,
 * starts music unless muted, then shows the HUD and starts play. Each handler hides the panel that
 * raised the event, shows the next one and pauses, resumes or restarts play as needed. Opening the
 * store records its opener in _currentStoreInvokeSource, and the store-close handler uses it to
 * restore that panel; _hasCurrentLevelCompleted keeps the last result so the level-over panel can
 * be shown again. Leaving for the menu goes through OnSceneDismissed.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class GameSceneController : MonoBehaviour
{
    // PRIVATE MEMBERS

    private enum StoreInvokeSource
    {
        /// <summary>
        /// None is the value set in Start; the store-close switch has no case for it.
        /// </summary>
        None,
        Pause,
        HUD,
        LevelOver,
        Game,
        GameOver,
        Settings
    }

    /// <summary>
    /// GameState is a class, so this is the same object AppController holds and counts read here
    /// are live; it is assigned in Start, so no handler may run before Start.
    /// </summary>
    private GameState _gameState;
    /// <summary>
    /// Result of the last finished level, kept so the level-over panel can be shown again with the
    /// same outcome after the store closes.
    /// </summary>
    private bool _hasCurrentLevelCompleted;
    /// <summary>
    /// Records which panel opened the store; the store-close switch reads it to decide what to show
    /// next, and it is not cleared after use.
    /// </summary>
    private StoreInvokeSource _currentStoreInvokeSource;

    // PUBLIC MEMBERS

    public GameController GameController;
    public InputController InputController;
    public GameOverController GameOverController;
    public PauseMenuController PauseMenuController;
    public HUDController HUDController;
    public SettingsController SettingsController;
    public LevelOverController LevelOverController;
    public StoreController StoreController;

    public AudioClip BackgroundMusic;
    public AudioClip GameOverWinSound;
    public AudioClip GameOverLoseSound;

    // DELEGATES AND EVENTS

    public event EventHandler<SceneNavigationEventArgs> SceneDismissed;

    // MONOBHEAVIOUR

    // Start is called before the first frame update
    void Start()
    {
        _gameState = AppController.GetSharedInstance().GameState;
        _currentStoreInvokeSource = StoreInvokeSource.None;

        HUDController.PauseSelected += HUDController_PauseSelected;
        HUDController.StoreSelected += HUDController_StoreSelected;
        HUDController.LazyScopePowerUpSelected += HUDController_LazyScopePowerUpSelected;
        HUDController.SlowWheelPowerUpSelected += HUDController_SlowWheelPowerUpSelected;
        PauseMenuController.ResumeSelected += PauseMenuController_ResumeSelected;
        PauseMenuController.SettingsSelected += PauseMenuController_SettingsSelected;
        PauseMenuController.StoreSelected += PauseMenuController_StoreSelected;
        PauseMenuController.RestartSelected += PauseMenuController_RestartSelected;
        PauseMenuController.QuitToMenuSelected += PauseMenuController_QuitToMenuSelected;
        PauseMenuController.MuteButtonSelected += PauseMenuController_MuteButtonSelected;
        SettingsController.BackToMenuSelected += SettingsController_BackToMenuSelected;
        SettingsController.StoreSelected += SettingsController_StoreSelected;
        GameController.StoreSelected += GameController_StoreSelected;
        GameController.GameOver += GameController_GameOver;
        LevelOverController.ReplaySelected += LevelOverController_ReplaySelected;
        LevelOverController.PlayNextLevelSelected += LevelOverController_PlayNextLevelSelected;
        LevelOverController.QuitToMenuSelected += LevelOverController_QuitToMenuSelected;
        LevelOverController.StoreSelected += LevelOverController_StoreSelected;
        GameOverController.ReplaySelected += GameOverController_ReplaySelected;
        GameOverController.PlayNextLevelSelected += GameOverController_PlayNextLevelSelected;
        GameOverController.StoreSelected += GameOverController_StoreSelected;
        GameOverController.QuitToMenuSelected += GameOverController_QuitToMenuSelected;
        StoreController.BackToMenuSelected += StoreController_BackToMenuSelected;

        // play background music
        if (AppController.GetSharedInstance().GameSettings.IsMuteOn == false)
        {
            // When muted at start, no music plays until the mute toggle turns it back on.
            AudioController.GetSharedInstance().PlayMusic(BackgroundMusic, true);
        }

        // start the game
        HUDController.Show();
        // The HUD is shown before StartGame so its buttons respond as soon as play begins.
        GameController.StartGame();
    }

    // Update is called once per frame
    void Update()
    {
    }

    void OnDestroy()
    {
    }

    // HUD controller delegate implementation

    private void HUDController_PauseSelected(object sender, EventArgs e)
    {
        // Hide the HUD so its buttons stop responding, freeze play, then show the pause menu;
        // resume reverses this order.
        HUDController.Hide();
        GameController.PauseGame();
        PauseMenuController.Show();
    }

    private void HUDController_LazyScopePowerUpSelected(object sender, EventArgs e)
    {
        // With at least one lazy-scope item the power-up is used and its button locked; with zero,
        // play is paused and the in-app store opens, and the HUD source makes closing the store
        // resume play.
        if (_gameState.LazyScope > 0)
        {
            HUDController.DisableLazyScopePowerup();
            GameController.ActivateLazyScopePowerUp();
        }
        else
        {
            _currentStoreInvokeSource = StoreInvokeSource.HUD;
            HUDController.Hide();
            GameController.PauseGame();
            StoreController.Show(StoreDisplayMode.InAppStore, false);
        }
    }

    private void HUDController_SlowWheelPowerUpSelected(object sender, EventArgs e)
    {
        // Same flow as lazy scope, keyed on the slow-wheel count.
        if (_gameState.SlowWheel > 0)
        {
            HUDController.DisableSlowWheelPowerup();
            GameController.ActivateSlowWheelPowerUp();
        }
        else
        {
            _currentStoreInvokeSource = StoreInvokeSource.HUD;
            HUDController.Hide();
            GameController.PauseGame();
            StoreController.Show(StoreDisplayMode.InAppStore, false);
        }
    }

    private void HUDController_StoreSelected(object sender, EventArgs e)
    {
        _currentStoreInvokeSource = StoreInvokeSource.HUD;
        HUDController.Hide();
        GameController.PauseGame();
        StoreController.Show(StoreDisplayMode.InAppStore, false);
    }

    // Pause menu controller delegate implementation

    private void PauseMenuController_ResumeSelected(object sender, EventArgs e)
    {
        PauseMenuController.Hide();
        // HUD is shown before ResumeGame, reversing the pause order.
        HUDController.Show();
        GameController.ResumeGame();
    }

    private void PauseMenuController_RestartSelected(object sender, EventArgs e)
    {
        PauseMenuController.Hide();
        // The game is reset before the HUD is shown again.
        GameController.ReStartGame();
        HUDController.Show();
    }

    private void PauseMenuController_SettingsSelected(object sender, EventArgs e)
    {
        PauseMenuController.Hide();
        // Settings is only opened from here, so its back button returns to the pause menu.
        SettingsController.Show();
    }

    private void PauseMenuController_StoreSelected(object sender, EventArgs e)
    {
        // Play is already paused from the pause menu, so no PauseGame call is needed here.
        _currentStoreInvokeSource = StoreInvokeSource.Pause;
        PauseMenuController.Hide();
        StoreController.Show(StoreDisplayMode.InAppStore, false);
    }

    private void PauseMenuController_QuitToMenuSelected(object sender, EventArgs e)
    {
        PauseMenuController.Hide();

        // Quitting only raises SceneDismissed; music is stopped inside OnSceneDismissed.
        var args = new SceneNavigationEventArgs();
        args.FromScene = Scene.GameScene;
        args.ToScene = Scene.MenuScene;
        OnSceneDismissed(args);
    }

    private void PauseMenuController_MuteButtonSelected(object sender, MuteButtonSelectedEventArgs args)
    {
        // Muting stops both music and effects; unmuting turns music on and starts the background
        // track again.
        if (args.IsMuteOn == true)
        {
            AudioController.GetSharedInstance().TurnOffMusic();
            AudioController.GetSharedInstance().TurnOffSFX();
        }
        else
        {
            AudioController.GetSharedInstance().TurnOnMusic();
            AudioController.GetSharedInstance().PlayMusic(BackgroundMusic, true);
        }

        // The choice is written to the shared settings and saved at once, so it persists even if
        // the scene is left right after.
        AppController.GetSharedInstance().GameSettings.IsMuteOn = args.IsMuteOn;
        PersistenceManager.SaveGameSettings(AppController.GetSharedInstance().GameSettings);
    }

    // Settings controller delegate implementation

    private void SettingsController_BackToMenuSelected(object sender, EventArgs e)
    {
        // Settings are saved whenever the settings panel is left, by either button.
        PersistenceManager.SaveGameSettings(AppController.GetSharedInstance().GameSettings);
        SettingsController.Hide();
        PauseMenuController.Show();
    }

    private void SettingsController_StoreSelected(object sender, EventArgs e)
    {
        PersistenceManager.SaveGameSettings(AppController.GetSharedInstance().GameSettings);
        _currentStoreInvokeSource = StoreInvokeSource.Settings;
        SettingsController.Hide();
        StoreController.Show(StoreDisplayMode.InAppStore, false);
    }

    // Game controller delegate implementation

    private void GameController_StoreSelected(object sender, EventArgs e)
    {
        // Raised by the game itself; unlike the other store entries there is no PauseGame call,
        // and the store opens in fish-and-power-ups mode with true as second argument.
        _currentStoreInvokeSource = StoreInvokeSource.Game;
        HUDController.Hide();
        StoreController.Show(StoreDisplayMode.FishAndPowerups, true);
    }

    private void GameController_GameOver(object sender, GameOverEventArgs e)
    {
        // The win or lose sound plays only when not muted.
        if (AppController.GetSharedInstance().GameSettings.IsMuteOn == false)
        {
            if (e.IsCompleted == true)
            {
                AudioController.GetSharedInstance().PlaySFX(GameOverWinSound, false);
            }
            else
            {
                AudioController.GetSharedInstance().PlaySFX(GameOverLoseSound, false);
            }
        }

        HUDController.Hide();
        // Saved so the same result can be shown again when the player returns from a store opened
        // at the level-over panel.
        _hasCurrentLevelCompleted = e.IsCompleted;

        // The second argument plays the win effect; it is false when returning from the store,
        // so showing the same result again plays no effect.
        LevelOverController.Show(e.IsCompleted, true);
    }

    // LevelOver controller delegate implementation

    private void LevelOverController_ReplaySelected(object sender, EventArgs e)
    {
        LevelOverController.Hide();
        GameController.ReStartGame();
        HUDController.Show();
    }

    private void LevelOverController_PlayNextLevelSelected(object sender, EventArgs e)
    {
        // The level enum is advanced through its integer value. Example: level 5 becomes 6 and
        // play starts; at level 20 the next value 21 fails the check, so the game-over panel is
        // shown instead.
        var currentGameLevel = (int)_gameState.CurrentGameLevel;
        currentGameLevel++;

        if (currentGameLevel <= 20)
        {
            // State and level data are saved before play starts, so the new level persists.
            _gameState.CurrentGameLevel = (GameLevel)currentGameLevel;
            PersistenceManager.SaveGameState(_gameState);
            PersistenceManager.SaveGameLevelData();

            LevelOverController.Hide();

            HUDController.Show();
            GameController.StartGame();
        }
        else
        {
            // game completed !
            LevelOverController.Hide();
            GameOverController.Show();
        }
    }

    private void LevelOverController_StoreSelected(object sender, EventArgs e)
    {
        _currentStoreInvokeSource = StoreInvokeSource.LevelOver;
        LevelOverController.Hide();
        StoreController.Show(StoreDisplayMode.InAppStore, false);
    }

    private void LevelOverController_QuitToMenuSelected(object sender, EventArgs e)
    {
        var args = new SceneNavigationEventArgs();
        args.FromScene = Scene.GameScene;
        args.ToScene = Scene.MenuScene;
        OnSceneDismissed(args);
    }

    // GameOver controller delegate implementation

    private void GameOverController_ReplaySelected(object sender, EventArgs e)
    {
        GameOverController.Hide();
        GameController.ReStartGame();
        HUDController.Show();
    }

    private void GameOverController_StoreSelected(object sender, EventArgs e)
    {
        _currentStoreInvokeSource = StoreInvokeSource.GameOver;
        GameOverController.Hide();
        StoreController.Show(StoreDisplayMode.InAppStore, false);
    }

    private void GameOverController_PlayNextLevelSelected(object sender, EventArgs e)
    {
        // Same advance as the level-over path, but past level 20 it leaves for the menu scene
        // instead of showing the game-over panel.
        var currentGameLevel = (int)_gameState.CurrentGameLevel;
        currentGameLevel++;

        if (currentGameLevel <= 20)
        {
            _gameState.CurrentGameLevel = (GameLevel)currentGameLevel;
            PersistenceManager.SaveGameState(_gameState);
            PersistenceManager.SaveGameLevelData();

            GameOverController.Hide();

            HUDController.Show();
            GameController.StartGame();
        }
        else
        {
            // game completed !
            // back to menu scene
            var args = new SceneNavigationEventArgs();
            args.FromScene = Scene.GameScene;
            args.ToScene = Scene.MenuScene;
            OnSceneDismissed(args);
        }
    }

    private void GameOverController_QuitToMenuSelected(object sender, EventArgs e)
    {
        var args = new SceneNavigationEventArgs();
        args.FromScene = Scene.GameScene;
        args.ToScene = Scene.MenuScene;
        OnSceneDismissed(args);
    }

    // Store controller delegate implementation

    private void StoreController_BackToMenuSelected(object sender, StoreClosedEventArgs e)
    {
        // The store is hidden first, then the panel recorded when it opened is restored; with None
        // no case matches and only the store is hidden.
        StoreController.Hide();

        switch (_currentStoreInvokeSource)
        {
            case StoreInvokeSource.HUD:
                {
                    // Play was paused when the store opened from the HUD, so it resumes here.
                    HUDController.Show();
                    GameController.ResumeGame();
                    break;
                }
            case StoreInvokeSource.Pause:
                {
                    PauseMenuController.Show();
                    break;
                }
            case StoreInvokeSource.LevelOver:
                {
                    // Reshown with the saved result and false as second argument.
                    LevelOverController.Show(_hasCurrentLevelCompleted, false);
                    break;
                }
            case StoreInvokeSource.Game:
                {
                    // With purchased fish in stock, the HUD is shown with its buttons disabled and
                    // play continues using them; otherwise the level counts as lost, so the saved
                    // result is cleared and the level-over panel shows a loss.
                    if (_gameState.PurchasedFish > 0)
                    {
                        HUDController.Show();
                        HUDController.DisableHUD();
                        GameController.UsePurchasedFishAndResume();
                    }
                    else
                    {
                        HUDController.Hide();
                        _hasCurrentLevelCompleted = false;
                        LevelOverController.Show(false, true);
                    }

                    break;
                }
            case StoreInvokeSource.GameOver:
                {
                    GameOverController.Show();
                    break;
                }
            case StoreInvokeSource.Settings:
                {
                    // Settings opened the store, but closing it returns to the pause menu, not to
                    // settings.
                    PauseMenuController.Show();
                    break;
                }
        }
    }

    // EVENT HANDLERS

    private void OnSceneDismissed(SceneNavigationEventArgs args)
    {
        // Music stops only when someone listens for SceneDismissed; with no subscriber nothing
        // happens at all.
        if (SceneDismissed != null)
        {
            AudioController.GetSharedInstance().StopMusic();

            SceneDismissed(this, args);
        }
    }
}
