/*
 * Shows the level selection screen and passes on the choices made there as events. Show activates
 * the screen and then refreshes every item in LevelItems from GameLevelDataHelper. Item clicks
 * come back through LevelSelectionItem_LevelSelected and are raised again as LevelSelected. The
 * back and store buttons raise their own events directly.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class LevelSelectionController : MonoBehaviour
{
	private	GameState   _gameState; 

	public	event	EventHandler<EventArgs>					BackToMenuSelected;
	public	event	EventHandler<LevelSelectionEventArgs>	LevelSelected;
	public event EventHandler<EventArgs> StoreSelected;
    
	public	GameObject	LevelSelectionGameObject;
	public	GameObject[]	LevelItems;
	
	// Use this for initialization
	void Start ()
	{
		_gameState = AppController.GetSharedInstance().GameState;	
	}
	
	// Update is called once per frame
	void Update ()
	{
	}
	
	#region Event Dispatchers
	
	private	void 	OnBackButtonSelected()
	{
		if (BackToMenuSelected != null)
		{
			BackToMenuSelected (this, EventArgs.Empty);
		}
	}

    private void OnStoreSelected()
	{
		if (StoreSelected != null)
		{
			StoreSelected (this, EventArgs.Empty);
		}
	}
	
	private	void 	OnLevelSelected(LevelSelectionEventArgs eventArgs)
	{
		if (LevelSelected != null)
		{
			LevelSelected (this, eventArgs);
		}
	}
	
	#endregion 
	
	private	void	UpdateLevelItems()
	{
		int		level;
		
		for (int i = 0; i < LevelItems.Length; ++i)
		{
			// Items map to levels by array position: LevelItems[0] is level 1 and LevelItems[4] is
			// level 5. The array therefore has to follow level order.
			level = i + 1;
			
			LevelSelectionItemController	controller = LevelItems[i].GetComponent<LevelSelectionItemController> ();			
			
			controller.Level = level;
			
		    GameLevelData   gameLevelData = GameLevelDataHelper.GetItemData ((GameLevel)level);			
			
			controller.IsLocked = gameLevelData.IsLocked;
			
			// A locked item gets a disabled button and an empty label in place of its number.
			if (gameLevelData.IsLocked)
			{
				controller.LevelButton.interactable = false;
				controller.LevelNumberLabel.text = string.Empty;
			}
			else
			{
				controller.LevelButton.interactable = true;
				controller.LevelNumberLabel.text = level.ToString ();
			}
						
			// Every Show runs this loop again, and removing the handler before adding it keeps one
			// subscription per item.
			controller.LevelSelected -= LevelSelectionItem_LevelSelected;
			controller.LevelSelected += LevelSelectionItem_LevelSelected;
		}		
	}

	private	void	LevelSelectionItem_LevelSelected (object sender, LevelSelectionEventArgs args)
	{
		if (LevelSelected != null)
		{
			OnLevelSelected (args);
		} 
	}
	
	public	void	Show()
	{
		LevelSelectionGameObject.SetActive (true);
		
		// The lock data is read on each Show, so levels unlocked since the last visit appear
		// unlocked.
		UpdateLevelItems ();
	}
	
	public	void	Hide()
	{
		LevelSelectionGameObject.SetActive (false);
	}


	#region Event Handlers
	
	public	void 	BackButtonSelected()
	{
		OnBackButtonSelected ();
	}

   public	void 	StoreButtonSelected()
	{
		OnStoreSelected ();
	}
	#endregion
}
