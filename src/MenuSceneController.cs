/*
 * Coordinates the menu scene's screens (main menu, settings, store and level selection) and uses a
 * stack of ScreenItem values as the back history. Awake subscribes to every child controller's
 * events, and Start seeds the stack and shows the first screen. Each forward move hides the
 * current screen, pushes the next one and shows it. A back request pops and hides the top entry,
 * then shows whatever is now on top. Picking a level stores it in the shared game state and raises
 * SceneDismissed so a listener can leave the scene.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class MenuSceneController : MonoBehaviour
{
	private	GameState   	_gameState;
	private	GameSettings	_gameSettings;
	/// <summary>
	/// The top entry is the screen currently on display, and the entries below it are where back
	/// requests lead.
	/// </summary>
	private Stack<ScreenItem>	_screenNavigationStack;
	
	public	MainMenuController	MainMenuController;
	public	SettingsController	SettingsController;
	public	StoreController		StoreController;
	public	LevelSelectionController		LevelSelectionController;
	public	AudioClip			BackgroundMusic;
	
	public	event EventHandler<SceneNavigationEventArgs>	SceneDismissed;	
	
	/// <summary>
	/// Subscribing in Awake puts the handlers in place before Start shows any screen.
	/// </summary>
	private	void	Awake()
	{
		MainMenuController.MenuItemSelected += MainMenuController_MenuItemSelected;
		MainMenuController.MuteButtonSelected += MainMenuController_MuteButtonSelected;
		
		SettingsController.BackToMenuSelected += SettingsController_BackToMenuSelected;
		SettingsController.StoreSelected += SettingsController_StoreSelected;

        StoreController.BackToMenuSelected += StoreController_BackToMenuSelected;

		LevelSelectionController.BackToMenuSelected += LevelSelectionController_BackToMenuSelected;
		LevelSelectionController.StoreSelected += LevelSelectionController_StoreSelected;
		LevelSelectionController.LevelSelected += LevelSelectionController_LevelSelected;	
	}
	
	private	void	MainMenuController_MuteButtonSelected (object sender, MuteButtonSelectedEventArgs args)
	{
		if (args.IsMuteOn)
		{
			AudioController.GetSharedInstance().TurnOffMusic();
			AudioController.GetSharedInstance().TurnOffSFX();
		}
		else
		{
			// Unmuting turns music back on and restarts BackgroundMusic.
			AudioController.GetSharedInstance().TurnOnMusic();							
			AudioController.GetSharedInstance().PlayMusic(BackgroundMusic, true);
		}
		
		// The choice is written to the shared settings and saved right away, so it lasts beyond
		// this scene.
		AppController.GetSharedInstance().GameSettings.IsMuteOn = args.IsMuteOn;
		
		PersistenceManager.SaveGameSettings(AppController.GetSharedInstance().GameSettings);	
	}
	
	// Use this for initialization
	void Start ()
	{
		_screenNavigationStack = new Stack<ScreenItem> ();
		
		_gameState = AppController.GetSharedInstance().GameState;
		_gameSettings = AppController.GetSharedInstance().GameSettings;
				
		if (!_gameSettings.IsMuteOn)
		{
			AudioController.GetSharedInstance().PlayMusic(BackgroundMusic, true);					
		}
        
        // A MenuScreenToLoad of LevelSelection opens directly on level selection with MainMenu
        // pushed beneath it, so the back button there returns to the main menu.
        if (AppController.GetSharedInstance().MenuScreenToLoad == ScreenItem.LevelSelection)
        {
            _screenNavigationStack.Push(ScreenItem.MainMenu);
            _screenNavigationStack.Push(ScreenItem.LevelSelection);
        
            LevelSelectionController.Show();
        }
        else
        {

            _screenNavigationStack.Push(ScreenItem.MainMenu);
        
            MainMenuController.Show();
        }
	}
	
	private	void	OnDestroy ()
	{
	}

	#region Event Handlers	
	
	private	void 	MainMenuController_MenuItemSelected (object sender, MenuItemSelectedEventArgs eventArgs)
	{
		switch (eventArgs.SelectedMenuItem)
		{
		 	case MainMenuItem.Play:
				MainMenuController.Hide ();

				// Set the next screen
		 		_screenNavigationStack.Push(ScreenItem.LevelSelection);

		 		LevelSelectionController.Show ();
				break;
			
			case MainMenuItem.Store:
				MainMenuController.Hide ();

				// Set the next screen
		 		_screenNavigationStack.Push(ScreenItem.Store);

		 		StoreController.Show (StoreDisplayMode.InAppStore, false);
				break;
			
			case MainMenuItem.Settings:
				MainMenuController.Hide ();

				// Set the next screen
		 		_screenNavigationStack.Push(ScreenItem.Settings);

		 		SettingsController.Show ();
				break;
		}
	}
	
	/// <summary>
	/// Settings are saved whenever the settings screen is left, whether by going back or by going
	/// to the store.
	/// </summary>
	private	void	SettingsController_BackToMenuSelected (object sender, EventArgs eventArgs)
	{
		// Store the settings
		PersistenceManager.SaveGameSettings(_gameSettings);
	
		HandleScreenDismissed ();
	}
	
    private	void	StoreController_BackToMenuSelected (object sender, StoreClosedEventArgs eventArgs)
	{
		HandleScreenDismissed ();
	}
	
	private	void	LevelSelectionController_BackToMenuSelected (object sender, EventArgs eventArgs)
	{
		HandleScreenDismissed ();
	}
	
	private	void	SettingsController_StoreSelected (object sender, EventArgs eventArgs)
	{
		// Store the settings
		PersistenceManager.SaveGameSettings(_gameSettings);

		SettingsController.Hide ();
				
		// Set the next screen
		_screenNavigationStack.Push(ScreenItem.Store);

		StoreController.Show (StoreDisplayMode.InAppStore, false);		
	}
	
	private	void	LevelSelectionController_LevelSelected (object sender, LevelSelectionEventArgs eventArgs)
	{	
		LevelSelectionController.Hide ();
		
		// The number from the item (its array position plus one) is cast directly to GameLevel.
		_gameState.CurrentGameLevel = (GameLevel)eventArgs.SelectedLevel;
		
		SceneNavigationEventArgs navArgs = new SceneNavigationEventArgs ();
			
		navArgs.FromScene = Scene.MenuScene;
		navArgs.ToScene = Scene.GameLoadingScene;	
			
		OnSceneDismissed (navArgs);
	}
	
	private	void	LevelSelectionController_StoreSelected (object sender, EventArgs eventArgs)
	{
		LevelSelectionController.Hide ();
				
		// Set the next screen
		_screenNavigationStack.Push(ScreenItem.Store);		

		StoreController.Show (StoreDisplayMode.InAppStore, false);		
	}
	
	
	private	void	HandleScreenDismissed()
	{		
		// Trace: with MainMenu, LevelSelection, Store on the stack, going back from the store pops
		// Store and hides the store. Peek then finds LevelSelection and shows it, leaving MainMenu
		// and LevelSelection on the stack.
		switch (_screenNavigationStack.Pop ())
		{					
			case ScreenItem.MainMenu:
				MainMenuController.Hide ();		
		 		break;
		
 			case ScreenItem.Settings:							
		 		SettingsController.Hide ();
		 		break;			
			
			case ScreenItem.LevelSelection:
				LevelSelectionController.Hide ();
		 		break;			

			case ScreenItem.Store:
				StoreController.Hide ();
		 		break;			
		}		

		// Peek leaves the revealed screen on the stack, so a later back request pops it.
		switch (_screenNavigationStack.Peek ())
		{					
			case ScreenItem.MainMenu:
				MainMenuController.Show ();		
		 		break;
		
 			case ScreenItem.Settings:							
		 		SettingsController.Show ();
		 		break;			
			
			case ScreenItem.LevelSelection:
				LevelSelectionController.Show ();
		 		break;			
			
			case ScreenItem.Store:
				StoreController.Show (StoreDisplayMode.InAppStore, false);
		 		break;			
		}		
	}

	#endregion 
	#region Event Dispatcher	

	private	void	OnSceneDismissed(SceneNavigationEventArgs args)
	{
		if (SceneDismissed != null)
		{
			// Music stops only when a listener is subscribed, and it stops just before that
			// listener runs.
			AudioController.GetSharedInstance().StopMusic();
			
			SceneDismissed (this, args);
		}
	}	
	
	#endregion 
}
