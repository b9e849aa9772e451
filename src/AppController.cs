/*
 * Runs one object that lasts for the whole app run. It loads saved game state, settings and level
 * progress at startup and decides which scene loads next. Each scene controller raises
 * SceneDismissed. This object subscribes to it when a scene loads and picks the next scene from
 * the event's source and target. Moves between menu and game go through the loading scene, with
 * the final destination kept in _nextSceneToLoad. It also listens to the in-app purchase
 * controller: a success credits golden fish, and any result clears the product from the purchase
 * queue.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class AppController : MonoBehaviour {

	private SplashSceneController		_splashSceneController;
	private MenuSceneController			_menuSceneController;
	private GameLoadingSceneController	_gameLoadingSceneController;
	private GameSceneController			_gameSceneController;

	private GameState					_gameState;
	private GameSettings				_gameSettings;

	/// <summary>
	/// Set by the first instance to run Awake; other components reach the loaded state and settings
	/// through GetSharedInstance.
	/// </summary>
	private static AppController		_sharedInstance;
	private ScreenItem					_screenToLoad;

	/// <summary>
	/// Destination to open after the loading scene; written when leaving the menu or game scene and
	/// read when the loading scene is dismissed.
	/// </summary>
	private Scene						_nextSceneToLoad;

	private ScreenItem					_menuScreenToLoad = ScreenItem.MainMenu;

	private InAppController				_inAppController;

	private List<string>				_storeItemsInPurchaseQueue;

	public GameState GameState {
		get { return _gameState; }
		set { _gameState = value; }
	}

	public GameSettings GameSettings {
		get { return _gameSettings; }
		set { _gameSettings = value; }
	}

	public ScreenItem ScreenToLoad {
		get { return _screenToLoad; }
	}

	public ScreenItem MenuScreenToLoad {
		get { return _menuScreenToLoad; }
		set { _menuScreenToLoad = value; }
	}

	public List<string> StoreItemsInPurchaseQueue {
		get { return _storeItemsInPurchaseQueue; }
		set { _storeItemsInPurchaseQueue = value; }
	}

	void Awake ()
	{
		// Keeps the object across scene loads so state and scene-event wiring survive; a second
		// copy that arrives with a reloaded scene destroys its own GameObject in the else branch.
		DontDestroyOnLoad(this);
		if(_sharedInstance == null)
		{
			_sharedInstance = this;

			//Game State
			_gameState = PersistenceManager.GetGameState();

			//Game Settings
			_gameSettings = PersistenceManager.GetGameSettings();

			//Game Level Data Info
			GameLevelDataHelper.RestoreGameLevelStatusFromDB(PersistenceManager.GetGameLevelData());
		}
		else{
			DestroyObject(this.gameObject);
		}

		_inAppController = ((InAppController)FindObjectOfType(typeof(InAppController)));
		if(_inAppController) {
			_inAppController.PurchaseCompleted          += InAppController_PurchaseCompleted;
			_inAppController.PurchaseFailed             += InAppController_PurchaseFailed;
		}
	}

	void InAppController_PurchaseFailed (object sender, IAPPurchaseEventArgs e)
	{
		if(_storeItemsInPurchaseQueue.Contains(e.ProductId)) {
			_storeItemsInPurchaseQueue.Remove(e.ProductId);
		}
	}

	void InAppController_PurchaseCompleted (object sender, IAPPurchaseEventArgs e)
	{
		// Finds the first catalog entry whose ProductId equals the purchased one, adds its
		// ItemValue to GoldenFish and saves at once. For example, the 250 pack raises 40 fish to
		// 290. No match credits nothing.
		Dictionary<int, StoreItemData> items = StoreItemDataHelper.GetItemList();
		foreach(StoreItemData item in items.Values) {
			if(item.ProductId == e.ProductId) {
				_gameState.GoldenFish += item.ItemValue;
				PersistenceManager.SaveGameState(_gameState);
				break;
			}
		}

		if(_storeItemsInPurchaseQueue.Contains(e.ProductId)) {
			_storeItemsInPurchaseQueue.Remove(e.ProductId);
		}
	}

	// Use this for initialization
	void Start ()
	{
		Screen.sleepTimeout = SleepTimeout.NeverSleep;

		_menuScreenToLoad = ScreenItem.MainMenu;

		_storeItemsInPurchaseQueue = new List<string>();

		// The splash controller is hooked here because OnLevelWasLoaded has no splash case.
		_splashSceneController = ((SplashSceneController)FindObjectOfType(typeof(SplashSceneController)));
		_splashSceneController.SceneDismissed += SceneDismissed;
	}

	// Called after a new level/scene was loaded 
	void OnLevelWasLoaded (int level)
	{
		// The loaded build index is compared with Scene values cast to int, so each enum value
		// must equal its scene's build index. The controller found in the new scene is then
		// subscribed so its dismissal reaches SceneDismissed.
		switch(level)
		{
		case (int)Scene.MenuScene:	//MenuScene
			_menuSceneController = ((MenuSceneController) FindObjectOfType(typeof(MenuSceneController)));
			_menuSceneController.SceneDismissed += SceneDismissed;
			break;
		case (int)Scene.GameLoadingScene:	//GameLoadingScene
			_gameLoadingSceneController = ((GameLoadingSceneController) FindObjectOfType(typeof(GameLoadingSceneController)));
			_gameLoadingSceneController.SceneDismissed += SceneDismissed;
			break;
		case (int)Scene.GameScene:	//GameScene
			_gameSceneController = ((GameSceneController) FindObjectOfType(typeof(GameSceneController)));
			_gameSceneController.SceneDismissed += SceneDismissed;
			break;
		}
	}

	void SceneDismissed (object sender, SceneNavigationEventArgs eventArgs)
	{
		switch (eventArgs.FromScene) {
		case Scene.SplashScene:
			_menuScreenToLoad = ScreenItem.MainMenu;
			// Scenes load by the enum member's name, so each scene's name must match its Scene
			// name.
			Application.LoadLevel("" + Scene.MenuScene);
			break;

		case Scene.MenuScene:
			_nextSceneToLoad = Scene.GameScene;
			Application.LoadLevel("" + Scene.GameLoadingScene);
			break;

		case Scene.GameLoadingScene:
			// A _nextSceneToLoad other than menu or game loads nothing here.
			switch (_nextSceneToLoad) {
			case Scene.MenuScene:
				_menuScreenToLoad = ScreenItem.LevelSelection;
				Application.LoadLevel ("" + Scene.MenuScene);
				break;
			case Scene.GameScene:
				Application.LoadLevel ("" + Scene.GameScene);
				break;
			}
			break;

		case Scene.GameScene:
			// A ToScene other than menu or game leaves _nextSceneToLoad unchanged, but the loading
			// scene still opens.
			switch (eventArgs.ToScene) {
			case Scene.MenuScene:
				_screenToLoad = eventArgs.ScreenToLoad;
				_nextSceneToLoad = Scene.MenuScene;
				break;
			case Scene.GameScene:
				_nextSceneToLoad = Scene.GameScene;
				break;
			}
			Application.LoadLevel ("" + Scene.GameLoadingScene);
			break;

		default:
			break;
		}
	}

	public static AppController GetSharedInstance()
	{
		return _sharedInstance;
	}
}
