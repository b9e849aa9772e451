// The host's part of the engine: it builds each scene's objects in code, as the engine would load
// them from the scene files, with the game's own classes and the fields their inspectors would set.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

public static class Scenes
{
    /// <summary>
    /// One controller added during the current build, with its screen if it has one, kept until
    /// Fill wires its fields.
    /// </summary>
    private class Part
    {
        public MonoBehaviour Behaviour;
        public GameObject Screen;
        /// <summary>
        /// True when the controller was created under a parent; Fill never hands a nested
        /// controller to another's field, so the store's own MessageBoxController is not given to
        /// controllers that need the scene's top-level one.
        /// </summary>
        public bool IsNested;
    }

    /// <summary>
    /// Filled by Add while a scene is built and emptied at the end of Fill.
    /// </summary>
    private static readonly List<Part> _parts = new List<Part>();

    // Each controller's screen, so that a tap can only reach a shown screen.
    public static readonly Dictionary<Component, GameObject> Screens = new Dictionary<Component, GameObject>();

    // Objects whose position and rotation the player follows.
    public static readonly HashSet<GameObject> Movers = new HashSet<GameObject>();

    // Registers the four scenes in build order, so each scene's index is its Scene value.
    public static void Register()
    {
        // Each builder is wrapped in Build, so the lookups are reset and the fields filled
        // whenever the engine builds that scene.
        Engine.AddScene("" + Scene.SplashScene, () => Build(BuildSplashScene));
        Engine.AddScene("" + Scene.MenuScene, () => Build(BuildMenuScene));
        Engine.AddScene("" + Scene.GameLoadingScene, () => Build(BuildGameLoadingScene));
        Engine.AddScene("" + Scene.GameScene, () => Build(BuildGameScene));
    }

    private static void Build(Action build)
    {
        // Screens and Movers are static, so they are cleared first or they would keep the previous
        // scene's objects; Fill runs after the whole build so that every controller exists before
        // fields are linked.
        Screens.Clear();
        Movers.Clear();
        build();
        Fill();
    }

    private static void BuildSplashScene()
    {
        // These are all top-level, and Fill can link fields only to controllers added in the same
        // build.
        Add<AppController>();
        Add<AudioController>();
        Add<InAppController>();
        Add<SplashSceneController>();
    }

    private static void BuildMenuScene()
    {
        // Add order matters: Fill gives a controller-typed field the first fitting top-level part,
        // in the order the parts were added.
        Add<MainMenuController>("MainMenuPanelGameObject");
        Add<SettingsController>("SettingsGameObject");
        AddStore();
        LevelSelectionController levelSelection = Add<LevelSelectionController>("LevelSelectionGameObject");
        // Twenty items named LevelItem1 to LevelItem20, so array index 0 holds LevelItem1; each
        // sits under the level selection screen and is nested.
        levelSelection.LevelItems = Enumerable.Range(1, 20)
            .Select(level => Add<LevelSelectionItemController>(null, Screens[levelSelection], "LevelItem" + level).gameObject).ToArray();
        Add<MenuSceneController>();
    }

    private static void BuildGameLoadingScene()
    {
        // The loading screen starts shown, unlike every other screen, which Add creates hidden.
        Add<GameLoadingSceneController>("GameLoadingScreenGameObject", null, null, false);
    }

