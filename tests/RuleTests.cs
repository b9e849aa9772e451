/*
 * Tests single rules of the game below the level of a whole run: level locking and restore in
 * GameLevelDataHelper, and what PersistenceManager writes to and reads from PlayerPrefs. It also
 * covers how GameController counts shots, hits and bought fish, the swipe thresholds of touch
 * input, and the order in which the object pools hand objects out. The movement, pause and restart
 * timing of obstacles and blocks is checked last. Most tests play a level through the GameTest
 * helpers and check one count, position or flag; the pool and movement tests build bare
 * GameObjects and drive them directly.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Completing a level unlocks only the next one, and a level that is not completed unlocks nothing.
/// There are 20 levels, and asking for level 21 reports it locked.
/// </summary>
public class GameLevelDataHelperTests : GameTest
{
    [Fact]
    public void OnlyACompletedLevelUnlocksTheNextAndNothingLiesPastLevel20()
    {
        GameLevelDataHelper.UpdateLevelStatus(GameLevel.Level1, false);
        Assert.True(GameLevelDataHelper.GetLevelLockedStatus(GameLevel.Level2));

        GameLevelDataHelper.UpdateLevelStatus(GameLevel.Level1, true);
        Assert.True(GameLevelDataHelper.GetLevelCompletedStatus(GameLevel.Level1));
        Assert.False(GameLevelDataHelper.GetLevelLockedStatus(GameLevel.Level2));
        Assert.True(GameLevelDataHelper.GetLevelLockedStatus(GameLevel.Level3));

        GameLevelDataHelper.UpdateLevelStatus(GameLevel.Level20, true);
        Assert.Equal(20, GameLevelDataHelper.GetItemList().Count);
        Assert.True(GameLevelDataHelper.GetLevelLockedStatus((GameLevel)21));
    }

    [Fact]
    public void RestoreTakesTheSavedProgressAndKeepsTheLevelsOwnData()
    {
        // The saved entry asks for Speed 9, but the level keeps its own 2.3 and its Level1 layout,
        // while completion and attempts come from the save and the level is open.
        GameLevelDataHelper.RestoreGameLevelStatusFromDB(new List<GameLevelData> { new GameLevelData { Level = GameLevel.Level5, IsCompleted = true, NumberOfAttempts = 4, Speed = 9 } });

        GameLevelData level = GameLevelDataHelper.GetItemData(GameLevel.Level5);
        Assert.False(level.IsLocked);
        Assert.True(level.IsCompleted);
        Assert.Equal(4, level.NumberOfAttempts);
        Assert.Equal(2.3f, level.Speed);
        Assert.Equal(LayoutLevel.Level1, level.Layout);
    }
}

public class PersistenceManagerTests : GameTest
{
    [Fact]
    public void AGameStateSavedThroughPlayerPrefsReadsBackTheSameValues()
    {
        // Every field is set away from its default, so a field that is not written or not read
        // back fails the test.
        GameState saved = new GameState { CurrentGameLevel = GameLevel.Level7, GoldenFish = 42, PurchasedFish = 3, SlowWheel = 1, LazyScope = 2, LastFreeCoinsReceivedLevel = GameLevel.Level6, LastFreeFishRecievedDate = new DateTime(2026, 5, 4, 3, 2, 1) };

        PersistenceManager.SaveGameState(saved);
        GameState read = PersistenceManager.GetGameState();

        Assert.Equal(GameLevel.Level7, read.CurrentGameLevel);
        Assert.Equal(new[] { 42, 3, 1, 2 }, new[] { read.GoldenFish, read.PurchasedFish, read.SlowWheel, read.LazyScope });
        Assert.Equal(GameLevel.Level6, read.LastFreeCoinsReceivedLevel);
        Assert.Equal(saved.LastFreeFishRecievedDate, read.LastFreeFishRecievedDate);
    }

    [Fact]
    public void NothingSavedGivesDefaultsAndNoLevelData()
    {
        // With nothing in PlayerPrefs, level data reads as null and the state gives Level None and
        // DateTime.MinValue; settings give a music volume of 0.1 with mute off.
        Assert.Null(PersistenceManager.GetGameLevelData());
        Assert.Equal(GameLevel.None, PersistenceManager.GetGameState().CurrentGameLevel);
        Assert.Equal(DateTime.MinValue, PersistenceManager.GetGameState().LastFreeFishRecievedDate);
        Assert.Equal(0.1f, PersistenceManager.GetGameSettings().MusicVolume);
        Assert.False(PersistenceManager.GetGameSettings().IsMuteOn);
    }

    [Fact]
    public void ABadDateKeepsItsDefaultAndTheRestIsRead()
    {
        // The stored JSON has an unreadable date: reading must keep DateTime.MinValue for it and
        // still take level 3 and 9 coins from the other fields.
        PlayerPrefs.SetString("GameState", "{\"CurrentGameLevel\":3,\"GoldenFish\":9,\"LastFreeFishRecievedDate\":\"not a date\",\"LastFreeCoinsReceivedLevel\":2}");

        GameState read = PersistenceManager.GetGameState();

        Assert.Equal(DateTime.MinValue, read.LastFreeFishRecievedDate);
        Assert.Equal(GameLevel.Level3, read.CurrentGameLevel);
        Assert.Equal(9, read.GoldenFish);
    }
}

public class GameControllerCountingTests : GameTest
{
    /// <summary>
    /// Level 1 has 5 fish, so the sixth shot must fire nothing, leaving 5 shown fish and a used
    /// count of 5.
    /// </summary>
    [Fact]
    public void AShotPastTheAvailableFishFiresNothing()
    {
        Play(1);
        for (int i = 0; i < 6; i++)
        {
            Shoot();
        }

        Assert.Equal(5, Engine.Components().OfType<ProjectileController>().Count(p => Shown(p.gameObject)));
        Assert.Equal("5", Hud(h => h.UsedFishText));
    }

    /// <summary>
    /// The fifth and last shot is the third hit, which both completes the level and empties the
    /// fish. Completion must come first, so the win section shows after 2 s and no out-of-fish
    /// message appears.
    /// </summary>
    [Fact]
    public void CompletionIsCheckedBeforeRunningOut()
    {
        Play(1);
        Hit();
        Hit();
        Miss();
        Miss();
        Hit();
        Wait(2.0f);

        Assert.True(Shown(Get<LevelOverController>().WinSectionGameObject));
        Assert.DoesNotContain("DON'T GIVE UP", Get<GameController>().MessageBoxController.InformationText.text);
    }

    /// <summary>
    /// Two hits and three misses use the 5 level fish and bring the offer of the 3 bought ones.
    /// After OK, two misses leave the box hidden, and the third miss ends the bought batch and
    /// shows it.
    /// </summary>
    [Fact]
    public void ABoughtBatchCountsOnlyItsOwnHitsAndMisses()
    {
        Saved(1, new GameState { PurchasedFish = 3 });
        Play(1);
        Hit();
        Hit();
        Miss();
        Miss();
        Miss();
        Press("MessageBoxController#1.OKButtonSelected");

        Miss();
        Miss();

        Assert.False(Get<GameController>().MessageBoxController.IsVisible);
        Miss();
        Assert.True(Get<GameController>().MessageBoxController.IsVisible);
    }
}

public class InputControllerTests : GameTest
{
    /// <summary>
    /// From a touch at x 200, a move to 196 (4 pixels) is too small to count and leaves the weapon
    /// at 0. A move to 191 (9 pixels left) tilts it between 0.8 and 0.9 degrees, and a move to 201,
    /// right of the start, brings it back to 0.
    /// </summary>
    [Fact]
    public void AStepNeedsFivePixelsAndDraggingLeftTiltsThePositiveWay()
    {
        Play(1);
        Transform weapon = Get<WeaponController>().WeaponGameObject.transform;
        Touch("began", 200);

        Touch("moved", 196);
        Assert.Equal(0, weapon.rotation.eulerAngles.z);
        Touch("moved", 191);
        Assert.InRange(weapon.rotation.eulerAngles.z, 0.8f, 0.9f);
        Touch("moved", 201);
        Assert.Equal(0, weapon.rotation.eulerAngles.z, 3);
    }

    /// <summary>
    /// A release with no began touch before it must not fire: the used count stays 0 and no fish is
    /// shown.
    /// </summary>
    [Fact]
    public void AnEndedTouchWithoutABeganFiresNothing()
    {
        Play(1);

        Touch("ended", 200);

        Assert.Equal("0", Hud(h => h.UsedFishText));
        Assert.DoesNotContain(Engine.Components().OfType<ProjectileController>(), p => Shown(p.gameObject));
    }
}

public class PoolTests : GameTest
{
    /// <summary>
    /// Both pools are built bare with one prefab each and checked by the same first-in-first-out
    /// helper.
    /// </summary>
    [Fact]
    public void ThePoolsHandOutTheOldestReturnedObjectFirst()
    {
        ProjectilePool projectiles = new GameObject("ProjectilePool").AddComponent<ProjectilePool>();
        projectiles.ProjectilePrefab = new GameObject("Fish");
        FirstInFirstOut(() => projectiles.GetObject(ProjectilePoolObjectType.Fish), o => projectiles.PutBack(o, ProjectilePoolObjectType.Fish), () => projectiles.GetUsedPoolObjects(ProjectilePoolObjectType.Fish));

        ObstaclePool obstacles = new GameObject("ObstaclePool").AddComponent<ObstaclePool>();
        obstacles.BallPrefabArray = new[] { new GameObject("Ball") };
        FirstInFirstOut(() => obstacles.GetObject(ObstacleType.Ball), o => obstacles.PutBack(o, ObstacleType.Ball), () => obstacles.GetUsedPoolObjects(ObstacleType.Ball));
    }

    /// <summary>
    /// A fish that hit and went back to the pool is handed out for the next shot, and its upward
    /// speed must equal the first flight's to 3 decimals.
    /// </summary>
    [Fact]
    public void AFishFromThePoolFliesLikeANewOne()
    {
        Play(1);
        Shoot();
        ProjectileController fish = Get<ProjectileController>();
        float speed = fish.GetComponent<Rigidbody2D>().velocity.y;
        Assert.Null(Host.Collide("ProjectileController", "Mouse"));

        Shoot();

        Assert.True(Shown(fish.gameObject));
        Assert.Equal(speed, fish.GetComponent<Rigidbody2D>().velocity.y, 3);
    }

    /// <summary>
    /// Takes two objects and returns them oldest first. The first returned must come out first,
    /// with the used list then holding only it, and the second must follow. A further request must
    /// give an object other than the first, which is still out.
    /// </summary>
    private static void FirstInFirstOut(Func<GameObject> get, Action<GameObject> putBack, Func<List<GameObject>> used)
    {
        GameObject first = get();
        GameObject second = get();
        putBack(first);
        putBack(second);

        Assert.Same(first, get());
        Assert.Equal(new[] { first }, used());
        Assert.Same(second, get());
        Assert.NotSame(first, get());
    }
}

public class MovementTests : GameTest
{
    /// <summary>
    /// Counts each reset request and resets the obstacle itself.
    /// </summary>
    private class Returns : IObstacleDelegate
    {
        public int Count;

        public void OnNeedsReset(ObstacleController obstacle)
        {
            Count++;
            obstacle.Reset();
        }
    }

    /// <summary>
    /// A ball spawned at x −3 heading to x 3 must not ask for a reset within 2.9 s but must have
    /// asked once by 3.1 s. It then stays hidden with no further requests for 10 s.
    /// </summary>
    [Fact]
    public void ABallMakesOnePassThenReturnsOnce()
    {
        Returns returns = new Returns();
        ObstacleController ball = new GameObject("Ball").AddComponent<ObstacleController>();
        ball.ObstacleDelegate = returns;

        ball.Spawn(ObstacleType.Ball, ObstacleMovementDirection.LeftRight, new Vector3(-3, 2), new Vector3(-3, 2), new Vector3(3, 2));
        Wait(2.9f);
        Assert.Equal(0, returns.Count);
        Wait(0.2f);
        Assert.Equal(1, returns.Count);
        Assert.False(Shown(ball.gameObject));
        Wait(10.0f);
        Assert.Equal(1, returns.Count);
    }

    /// <summary>
    /// The copter starts at 0 with limits of ±1.75. At 3 s it is at the left limit, 1.5 s later
    /// within 1 unit of the middle, and after 1.5 s more at the right limit, so it has turned at
    /// the left end.
    /// </summary>
    [Fact]
    public void ACopterTurnsAtItsLimits()
    {
        ObstacleController copter = new GameObject("Copter").AddComponent<ObstacleController>();
        copter.ObstacleDelegate = new Returns();
        copter.MinX = -1.75f;
        copter.MaxX = 1.75f;

        copter.Spawn(ObstacleType.Copter, ObstacleMovementDirection.LeftRight, Vector3.zero);
        Wait(3.0f);
        Assert.Equal(-1.75f, copter.transform.position.x, 1);
        Wait(1.5f);
        Assert.InRange(copter.transform.position.x, -1.0f, 1.0f);
        Wait(1.5f);
        Assert.Equal(1.75f, copter.transform.position.x, 1);
    }

    /// <summary>
    /// Over 240 frames the block must reach both limits and pass each by at most one frame's step
    /// at 1.25 units a second. With a FrameTime of 0.02 that step is 0.025, so x stays between
    /// −1.025 and 1.025.
    /// </summary>
    [Fact]
    public void ALayoutBlockTurnsAtItsLimits()
    {
        LayoutBlockController block = new GameObject("Block").AddComponent<LayoutBlockController>();
        block.IsMoving = true;
        block.MinX = -1.0f;
        block.MaxX = 1.0f;
        block.Show();
        List<float> xs = new List<float>();

        for (int frame = 0; frame < 240; frame++)
        {
            Engine.Frame();
            xs.Add(block.transform.position.x);
        }

        float step = 1.25f * Engine.FrameTime;
        Assert.InRange(xs.Min(), -1.0f - step, -1.0f);
        Assert.InRange(xs.Max(), 1.0f, 1.0f + step);
    }
}

public class LevelOverControllerTests : GameTest
{
    /// <summary>
    /// With only level 1 open, the lose screen's next-level button is not interactable and a press
    /// is refused; with level 2 open, it works.
    /// </summary>
    [Theory]
    [InlineData(1, false)]
    [InlineData(2, true)]
    public void TheNextLevelButtonFollowsTheNextLevelsLock(int openLevels, bool canGoOn)
    {
        Saved(openLevels);
        Play(1);
        RunOutOfFish();
        Press("MessageBoxController#1.CancelButtonSelected");
        Wait(0.1f);

        Assert.Equal(canGoOn, Get<LevelOverController>().PlayNextLevelButton.interactable);
        Assert.Equal(canGoOn, Host.Press("LevelOverController.PlayNextLevelButtonSelected") == null);
    }
}

public class LevelSelectionControllerTests : GameTest
{
    /// <summary>
    /// Level 2 is unlocked after the level list was first shown, so reopening the list must pick up
    /// the change; item #1 can then be chosen and loads LEVEL 2.
    /// </summary>
    [Fact]
    public void ALevelUnlockedSinceTheLastVisitCanBeChosen()
    {
        Start();
        Wait(1.6f);
        Press("MainMenuController.PlayButtonSelected");
        Press("LevelSelectionController.BackButtonSelected");
        GameLevelDataHelper.UpdateLevelStatus(GameLevel.Level1, true);

        Press("MainMenuController.PlayButtonSelected");
        Press("LevelSelectionItemController#1.LevelButtonSelected");
        Wait(1.2f);

        Assert.Equal("LEVEL 2", Get<GameController>().CurrentLevelText.text);
    }
}

public class PauseStopAndRestartTests : GameTest
{
    /// <summary>
    /// Level 4's copter is paused for 3 s, and 0.02 s after Resume it may be at most 0.1 units from
    /// where it stopped, so the paused time is not made up in one jump.
    /// </summary>
    [Fact]
    public void APausedCopterGoesOnFromWhereItStopped()
    {
        Saved(4);
        Play(4);
        Transform copter = Get<ObstacleController>().transform;
        Press("HUDController.PauseButtonSelected");
        Vector3 paused = copter.position;

        Wait(3.0f);
        Press("PauseMenuController.ResumeButtonSelected");
        Wait(0.02f);

        Assert.InRange((copter.position - paused).magnitude, 0.0f, 0.1f);
    }

    /// <summary>
    /// After two hits, two fish are in flight. The first reaches the mouse as the third hit and
    /// starts the delayed win, and the second hits 0.7 s later. By 1.0 s the win section shows and
    /// the mouse animator speed is still 0.
    /// </summary>
    [Fact]
    public void AHitWhileTheWinIsDelayedLeavesTheMouseStopped()
    {
        Play(1);
        Hit();
        Hit();
        Shoot();
        Shoot();
        ProjectileController[] fish = Engine.Components().OfType<ProjectileController>().Where(p => Shown(p.gameObject)).ToArray();
        GameObject mouse = Get<MouseController>().MouseGameObject;

        Engine.Send(fish[0], "OnCollisionEnter2D", new Collision2D(mouse));
        Wait(0.7f);
        Engine.Send(fish[1], "OnCollisionEnter2D", new Collision2D(mouse));
        Wait(0.3f);

        Assert.True(Shown(Get<LevelOverController>().WinSectionGameObject));
        Assert.Equal(0.0f, Get<MouseController>().MouseAnimator.speed);
    }

    /// <summary>
    /// Level 3 is restarted 0.2 s in, and 2.4 s after the restart exactly 3 obstacles must be
    /// shown, the count the test takes for a fresh start.
    /// </summary>
    [Fact]
    public void ARestartSpawnsBallsAtTheRateOfAFreshStart()
    {
        Saved(3);
        Play(3);
        Wait(0.2f);
        Press("HUDController.PauseButtonSelected");
        Press("PauseMenuController.RestartButtonSelected");

        Wait(2.4f);

        Assert.Equal(3, Engine.Components().OfType<ObstacleController>().Count(o => Shown(o.gameObject)));
    }
}
