/*
 * Base class for the game's xunit tests. Each test object resets the engine and clears the static
 * non-public fields of the listed classes before the test, and asserts on disposal that the engine
 * recorded no errors. The helpers drive the game through Host as the console program does: start
 * it, press named targets, set values, send touches at a given x with y fixed at 300, and advance
 * engine time. Each Host command must answer null to count as success. Tests run one at a time
 * because this state is static and shared.
 */
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test starts as the program does: a fresh engine, fresh singletons, no save file, the
// example's scene builders, then the splash.
public abstract class GameTest : IDisposable
{
    protected GameTest()
    {
        Fresh();
    }

    protected static void Fresh()
    {
        Engine.Reset();
        foreach (Type type in new[] { typeof(AppController), typeof(AudioController), typeof(InAppController), typeof(GameLevelDataHelper), typeof(StoreItemDataHelper) })
        {
            // Constants are skipped because a literal field's value can't be set through
            // reflection; every other matching field is nulled.
            foreach (FieldInfo field in type.GetFields(BindingFlags.Static | BindingFlags.NonPublic).Where(f => !f.IsLiteral))
            {
                field.SetValue(null, null);
            }
        }
    }

    public void Dispose()
    {
        Assert.Empty(Engine.Errors);
    }

    // Saves progress as an earlier run would have: levels up to the given one open.
    protected static void Saved(int openLevels, GameState state = null)
    {
        foreach (GameLevelData level in GameLevelDataHelper.GetItemList().Values)
        {
            // With openLevels 3, Level1 to Level3 stay unlocked and every later level is locked.
            level.IsLocked = (int)level.Level > openLevels;
        }
        PersistenceManager.SaveGameLevelData();
        PersistenceManager.SaveGameState(state ?? new GameState());
        // Drops the cached instance whose list the loop changed, so the next GetItemList call
        // doesn't reuse it.
        typeof(GameLevelDataHelper).GetField("_sharedInstance", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
    }

    protected static void Start()
    {
        Host.Start();
    }

    // From the start to the given level's game scene.
    protected static void Play(int level)
    {
        Start();
        Wait(1.6f);
        Press("MainMenuController.PlayButtonSelected");
        // Level buttons count from zero, so level 3 presses "LevelSelectionItemController#2".
        Press("LevelSelectionItemController#" + (level - 1) + ".LevelButtonSelected");
        Wait(1.2f);
        Assert.Equal("GameScene", Engine.SceneName);
    }

    protected static void Wait(float seconds)
    {
        Engine.Run(seconds);
    }

    protected static void Press(string target)
    {
        Assert.Null(Host.Press(target));
    }

    protected static void Set(string target, string value)
    {
        Assert.Null(Host.Set(target, value));
    }

    protected static void Touch(string phase, float x)
    {
        Assert.Null(Host.Touch(phase, x.ToString(System.Globalization.CultureInfo.InvariantCulture), "300"));
    }

    protected static void Shoot()
    {
        // The touch begins and ends at the same x.
        Touch("began", 200);
        Touch("ended", 200);
    }

    protected static void Hit()
    {
        Shoot();
        Assert.Null(Host.Collide("ProjectileController", "Mouse"));
    }

    protected static void Miss()
    {
        Shoot();
        Wait(1.05f);
    }

    // Five fish that miss: the level's allowance is used up.
    protected static void RunOutOfFish()
    {
        for (int i = 0; i < 5; i++)
        {
            // The shots go out back to back, with no wait between them.
            Shoot();
        }
        Wait(1.05f);
    }

    protected static void Win()
    {
        Hit();
        Hit();
        Hit();
        Wait(2.0f);
    }

    // The first component of the type whose object is active, else the first.
    protected static T Get<T>() where T : Component
    {
        T[] all = Engine.Components().OfType<T>().ToArray();
        // An inactive component is returned only when none of that type is active; with none at
        // all this gives null.
        return all.FirstOrDefault(c => c.gameObject.activeInHierarchy) ?? all.FirstOrDefault();
    }

    protected static GameState State
    {
        get { return AppController.GetSharedInstance().GameState; }
    }

    protected static bool Shown(GameObject gameObject)
    {
        return gameObject.activeInHierarchy;
    }

    protected static string Message
    {
        get { return Engine.Components().OfType<MessageBoxController>().Single(m => m.IsVisible).InformationText.text; }
    }

    protected static string Hud(Func<HUDController, Text> text)
    {
        return text(Get<HUDController>()).text;
    }
}