    private static void BuildGameScene()
    {
        HUDController hud = Add<HUDController>("HUDScreenGameObject");
        Add<PauseMenuController>("PauseMenuScreenGameObject");
        Add<SettingsController>("SettingsGameObject");
        AddStore();
        Add<MessageBoxController>("MessageBoxScreenGameObject");

        LevelOverController levelOver = Add<LevelOverController>("LevelOverScreenGameObject");
        // The win effect starts inactive, with a one-second particle duration.
        levelOver.WinVFX = Child(Screens[levelOver], "WinVFX", false);
        levelOver.WinVFX.AddComponent<ParticleSystem>().duration = 1.0f;

        Add<GameOverController>("GameOverScreenGameObject");
        Add<InputController>();

        WeaponController weapon = Add<WeaponController>();
        // The weapon sits at local (0, -4) and is a mover, so show prints its position and
        // rotation; the two points below are its children one unit above it, so they follow its
        // turns. The LineRenderer gives show the aim line to print.
        weapon.WeaponGameObject = Mover(Child(weapon.gameObject, "WeaponGameObject"), 0, -4);
        weapon.WeaponGameObject.AddComponent<LineRenderer>();
        weapon.ProjectileLocation = Place(Child(weapon.WeaponGameObject, "ProjectileLocation"), 0, 1).transform;
        weapon.LazyScopeProjectionStartPoint = Place(Child(weapon.WeaponGameObject, "LazyScopeProjectionStartPoint"), 0, 1).transform;

        ProjectilePool projectilePool = Add<ProjectilePool>();
        projectilePool.ProjectilePrefab = Prefab<ProjectileController>(projectilePool.gameObject, "Fish");
        Add<ProjectileMasterController>();

        ObstaclePool obstaclePool = Add<ObstaclePool>();
        obstaclePool.BallonPrefabArray = new[] { Prefab<ObstacleController>(obstaclePool.gameObject, "Ballon") };
        obstaclePool.BallPrefabArray = new[] { Prefab<ObstacleController>(obstaclePool.gameObject, "Ball") };
        obstaclePool.BallonCopterPrefabArray = new[] { Prefab<ObstacleController>(obstaclePool.gameObject, "BallonCopter") };
        obstaclePool.CopterPrefabArray = new[] { Prefab<ObstacleController>(obstaclePool.gameObject, "Copter") };

        ObstacleMasterController obstacles = Add<ObstacleMasterController>();
        // Spawn points, local to the obstacle master: left (-3, 2), right (3, 2), up (0, 4.5) and
        // down (0, -0.5).
        obstacles.ObstacleInitialLeftPosition = Place(Child(obstacles.gameObject, "ObstacleInitialLeftPosition"), -3, 2).transform;
        obstacles.ObstacleInitialRightPosition = Place(Child(obstacles.gameObject, "ObstacleInitialRightPosition"), 3, 2).transform;
        obstacles.ObstacleInitialUpPosition = Place(Child(obstacles.gameObject, "ObstacleInitialUpPosition"), 0, 4.5f).transform;
        obstacles.ObstacleInitialDownPosition = Place(Child(obstacles.gameObject, "ObstacleInitialDownPosition"), 0, -0.5f).transform;

        SpinningWheelController wheel = Add<SpinningWheelController>();
        // The wheel, like the mouse below, sits at local (0, 2); the wheel is a mover, while the
        // mouse's object is neither a mover nor a physics body, so show prints no position for it.
        wheel.SpinningWheel = Mover(Child(wheel.gameObject, "SpinningWheel"), 0, 2);
        wheel.Wheel1 = Child(wheel.SpinningWheel, "Wheel1");
        wheel.Wheel2 = Child(wheel.SpinningWheel, "Wheel2");

        MouseController mouse = Add<MouseController>();
        mouse.MouseGameObject = Place(Child(mouse.gameObject, "MouseGameObject"), 0, 2);
        // The tag lets the host's collide command find the mouse as the other party of a contact,
        // as in "collide ProjectileController Mouse".
        mouse.MouseGameObject.tag = "Mouse";
        mouse.MouseAnimator = Child(mouse.MouseGameObject, "MouseAnimator").AddComponent<Animator>();
        mouse.MouseEffectAnimator = Child(mouse.MouseGameObject, "MouseEffectAnimator").AddComponent<Animator>();

        LayoutMasterController layouts = Add<LayoutMasterController>();
        // LayoutLevel values 1 to 7, so list index 0 holds Level1 and None gets no entry.
        layouts.LayoutLevelObjectList = Enumerable.Range(1, 7).Select(level => Layout(layouts.gameObject, (LayoutLevel)level)).ToList();

        GameController game = Add<GameController>();
        // The level text lives under the HUD screen, so it is hidden whenever that screen is.
        game.CurrentLevelText = Child(Screens[hud], "CurrentLevelText").AddComponent<Text>();
        Add<GameSceneController>();
    }

    // A store with its own inventory dialog and message box, the free-coins countdown hidden, and its
    // twelve items: 0-5 under the in-app tab and 6-11 under the fish-and-power-ups tab, as
    // StoreItemDataHelper keys them.
    private static void AddStore()
    {
        StoreController store = Add<StoreController>("StoreGameObject");
        // The store's message box and inventory are nested under the store, so Fill does not offer
        // them to other controllers; the inventory reuses the store's message box rather than
        // having its own.
        store.MessageBoxController = Add<MessageBoxController>("MessageBoxScreenGameObject", store.gameObject);
        store.InventoryController = Add<InventoryController>("InventoryScreenGameObject", store.gameObject);
        store.InventoryController.MessageBoxController = store.MessageBoxController;
        store.InventoryController.FishCountInputSectionGameObject = Child(Screens[store.InventoryController], "FishCountInputSectionGameObject");
        store.InventoryController.FishCountInputField = Child(store.InventoryController.FishCountInputSectionGameObject, "FishCountInputField").AddComponent<InputField>();

        store.InAppStoreGameObject = Child(Screens[store], "InAppStoreGameObject");
        store.FishAndPowerupStoreGameObject = Child(Screens[store], "FishAndPowerupStoreGameObject");
        store.GetFreeCoinsWithTimerUI = Child(Screens[store], "GetFreeCoinsWithTimerUI", false);
        store.MinutesText = Child(store.GetFreeCoinsWithTimerUI, "MinutesText").AddComponent<Text>();
        store.SecondsText = Child(store.GetFreeCoinsWithTimerUI, "SecondsText").AddComponent<Text>();
        store.StoreItems = Enumerable.Range(0, 12)
            .Select(i => Add<StoreItemController>(null, i < 6 ? store.InAppStoreGameObject : store.FishAndPowerupStoreGameObject, "StoreItem" + i).gameObject).ToArray();
    }

