/*
 * Drives the game end to end through the GameTest helpers. Start and Play launch it, Wait moves
 * engine time forward, and Set writes a UI control's value. Press calls a named handler such as
 * "StoreController.BackButtonSelected", and a "#n" suffix picks among several instances of one
 * controller. Shoot, Win and RunOutOfFish stand in for play, and Touch feeds raw touch phases. The
 * checks read scene names, shown objects, HUD texts, the live State and what PersistenceManager
 * has stored. The Wait lengths bracket the game's scene delays, so shortening one makes a check
 * run before the change it expects.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.Purchasing;
using Xunit;

public class JobTests : GameTest
{
    /// <summary>
    /// Settings and a state with 7 gold coins are written before Start, so the menu must show
    /// values read back at launch, not defaults; the asserts expect Saved(2, ...) to leave Level2
    /// open and Level3 locked.
    /// </summary>
    [Fact]
    public void StartShowsTheSplashThenTheMainMenuWithTheSavedStateSettingsAndProgress()
    {
        PersistenceManager.SaveGameSettings(new GameSettings { MusicVolume = 0.4f, SfxVolume = 0.3f });
        Saved(2, new GameState { GoldenFish = 7 });

        Start();
        // The splash must still be up at 1.4 s and replaced by 1.6 s, which pins the menu load
        // between those two times.
        Wait(1.4f);
        Assert.Equal("SplashScene", Engine.SceneName);
        Wait(0.2f);

        Assert.Equal("MenuScene", Engine.SceneName);
        Assert.True(Shown(Get<MainMenuController>().MainMenuPanelGameObject));
        Assert.Equal(7, State.GoldenFish);
        // 0.4 comes from the saved settings; with nothing saved the music volume is 0.1, as
        // PersistenceManagerTests checks.
        Assert.Equal(0.4f, AudioController.GetSharedInstance().MusicAudioSource.volume);
        Assert.True(AudioController.GetSharedInstance().MusicAudioSource.isPlaying);
        Assert.False(GameLevelDataHelper.GetLevelLockedStatus(GameLevel.Level2));
        Assert.True(GameLevelDataHelper.GetLevelLockedStatus(GameLevel.Level3));
    }

    /// <summary>
    /// Each menu button opens its screen and the matching back or OK button returns, checked one
    /// screen at a time from the menu reached after the 1.6 s splash.
    /// </summary>
    [Fact]
    public void MainMenuOpensLevelSelectionStoreAndSettingsAndBackReturns()
    {
        Start();
        Wait(1.6f);
        MainMenuController menu = Get<MainMenuController>();

        Press("MainMenuController.PlayButtonSelected");
        Assert.True(Shown(Get<LevelSelectionController>().LevelSelectionGameObject));
        // Level selection replaces the main menu panel rather than covering it.
        Assert.False(Shown(menu.MainMenuPanelGameObject));
        Press("LevelSelectionController.BackButtonSelected");
        Assert.True(Shown(menu.MainMenuPanelGameObject));

        Press("MainMenuController.StoreButtonSelected");
        Assert.True(Shown(Get<StoreController>().StoreGameObject));
        Press("StoreController.BackButtonSelected");
        Assert.False(Shown(Get<StoreController>().StoreGameObject));

        Press("MainMenuController.SettingsButtonSelected");
        Assert.True(Shown(Get<SettingsController>().SettingsGameObject));
        // Settings closes with OK, and the main menu panel must be shown again afterwards.
        Press("SettingsController.OkButtonSelected");
        Assert.False(Shown(Get<SettingsController>().SettingsGameObject));
        Assert.True(Shown(menu.MainMenuPanelGameObject));
    }

    /// <summary>
    /// Each slider change is a Set of the value followed by a Press of its change handler; the
    /// volumes apply at once, while the stored values are read only after leaving settings.
    /// </summary>
    [Fact]
    public void SettingsSlidersChangeTheVolumesAndLeavingSavesThem()
    {
        Start();
        Wait(1.6f);
        Press("MainMenuController.SettingsButtonSelected");

        Set("SettingsController.MusicVolumeSlider", "0.6");
        Press("SettingsController.MusicVolumeSliderValueChanged");
        Set("SettingsController.SfxVolumeSlider", "0.8");
        Press("SettingsController.SfxVolumeSliderValueChanged");
        Assert.Equal(0.6f, AudioController.GetSharedInstance().MusicAudioSource.volume);
        Assert.Equal(0.8f, AudioController.GetSharedInstance().SFXAudioSource.volume);

        // Going from settings to the store is the step after which the saved settings must hold
        // 0.6 and 0.8, and Back from the store returns to settings, not to the main menu.
        Press("SettingsController.StoreButtonSelected");
        Assert.True(Shown(Get<StoreController>().StoreGameObject));
        Assert.Equal(0.6f, PersistenceManager.GetGameSettings().MusicVolume);
        Assert.Equal(0.8f, PersistenceManager.GetGameSettings().SfxVolume);
        Press("StoreController.BackButtonSelected");
        Assert.True(Shown(Get<SettingsController>().SettingsGameObject));
    }

    /// <summary>
    /// The main menu toggle stops both audio sources and saves IsMuteOn, and unmuting restarts the
    /// music; the pause menu toggle in a running level must do the same.
    /// </summary>
    [Fact]
    public void MuteInTheMainMenuAndThePauseMenuStopsTheSoundAndIsSaved()
    {
        Saved(1);
        Start();
        Wait(1.6f);
        AudioSource music = AudioController.GetSharedInstance().MusicAudioSource;

        Set("MainMenuController.MuteToggle", "true");
        Press("MainMenuController.MuteButtonStateChanged");
        Assert.False(music.isPlaying);
        Assert.False(AudioController.GetSharedInstance().SFXAudioSource.isPlaying);
        Assert.True(PersistenceManager.GetGameSettings().IsMuteOn);
        Set("MainMenuController.MuteToggle", "false");
        Press("MainMenuController.MuteButtonStateChanged");
        Assert.True(music.isPlaying);

        Press("MainMenuController.PlayButtonSelected");
        Press("LevelSelectionItemController#0.LevelButtonSelected");
        // 1.2 s covers the loading scene after choosing level 1, so the HUD exists before pause is
        // pressed.
        Wait(1.2f);
        Press("HUDController.PauseButtonSelected");
        Set("PauseMenuController.MuteToggle", "true");
        Press("PauseMenuController.MuteButtonStateChanged");
        Assert.False(music.isPlaying);
        Assert.True(PersistenceManager.GetGameSettings().IsMuteOn);
    }

    /// <summary>
    /// Host.Press returns a refusal text for a button that is not interactable, which shows that
    /// level 2, still locked with nothing saved, cannot be chosen.
    /// </summary>
    [Fact]
    public void OnlyAnUnlockedLevelCanBeChosenAndItLoadsThroughTheLoadingScene()
    {
        Start();
        Wait(1.6f);
        Press("MainMenuController.PlayButtonSelected");

        Assert.Equal("refused: LevelButton is not interactable", Host.Press("LevelSelectionItemController#1.LevelButtonSelected"));
        Press("LevelSelectionItemController#0.LevelButtonSelected");
        // The loading scene is up 0.1 s after the choice and the game scene 1.0 s later; level 1
        // starts with 5 fish and needs 3 hits.
        Wait(0.1f);
        Assert.Equal("GameLoadingScene", Engine.SceneName);
        Wait(1.0f);

        Assert.Equal("GameScene", Engine.SceneName);
        Assert.Equal("LEVEL 1", Get<GameController>().CurrentLevelText.text);
        Assert.Equal("5", Hud(h => h.AvailableFishText));
        Assert.Equal("3", Hud(h => h.RequiredHitsText));
    }

    /// <summary>
    /// A drag of 800 pixels to the left in 80 moves of 10 pixels tilts the weapon; the asserted
    /// range of 44 to 45.01 degrees shows the tilt stops at 45 instead of growing with the drag.
    /// </summary>
    [Fact]
    public void ASwipeTiltsTheWeaponUpTo45DegreesAndReleaseFiresAFishThatHitsOrMisses()
    {
        Play(1);
        Transform weapon = Get<WeaponController>().WeaponGameObject.transform;

        Touch("began", 1000);
        for (int step = 1; step <= 80; step++)
        {
            Touch("moved", 1000 - 10 * step);
        }
        Assert.InRange(weapon.rotation.eulerAngles.z, 44.0f, 45.01f);
        // Releasing fires one fish, which counts as used at once, before it hits anything.
        Touch("ended", 200);
        ProjectileController fish = Get<ProjectileController>();
        Assert.True(Shown(fish.gameObject));
        Assert.Equal("1", Hud(h => h.UsedFishText));

        // Host.Collide gives null when the collision was delivered; a hit on the mouse raises the
        // hit count to 1 and hides the fish.
        Assert.Null(Host.Collide("ProjectileController", "Mouse"));
        Assert.Equal("1", Hud(h => h.ActualHitsText));
        Assert.False(Shown(fish.gameObject));

        // A second shot that meets nothing is still shown 0.9 s later and gone by 1.05 s; it
        // counts as used but not as a hit.
        Shoot();
        Wait(0.9f);
        Assert.True(Shown(Get<ProjectileController>().gameObject));
        Wait(0.15f);
        Assert.False(Shown(Get<ProjectileController>().gameObject));
        Assert.Equal("2", Hud(h => h.UsedFishText));
        Assert.Equal("1", Hud(h => h.ActualHitsText));
    }

    /// <summary>
    /// The wheel must turn Speed × 40 degrees a second with z falling: at a Speed of 1.5 and a
    /// start of 10 degrees, 0.5 s gives (10 − 30 + 360) % 360 = 340. A layout block moves Speed ×
    /// 1.25 units a second, 0.1875 in 0.1 s at that speed, and stays still and hidden when Layout
    /// is None. The last two data columns name the obstacle prefab and the fewest that must be
    /// shown; copters must match that count exactly.
    /// </summary>
    [Theory]
    [InlineData(1, null, 0)]
    [InlineData(2, "Ballon", 1)]
    [InlineData(3, "Ball", 1)]
    [InlineData(4, "Copter", 1)]
    [InlineData(9, "Ballon", 1)]
    [InlineData(16, "Copter", 2)]
    public void TheWheelSpinsAtTheLevelSpeedWithTheLevelsObstaclesAndMovingBlocks(int level, string obstacle, int atLeast)
    {
        // Saved(level) opens the level so that Play can enter it.
        Saved(level);
        Play(level);
        GameLevelData data = GameLevelDataHelper.GetItemData((GameLevel)level);
        SpinningWheelController wheel = Get<SpinningWheelController>();
        float before = wheel.SpinningWheel.transform.rotation.eulerAngles.z;
        LayoutBlockController block = Get<LayoutBlockController>();
        Vector3 blockStart = block.transform.position;

        Wait(0.1f);
        Vector3 moved = block.transform.position - blockStart;
        Assert.Equal(data.Layout == LayoutLevel.None ? 0 : data.Speed * 1.25f * 0.1f, moved.magnitude, 2);
        Wait(0.4f);

        Assert.Equal((before - data.Speed * 40 * 0.5f + 360) % 360, wheel.SpinningWheel.transform.rotation.eulerAngles.z, 1);
        // The second wheel shows only above level 10, so level 16 has it and level 9 does not.
        Assert.Equal(level > 10, Shown(wheel.Wheel2));
        var obstacles = Engine.Components().OfType<ObstacleController>().Where(o => Shown(o.gameObject)).ToList();
        Assert.InRange(obstacles.Count, atLeast, obstacle == "Copter" ? atLeast : 10);
        Assert.All(obstacles, o => Assert.Equal(obstacle + "(Clone)", o.name));
        Assert.Equal(data.Layout != LayoutLevel.None, Shown(block.gameObject));
    }

    /// <summary>
    /// LastFreeCoinsReceivedLevel is set to the level before, so this win is the first to earn the
    /// reward: 5 gold coins plus a slow wheel for level 2 or a lazy scope for level 3.
    /// </summary>
    [Theory]
    [InlineData(2, 1, 0)]
    [InlineData(3, 0, 1)]
    public void AFirstWinShowsTheWinScreenUnlocksTheNextLevelAndRewardsOnce(int level, int slowWheels, int lazyScopes)
    {
        Saved(level, new GameState { LastFreeCoinsReceivedLevel = (GameLevel)(level - 1) });
        Play(level);

        Win();

        LevelOverController levelOver = Get<LevelOverController>();
        Assert.True(Shown(levelOver.WinSectionGameObject));
        Assert.StartsWith("CONGRATULATIONS!!", Message);
        Assert.Equal(5, State.GoldenFish);
        Assert.Equal(slowWheels, State.SlowWheel);
        Assert.Equal(lazyScopes, State.LazyScope);
        // The next level must be unlocked in the stored level data, not only in memory, and the
        // coins must be stored too.
        Assert.False(PersistenceManager.GetGameLevelData().Single(l => (int)l.Level == level + 1).IsLocked);
        Assert.Equal(5, PersistenceManager.GetGameState().GoldenFish);

        // Replaying and winning again must show no message box and leave the coins at 5, so the
        // reward comes once per level.
        Press("MessageBoxController.OKButtonSelected");
        Press("LevelOverController.ReplayButtonSelected");
        Win();
        Assert.DoesNotContain(Engine.Components().OfType<MessageBoxController>(), m => m.IsVisible);
        Assert.Equal(5, State.GoldenFish);
    }

    /// <summary>
    /// With 3 bought fish saved, running out of level fish offers them. After OK the HUD shows 3
    /// available and the used count starts again, so the first shot reads 1 while the stock drops
    /// to 2.
    /// </summary>
    [Fact]
    public void OutOfFishOkWithBoughtFishContinuesWithThem()
    {
        Saved(1, new GameState { PurchasedFish = 3 });
        Play(1);
        RunOutOfFish();

        Assert.Contains("CONTINUE USING YOUR INVENTORY BALLS = 3", Message);
        Press("MessageBoxController#1.OKButtonSelected");
        Assert.Equal("3", Hud(h => h.AvailableFishText));
        Shoot();
        Assert.Equal(2, State.PurchasedFish);
        Assert.Equal("1", Hud(h => h.UsedFishText));
    }

    /// <summary>
    /// With no fish bought and no ad made ready, the video button says it is not available, and OK
    /// returns to the same out-of-fish offer. The second OK opens the fish store, where item #6 is
    /// bought with the 20 coins. After the store's confirmation and Back, the offer reads BALLS =
    /// 5, and accepting gives 5 fish with the used count at 0.
    /// </summary>
    [Fact]
    public void OutOfFishWithoutAnyTheVideoIsNotAvailableAndOkOpensTheFishStoreToBuyAndContinue()
    {
        Saved(1, new GameState { GoldenFish = 20 });
        Play(1);
        RunOutOfFish();
        Assert.Contains("GET MORE BALLS TO CONTINUE", Message);

        Press("MessageBoxController#1.UnityAdsButtonSelected");
        Assert.Equal("THIS OPTION IS NOT AVAILABLE NOW. TRY AFTER SOME TIME.", Message);
        Press("MessageBoxController#1.OKButtonSelected");
        Assert.Contains("GET MORE BALLS TO CONTINUE", Message);

        Press("MessageBoxController#1.OKButtonSelected");
        StoreController store = Get<StoreController>();
        Assert.True(Shown(store.FishAndPowerupStoreGameObject));
        Press("StoreItemController#6.StoreItemButtonSelected");
        Press("MessageBoxController#0.OKButtonSelected");
        Press("StoreController.BackButtonSelected");
        Assert.Contains("BALLS = 5", Message);
        Press("MessageBoxController#1.OKButtonSelected");
        Assert.Equal("5", Hud(h => h.AvailableFishText));
        Assert.Equal("0", Hud(h => h.UsedFishText));
    }

    /// <summary>
    /// Cancel on the out-of-fish offer shows the lose section at once. Opening the store and
    /// closing it without buying shows it after 0.1 s, with the HUD hidden.
    /// </summary>
    [Fact]
    public void OutOfFishCancelOrClosingTheStoreWithoutFishLosesTheLevel()
    {
        Play(1);
        RunOutOfFish();
        Press("MessageBoxController#1.CancelButtonSelected");
        Assert.True(Shown(Get<LevelOverController>().LoseSectionGameObject));

        // The short wait lets the lose screen settle before Replay restarts the level.
        Wait(0.1f);
        Press("LevelOverController.ReplayButtonSelected");
        RunOutOfFish();
        Press("MessageBoxController#1.OKButtonSelected");
        Press("StoreController.BackButtonSelected");
        Wait(0.1f);
        Assert.True(Shown(Get<LevelOverController>().LoseSectionGameObject));
        Assert.False(Shown(Get<HUDController>().HUDScreenGameObject));
    }

    /// <summary>
    /// Saved(2) opens level 2 so the next-level button works after the level 1 win.
    /// </summary>
    [Fact]
    public void LevelOverReplayNextLevelStoreAndQuit()
    {
        Saved(2);
        Play(1);
        Win();
        // Only a level's first win shows the reward box, so the later level 1 wins need no OK
        // press and the first level 2 win needs one again.
        Press("MessageBoxController.OKButtonSelected");

        // The store hides the level over screen, and 0.1 s after Back the win section is shown
        // again.
        Press("LevelOverController.StoreButtonSelected");
        Assert.False(Shown(Get<LevelOverController>().LevelOverScreenGameObject));
        Press("StoreController.BackButtonSelected");
        Wait(0.1f);
        Assert.True(Shown(Get<LevelOverController>().WinSectionGameObject));

        Press("LevelOverController.ReplayButtonSelected");
        Assert.True(Shown(Get<HUDController>().HUDScreenGameObject));
        Assert.Equal("0", Hud(h => h.ActualHitsText));
        Win();

        Press("LevelOverController.PlayNextLevelButtonSelected");
        Assert.Equal("LEVEL 2", Get<GameController>().CurrentLevelText.text);
        // Going on to the next level also stores it as the current level.
        Assert.Equal(GameLevel.Level2, PersistenceManager.GetGameState().CurrentGameLevel);
        Win();
        Press("MessageBoxController.OKButtonSelected");

        // Quit goes through the loading scene to the menu, which then shows level selection rather
        // than the main menu panel.
        Press("LevelOverController.QuitButtonSelected");
        Wait(0.1f);
        Assert.Equal("GameLoadingScene", Engine.SceneName);
        Wait(1.1f);
        Assert.Equal("MenuScene", Engine.SceneName);
        Assert.True(Shown(Get<LevelSelectionController>().LevelSelectionGameObject));
    }

    /// <summary>
    /// Level 20 is the last, so its next-level button leads to the game over screen;
    /// LastFreeCoinsReceivedLevel is Level20, so no reward box interrupts the wins.
    /// </summary>
    [Fact]
    public void AfterLevel20TheGameOverScreenOffersReplayStoreQuitAndNextLevel()
    {
        Saved(20, new GameState { LastFreeCoinsReceivedLevel = GameLevel.Level20 });
        Play(20);
        Win();
        Press("LevelOverController.PlayNextLevelButtonSelected");
        GameOverController gameOver = Get<GameOverController>();
        Assert.True(Shown(gameOver.GameOverScreenGameObject));

        Press("GameOverController.StoreButtonSelected");
        Press("StoreController.BackButtonSelected");
        Assert.True(Shown(gameOver.GameOverScreenGameObject));
        // Replay from game over hides that screen and restarts level 20.
        Press("GameOverController.ReplayButtonSelected");
        Assert.False(Shown(gameOver.GameOverScreenGameObject));
        Assert.Equal("LEVEL 20", Get<GameController>().CurrentLevelText.text);

        Win();
        Press("LevelOverController.PlayNextLevelButtonSelected");
        Press("GameOverController.QuitButtonSelected");
        Wait(1.2f);
        Assert.Equal("MenuScene", Engine.SceneName);

        // Item #19 is level 20, the index counting from 0; the game over screen's next-level
        // button also returns to the menu after the loading time.
        Press("LevelSelectionItemController#19.LevelButtonSelected");
        Wait(1.2f);
        Win();
        Press("LevelOverController.PlayNextLevelButtonSelected");
        Press("GameOverController.PlayNextLevelButtonSelected");
        Wait(1.2f);
        Assert.Equal("MenuScene", Engine.SceneName);
    }

    /// <summary>
    /// One hit is scored first so that Restart can be seen to reset it. While paused, the wheel
    /// keeps the same rotation for 0.5 s, and 0.1 s after Resume it has moved.
    /// </summary>
    [Fact]
    public void PauseResumesRestartsOpensSettingsAndStoreAndQuits()
    {
        Play(1);
        Hit();
        Transform wheel = Get<SpinningWheelController>().SpinningWheel.transform;
        Press("HUDController.PauseButtonSelected");
        Assert.True(Shown(Get<PauseMenuController>().PauseMenuScreenGameObject));
        Assert.False(Shown(Get<HUDController>().HUDScreenGameObject));
        Quaternion paused = wheel.rotation;
        Wait(0.5f);
        Assert.Equal(paused, wheel.rotation);

        // Settings and the store opened from the pause menu both return to it, not to the HUD.
        Press("PauseMenuController.SettingsButtonSelected");
        Press("SettingsController.OkButtonSelected");
        Assert.True(Shown(Get<PauseMenuController>().PauseMenuScreenGameObject));
        Press("PauseMenuController.StoreButtonSelected");
        Press("StoreController.BackButtonSelected");
        Assert.True(Shown(Get<PauseMenuController>().PauseMenuScreenGameObject));

        Press("PauseMenuController.ResumeButtonSelected");
        Assert.True(Shown(Get<HUDController>().HUDScreenGameObject));
        Wait(0.1f);
        Assert.NotEqual(paused, wheel.rotation);

        Press("HUDController.PauseButtonSelected");
        // Restart sets the hit count back to 0; Quit to menu reaches the menu after 1.2 s.
        Press("PauseMenuController.RestartButtonSelected");
        Assert.Equal("0", Hud(h => h.ActualHitsText));
        Press("HUDController.PauseButtonSelected");
        Press("PauseMenuController.QuitToMenuButtonSelected");
        Wait(1.2f);
        Assert.Equal("MenuScene", Engine.SceneName);
    }

    /// <summary>
    /// Two of each power-up are saved, and pressing a power-up button twice uses only one, since
    /// each works once a level.
    /// </summary>
    [Fact]
    public void HudStoreResumesThePowerUpsWorkOnceALevelOrOpenTheStoreWhenNoneAreLeft()
    {
        Saved(1, new GameState { LazyScope = 2, SlowWheel = 2 });
        Play(1);
        Press("HUDController.StoreButtonSelected");
        Assert.True(Shown(Get<StoreController>().StoreGameObject));
        Press("StoreController.BackButtonSelected");
        Assert.True(Shown(Get<HUDController>().HUDScreenGameObject));

        Press("HUDController.LazyScopeButtonSelected");
        Press("HUDController.LazyScopeButtonSelected");
        Wait(0.05f);
        // 0.05 s later the lazy scope shows as the weapon's line renderer with 2 points, and the
        // stored stock has fallen from 2 to 1.
        LineRenderer line = Get<WeaponController>().WeaponGameObject.GetComponent<LineRenderer>();
        Assert.True(line.enabled);
        Assert.Equal(2, line.positionCount);
        Assert.Equal(1, PersistenceManager.GetGameState().LazyScope);

        Transform wheel = Get<SpinningWheelController>().SpinningWheel.transform;
        float before = wheel.rotation.eulerAngles.z;
        Animator mouse = Get<MouseController>().MouseAnimator;
        float running = mouse.speed;
        Press("HUDController.SlowWheelButtonSelected");
        Press("HUDController.SlowWheelButtonSelected");
        Wait(0.5f);
        // Slow wheel halves the wheel speed: at Speed 1.5, 0.5 s turns it 1.5 × 40 × 0.5 × 0.5 =
        // 15 degrees instead of 30; the mouse animation also runs at half its speed.
        Assert.Equal((before - 1.5f * 40 * 0.5f * 0.5f + 360) % 360, wheel.rotation.eulerAngles.z, 1);
        Assert.Equal(running / 2, mouse.speed, 3);
        Assert.Equal(1, State.SlowWheel);

        // With the stock set to 0, a restart clears this level's use of the lazy scope, so the
        // press finds none left and opens the store.
        State.LazyScope = 0;
        Press("HUDController.PauseButtonSelected");
        Press("PauseMenuController.RestartButtonSelected");
        Press("HUDController.LazyScopeButtonSelected");
        Assert.True(Shown(Get<StoreController>().StoreGameObject));
    }

    /// <summary>
    /// 35 gold coins buy the fish pack (item #6) and a lazy scope (item #7), leaving 15, too few
    /// for a slow wheel (item #8). The failed buy changes nothing, so the stored state and the
    /// store's coin text both read 15.
    /// </summary>
    [Fact]
    public void FishPacksAndPowerUpsAreBoughtWithGoldCoinsAndSaved()
    {
        Saved(1, new GameState { GoldenFish = 35 });
        Start();
        Wait(1.6f);
        Press("MainMenuController.StoreButtonSelected");
        Press("StoreController.FishStoreButtonSelected");

        Press("StoreItemController#6.StoreItemButtonSelected");
        Assert.Equal("YOUR FISH BALL PURCHASE WAS SUCCESSFUL.", Message);
        Press("MessageBoxController.OKButtonSelected");
        Press("StoreItemController#7.StoreItemButtonSelected");
        Assert.Equal("YOUR LAZY SCOPE PURCHASE WAS SUCCESSFUL.", Message);
        Press("MessageBoxController.OKButtonSelected");
        Press("StoreItemController#8.StoreItemButtonSelected");
        Assert.Equal("NOT ENOUGH GOLD COINS FOR YOUR SLOW WHEEL PURCHASE!", Message);

        GameState saved = PersistenceManager.GetGameState();
        Assert.Equal(new[] { 15, 5, 1, 0 }, new[] { saved.GoldenFish, saved.PurchasedFish, saved.LazyScope, saved.SlowWheel });
        Assert.Equal("15", Get<StoreController>().GoldenFishCountText.text);
    }

    /// <summary>
    /// The store stub answers a purchase on the next frame, so a second tap before that answer is
    /// refused as already in progress. Unapproved, the answer is a failure and no coins arrive.
    /// After ApprovePurchasesForTest, item #1 adds 250 coins to the stored state and the store
    /// text.
    /// </summary>
    [Fact]
    public void AGoldCoinPackIsNotPaidHereUnlessATestApprovesAndTheNextTapWaitsForTheAnswer()
    {
        Start();
        Wait(1.6f);
        Press("MainMenuController.StoreButtonSelected");

        Press("StoreItemController#0.StoreItemButtonSelected");
        Press("StoreItemController#0.StoreItemButtonSelected");
        Assert.Equal("PURCHASE FOR GOLD COINS PACK 100 IS ALREADY IN PROGRESS.", Message);
        // 0.05 s is enough for the next frame to pass and the stub's answer to arrive.
        Wait(0.05f);
        Assert.Equal("YOUR GOLD COINS PURCHASE WAS FAILED.", Message);
        Assert.Equal(0, State.GoldenFish);
        Press("MessageBoxController.OKButtonSelected");

        UnityPurchasing.ApprovePurchasesForTest();
        Press("StoreItemController#1.StoreItemButtonSelected");
        Wait(0.05f);
        Assert.Equal("YOUR GOLD COINS PURCHASE WAS SUCCESSFUL.", Message);
        Assert.Equal(250, PersistenceManager.GetGameState().GoldenFish);
        Assert.Equal("250", Get<StoreController>().GoldenFishCountText.text);
    }

    /// <summary>
    /// Without a ready ad the button gives the not-available message. MakeReadyForTest sets the
    /// ad's result: Finished pays and stores 5 coins, while Skipped pays nothing and leaves 5.
    /// </summary>
    [Fact]
    public void FreeCoinsComeOnlyFromAFinishedVideo()
    {
        Start();
        Wait(1.6f);
        Press("MainMenuController.StoreButtonSelected");

        Press("StoreController.UnityAdsButtonSelected");
        Assert.Equal("THIS OPTION IS NOT AVAILABLE NOW. TRY AFTER SOME TIME.", Message);
        Press("MessageBoxController.OKButtonSelected");

        Advertisement.MakeReadyForTest(ShowResult.Finished);
        Press("StoreController.UnityAdsButtonSelected");
        Assert.Equal(5, PersistenceManager.GetGameState().GoldenFish);
        Advertisement.MakeReadyForTest(ShowResult.Skipped);
        Press("StoreController.UnityAdsButtonSelected");
        Assert.Equal(5, State.GoldenFish);
    }

    /// <summary>
    /// Opened from the main menu's store, the inventory hides the fish count input. Its store
    /// button returns to the store, and its OK closes both and shows the main menu panel.
    /// </summary>
    [Fact]
    public void TheInventoryOpensFromTheStoreChecksTheStockInAGameAndClosesTheStore()
    {
        Start();
        Wait(1.6f);
        Press("MainMenuController.StoreButtonSelected");
        InventoryController inventory = Get<InventoryController>();
        Press("StoreController.InventoryButtonSelected");
        Assert.True(Shown(inventory.InventoryScreenGameObject));
        Assert.False(Shown(inventory.FishCountInputSectionGameObject));
        Press("InventoryController.StoreButtonSelected");
        Assert.False(Shown(inventory.InventoryScreenGameObject));
        Assert.True(Shown(Get<StoreController>().StoreGameObject));
        Press("StoreController.InventoryButtonSelected");
        Press("InventoryController.OKButtonSelected");
        Assert.False(Shown(Get<StoreController>().StoreGameObject));
        Assert.True(Shown(Get<MainMenuController>().MainMenuPanelGameObject));

        // In a level that has run out of fish, the inventory is reached through the store and
        // shows the input section; the controller is fetched again because the game scene has its
        // own.
        Press("MainMenuController.PlayButtonSelected");
        Press("LevelSelectionItemController#0.LevelButtonSelected");
        Wait(1.2f);
        RunOutOfFish();
        Press("MessageBoxController#1.OKButtonSelected");
        inventory = Get<InventoryController>();
        Press("StoreController.InventoryButtonSelected");
        Assert.True(Shown(inventory.FishCountInputSectionGameObject));
        // 3 is more than the stock of 0, so an error is shown and the inventory stays open.
        Set("InventoryController.FishCountInputField", "3");
        Press("InventoryController.OKButtonSelected");
        Assert.Equal("NOT ENOUGH FISH BALLS IN STOCK! ENTER A LOWER NUMBER.", Message);
        Press("MessageBoxController#0.OKButtonSelected");
        Assert.True(Shown(inventory.InventoryScreenGameObject));

        // Asking for 0 closes the store, and with no fish taken the level is lost 0.1 s later.
        Set("InventoryController.FishCountInputField", "0");
        Press("InventoryController.OKButtonSelected");
        Assert.False(Shown(Get<StoreController>().StoreGameObject));
        Wait(0.1f);
        Assert.True(Shown(Get<LevelOverController>().LoseSectionGameObject));
    }

    /// <summary>
    /// A temporary file backs PlayerPrefs, so after Fresh a second Start reads what the first run
    /// wrote: 5 coins from the win, level 2 open, and the 0.7 music volume set from the pause menu.
    /// </summary>
    [Fact]
    public void ProgressCoinsAndSettingsWrittenByOneRunAreThereAtTheNextStart()
    {
        string file = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
        PlayerPrefs.UseFile(file);
        Play(1);
        Press("HUDController.PauseButtonSelected");
        Press("PauseMenuController.SettingsButtonSelected");
        Set("SettingsController.MusicVolumeSlider", "0.7");
        Press("SettingsController.MusicVolumeSliderValueChanged");
        Press("SettingsController.OkButtonSelected");
        Press("PauseMenuController.ResumeButtonSelected");
        Win();
        Fresh();
        // UseFile is called again after Fresh so that the new run reads the same file.
        PlayerPrefs.UseFile(file);

        Start();
        Wait(1.6f);
        File.Delete(file);
        Assert.Equal(5, State.GoldenFish);
        Assert.False(GameLevelDataHelper.GetLevelLockedStatus(GameLevel.Level2));
        Assert.Equal(0.7f, AudioController.GetSharedInstance().MusicAudioSource.volume);
    }
}
