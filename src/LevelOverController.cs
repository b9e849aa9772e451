/*
 * Runs the end-of-level screen for a win or a loss and turns its button presses into events. Show
 * starts a coroutine that picks the win or lose sections, decides whether the next-level button
 * can be pressed and shows the screen. After an optional wait for the win particle effect, the
 * coroutine enables the buttons and may grant a one-time reward, which is saved through
 * PersistenceManager. Each button handler accepts only the first press after the screen becomes
 * active and then raises its event. Hide resets the effects and the canvas render mode.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class LevelOverController : MonoBehaviour 
{
	private	GameState 	_gameState;  
    /// <summary>
    /// Gates every button handler. It becomes true only after the effect delay in _Show, and it
    /// goes false on the first accepted press or on Hide.
    /// </summary>
    private	bool		_isActive;

	public	GameObject	LevelOverScreenGameObject;
	public	Button		PlayNextLevelButton;
	public	GameObject	WinSectionGameObject;
	public	GameObject	LoseSectionGameObject;
	public	GameObject	WinEffectsGameObject;
	public	GameObject	LoseEffectsGameObject;
	public	GameObject	WinVFX;
	public	Canvas		UICanvas;
	public MessageBoxController MessageBoxController;    

	public	event	EventHandler<EventArgs>	ReplaySelected;
	public	event	EventHandler<EventArgs>	PlayNextLevelSelected;
    public event EventHandler<EventArgs> StoreSelected;
    public	event	EventHandler<EventArgs>	QuitToMenuSelected;	
	
    private const int kRewardGoldCoinsForWinningLevel = 5;
    
	private	IEnumerator	_Show(bool isCompleted, bool showEffectsAnimation)
	{
		float       delay = 0;
 		int         currentGameLevel;
       

		WinSectionGameObject.SetActive (false);
		LoseSectionGameObject.SetActive (false);
		WinEffectsGameObject.SetActive (false);
		LoseEffectsGameObject.SetActive (false);
        
        // Hide switches the canvas back to ScreenSpaceOverlay.
        UICanvas.renderMode = RenderMode.ScreenSpaceCamera;

        if (isCompleted)
		{
            LoseSectionGameObject.SetActive(false);
			WinSectionGameObject.SetActive (true);
			WinEffectsGameObject.SetActive (true);

            if (showEffectsAnimation)
            {
                ParticleSystem particleSystem = WinVFX.GetComponent<ParticleSystem>();

                particleSystem.Clear();                

                WinVFX.SetActive(true);
                                
                // The wait before the buttons respond equals one cycle of the win particle system.
                // A loss, or a win without effects, leaves the wait at 0.
                delay = particleSystem.main.duration;   
            }                                                                              
        }
		else
		{
			WinSectionGameObject.SetActive (false);			
			LoseSectionGameObject.SetActive (true);			
			LoseEffectsGameObject.SetActive (true);
		}

        // Looks at the level after the current one. If CurrentGameLevel casts to 5, the lock
        // status of level 6 decides whether the button is interactable. A result above 20 skips
        // the lookup.
        currentGameLevel = (int)_gameState.CurrentGameLevel;
        currentGameLevel += 1; 

        if (currentGameLevel <= 20)
        {
            bool    isLevelLocked = GameLevelDataHelper.GetLevelLockedStatus((GameLevel)currentGameLevel);

            if (isLevelLocked)
            {
                PlayNextLevelButton.interactable = false;
            }
            else
            {
                PlayNextLevelButton.interactable = true;
            }            
        }
        else
        {
            // We are at last level, make play next as interactable to restart the game
            PlayNextLevelButton.interactable = true;
        }        
        
        LevelOverScreenGameObject.SetActive (true);

        yield return new WaitForSeconds (delay);

        // The buttons respond only from here on, so presses made while the win effect plays are
        // dropped.
        _isActive = true;

        // The reward goes only to a level number above LastFreeCoinsReceivedLevel. Example: if the
        // last rewarded level is 3, winning level 7 adds 5 coins and moves the mark to 7. Winning
        // level 5 later then grants nothing, because 5 is not greater than 7.
        if (isCompleted && ((int)_gameState.CurrentGameLevel > (int)_gameState.LastFreeCoinsReceivedLevel))
        {
            _gameState.GoldenFish += kRewardGoldCoinsForWinningLevel;

             // Mark the level as last rewarded to prevent subsequent reward awarding when revisiting the level.
            _gameState.LastFreeCoinsReceivedLevel = _gameState.CurrentGameLevel;
            
            string  message = string.Format("CONGRATULATIONS!!{0}{0}YOU GOT {1} FREE GOLD COINS", System.Environment.NewLine, kRewardGoldCoinsForWinningLevel);

            // Level2 and Level3 each add one extra item on top of the coins, and only on the
            // rewarded win.
            if (_gameState.CurrentGameLevel == GameLevel.Level2)
            {
                ++_gameState.SlowWheel;

                message += string.Format("{0}{1} FREE SLOW WHEEL", System.Environment.NewLine, 1);
            }
            else if (_gameState.CurrentGameLevel == GameLevel.Level3)
            {
                ++_gameState.LazyScope;

                message += string.Format("{0}{1} FREE LAZY SCOPE", System.Environment.NewLine, 1);
            }

            // The state is saved before the message appears, so the reward is kept even if the
            // dialog is never closed.
            PersistenceManager.SaveGameState(_gameState);

            MessageBoxController.Message = message;
            // The handler is subscribed once per reward and removed again when the dialog closes.
            MessageBoxController.DialogClosed += MessageBoxController_DialogClosed;
            MessageBoxController.Show (MessageBoxType.Information);            
        }		
	}

	private	void	MessageBoxController_DialogClosed (object sender, MessageBoxEventArgs e)
	{
		// Unsubscribing first stops this handler from reacting to later dialogs that share the
		// same message box.
		MessageBoxController.DialogClosed -= MessageBoxController_DialogClosed;
		
		MessageBoxController.Hide ();			
	}

	// Use this for initialization
	void Start () 
	{
		// _Show reads this reference, so Show must not run before Start has set it.
		_gameState = AppController.GetSharedInstance().GameState;
	}
    
	// Update is called once per frame
	void Update () 
	{

	}

	/// <summary>
	/// showEffectsAnimation matters only when isCompleted is true.
	/// </summary>
	public	void	Show(bool isCompleted,bool showEffectsAnimation=true)
	{
		StartCoroutine (_Show(isCompleted,showEffectsAnimation));
	}
    
	public	void	Hide()
	{
		_isActive = false;
        
		WinEffectsGameObject.SetActive (false);
		LoseEffectsGameObject.SetActive (false);		  
	
        WinVFX.SetActive (false);
		
        LevelOverScreenGameObject.SetActive (false);	

		UICanvas.renderMode = RenderMode.ScreenSpaceOverlay;
	}
    
	#region Event Handlers

	public	void	ReplayButtonSelected()
	{
		// Each handler uses the same guard. A press made before the effect delay ends, after Hide,
		// or after an earlier accepted press is ignored.
		if (!_isActive)
		{
			return;
		}

		_isActive = false;
        
        OnReplaySelected();
	}
	
	public	void	PlayNextLevelButtonSelected()
	{
		if (!_isActive)
		{
			return;
		}
		
		_isActive = false;

		OnPlayNextLevelSelected();
	}

 	public	void	StoreButtonSelected()
	{
		if (!_isActive)
		{
			return;
		}
		
		_isActive = false;

		OnStoreSelected();
	}

    public	void	QuitButtonSelected()
	{
		if (!_isActive)
		{
			return;
		}

		_isActive = false;

		OnQuitToMenuSelected();
	}

	#endregion
    
	#region Event Dispatchers

	private	void	OnReplaySelected()
	{
		if (ReplaySelected != null)
		{
			ReplaySelected(this, EventArgs.Empty);
		}
	}
	
	private	void	OnPlayNextLevelSelected()
	{
		if (PlayNextLevelSelected != null)
		{
			PlayNextLevelSelected(this, EventArgs.Empty);
		}
	}

	private	void 	OnStoreSelected()
	{
		if (StoreSelected != null)
		{
			StoreSelected(this, EventArgs.Empty);
		}
	}

    private	void	OnQuitToMenuSelected()
	{
		if (QuitToMenuSelected != null)
		{
			QuitToMenuSelected(this, EventArgs.Empty);
		}
	}  
    
	#endregion  
}