    // A layout's root, hidden until LayoutMasterController shows it, with one block that moves left
    // and right on odd layouts and up and down on even ones.
    private static LayoutLevelObject Layout(GameObject parent, LayoutLevel level)
    {
        // The layout root starts inactive; its block is a mover placed at the root's origin until
        // the branch below moves it.
        GameObject layout = Child(parent, "Layout" + level, false);
        LayoutBlockController block = Mover(Child(layout, "Block"), 0, 0).AddComponent<LayoutBlockController>();
        block.IsMoving = true;
        // Level3 gives 3 % 2 == 1 and a left-right block at local (0, -1.5); Level4 gives an
        // up-down block starting at (2, -1) and ranging over y from -2 to 0.
        if ((int)level % 2 == 1)
        {
            block.MovementDirection = LayoutBlockMovementDirection.LeftRight;
            block.transform.localPosition = new Vector3(0, -1.5f);
        }
        else
        {
            block.MovementDirection = LayoutBlockMovementDirection.UpDown;
            block.MinY = -2.0f;
            block.MaxY = 0.0f;
            block.transform.localPosition = new Vector3(2.0f, -1.0f);
        }
        return new LayoutLevelObject { LayoutLevel = level, LayoutObject = layout };
    }

    // An inactive object of the scene that the pools copy.
    private static GameObject Prefab<T>(GameObject parent, string name) where T : MonoBehaviour
    {
        // The template is created inactive; its Rigidbody2D makes show print the position of
        // objects that carry it, and obstacles also get an Animator child.
        GameObject prefab = Child(parent, name, false);
        prefab.AddComponent<T>();
        prefab.AddComponent<Rigidbody2D>();
        if (typeof(T) == typeof(ObstacleController))
        {
            Child(prefab, "Animator").AddComponent<Animator>();
        }
        return prefab;
    }

    private static T Add<T>(string screenField = null, GameObject parent = null, string name = null, bool isScreenHidden = true) where T : MonoBehaviour
    {
        // Without a name the object is named after the type, so NameOf's text and the object name
        // match and show prints that word once.
        GameObject gameObject = new GameObject(name ?? typeof(T).Name);
        gameObject.transform.SetParent(parent == null ? null : parent.transform);
        T behaviour = gameObject.AddComponent<T>();
        GameObject screen = null;
        if (screenField != null)
        {
            // With a screen field, a child named after the field becomes the screen, is stored in
            // that public field by reflection and is registered in Screens, so Host refuses taps
            // while it is hidden; isScreenHidden defaults to true, so screens start hidden.
            screen = Child(gameObject, screenField, !isScreenHidden);
            typeof(T).GetField(screenField).SetValue(behaviour, screen);
            Screens[behaviour] = screen;
        }
        _parts.Add(new Part { Behaviour = behaviour, Screen = screen, IsNested = parent != null });
        return behaviour;
    }

    // Fills every inspector field still unset: another controller gets the one the scene holds, a
    // sound gets a blank named clip, and an object or component gets a child named after the
    // field, under the controller's screen where it has one.
    private static void Fill()
    {
        foreach (Part part in _parts)
        {
            foreach (FieldInfo field in part.Behaviour.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
            {
                Type type = field.FieldType;
                // Fields that the builder already set are kept; value-type fields box to a
                // non-null value and are always skipped too.
                if (field.GetValue(part.Behaviour) != null)
                {
                    continue;
                }
                if (typeof(MonoBehaviour).IsAssignableFrom(type))
                {
                    // IsAssignableFrom lets a field typed as a base class take a subclass; the
                    // first top-level part of a fitting type wins.
                    field.SetValue(part.Behaviour, _parts.First(p => !p.IsNested && type.IsInstanceOfType(p.Behaviour)).Behaviour);
                }
                else if (type == typeof(AudioClip))
                {
                    field.SetValue(part.Behaviour, new AudioClip(field.Name));
                }
                else if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
                {
                    // The child goes under the screen when there is one, else under the
                    // controller's own object; a Transform field takes the child's existing
                    // transform, and any other component type is added to the child.
                    GameObject child = Child(part.Screen ?? part.Behaviour.gameObject, field.Name);
                    field.SetValue(part.Behaviour, type == typeof(GameObject) ? child : type == typeof(Transform) ? child.transform : child.AddComponent(type));
                }
            }
        }
        // Cleared so the next scene's build starts with no parts.
        _parts.Clear();
    }

    private static GameObject Child(GameObject parent, string name, bool isActive = true)
    {
        GameObject child = new GameObject(name);
        child.transform.SetParent(parent.transform);
        // Every object is active unless told otherwise; hidden screens, layouts and prefabs pass
        // false.
        child.SetActive(isActive);
        return child;
    }

    private static GameObject Place(GameObject gameObject, float x, float y)
    {
        // The position is local to the parent, with z always 0.
        gameObject.transform.localPosition = new Vector3(x, y);
        return gameObject;
    }

    private static GameObject Mover(GameObject gameObject, float x, float y)
    {
        // Movers are the objects whose position and rotation Host's show prints even without a
        // Rigidbody2D.
        Movers.Add(gameObject);
        return Place(gameObject, x, y);
    }
}
