using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Advertisements;

public class StoreController : MonoBehaviour 
{
	// Private members
	// ===============

	// Game state    
	private GameState                       _gameState;

	// Current mode
	private StoreDisplayMode                _currentDisplayMode;

	// Indicate whether a gameplay is in progress in the background.
	private bool                            _isGamePlayInProgress;

	// AppController component
	AppController                           _appController; 

	// InAppController component
	InAppController                         _inAppController;

	// Store items in purchase queue
	private List<string>                    _storeItemsInPurchaseQueue;

	// Indicate whether this UI view controller is active
	private bool                            _isActive;

	// Indicates whether free coins countdown timer shuld be shown or free coins option should be shown
	private bool                            _showFreeCoinsCountDown;

	
	// Public members / Inspector fields
	// =================================

	// Message box panel component
	public MessageBoxController             MessageBoxController;

	// Inventory panel component
	public InventoryController              InventoryController;

	// Store canvas game object
	public GameObject                       StoreGameObject;

	// In-app-store button component
    public Button                           InAppStoreButton;

	// Fish-and-powerup-store button component
	public Button                           FishAndPowerupStoreButton;

	// In-app-store panel game object
	public GameObject                       InAppStoreGameObject;

	// Fish-and-powerup-store panel game object
	public GameObject                       FishAndPowerupStoreGameObject;

	// In-app-store-tab line game object
	public GameObject                       InAppStoreTabLine;

	// Fish-store-tab line game object
	public GameObject                       FishStoreTabLine;

	// In-app-store store - Gold coin count text component
	public Text                             GoldenFishCountText;

	// Fish-and-powerup-store - Fish ball count text component
	public Text                             FishBallCountText;

	// Fish-and-powerup-store - Slow wheel count text component
	public Text                             SlowWheelCountText;

	// Fish-and-powerup-store - Lazy scope count text component
	public Text                             LazyScopeCountText;

	// Store items
	public GameObject[]                     StoreItems;

    // Either of this component wil be displayed at a time
	public GameObject                       GetFreeCoinsUI;
    public GameObject                       GetFreeCoinsWithTimerUI;

	// Countdown time component
	public Text                             MinutesText;
	
	// Countdown time component
	public Text                             SecondsText;


	// Constants
	// =========
	private const int kRewardGoldCoinsForWatchingVideos       = 5;


	#region Events

	// Event raised when back to menu is selected
	public event EventHandler<StoreClosedEventArgs>             BackToMenuSelected;


	// Event raised when Purchase store item is selected
	public event EventHandler<StoreItemSelectedEventArgs>       PurchaseStoreItemSelected;

	#endregion


	// Use this for initialization
	void Start()
	{
		// Get gamestate
		_gameState                      = AppController.GetSharedInstance().GameState;

		// Get app controller singleton component
		_appController                  = AppController.GetSharedInstance();

		// Get In-app controller singleton component
		_inAppController                = InAppController.GetSharedInstance();
		
		// Initialize display mode
		_currentDisplayMode             = StoreDisplayMode.InAppStore;

		// Create store items collection
		_storeItemsInPurchaseQueue      = new List<string>();

		// Set Store buttons interactable status
		InAppStoreButton.interactable   = false;
		// These start values match the in-app tab that _currentDisplayMode is set to above, so the
		// active tab's own button cannot be pressed.
		FishAndPowerupStoreButton.interactable  = true;
		
		// Set Store tab lines active status
		FishStoreTabLine.SetActive(false);
		InAppStoreTabLine.SetActive(true);
	}


	// Update is called once per frame
	void Update()
	{
    }


	#region Event handlers

	// Fires when an option is selected in message box panel control - When Ok button or Cancel button is selected
	private void MessageBoxController_DialogClosed(object sender, MessageBoxEventArgs e)
	{
		// Hide message box
		MessageBoxController.DialogClosed   -= MessageBoxController_DialogClosed;
		// Unsubscribing first keeps the handler count at zero between dialogs, because each caller
		// adds it again just before Show; without it one close would run this handler once per
		// dialog ever shown.
		MessageBoxController.Hide();
    }


	// Event handler for inventory selected
	private void InventoryController_StoreSelected(object sender, EventArgs e)
	{
		// Both handlers are removed together because either one closing the inventory ends the
		// dialog, and leaving one attached would fire it on the next inventory session.
		InventoryController.StoreSelected   -= InventoryController_StoreSelected;
		InventoryController.DialogClosed    -= InventoryController_DialogClosed;
		InventoryController.Hide();
	}

	
	// Fires when Ok button is pressed after inventory
	private void InventoryController_DialogClosed(object sender, EventArgs e)
	{
		// Stop InventoryController events
		InventoryController.StoreSelected   -= InventoryController_StoreSelected;				
		InventoryController.DialogClosed    -= InventoryController_DialogClosed;				

		InventoryController.Hide();

		// Call Back button event handler
		OnBackButtonSelected();
	}


	// Event handled for inapp purchase failed event
	private void InAppController_PurchaseFailed(System.Object sender, IAPPurchaseEventArgs e)
	{
		// Show Message box for purchase failed message
		MessageBoxController.Message        = "YOUR GOLD COINS PURCHASE WAS FAILED.";
		MessageBoxController.DialogClosed   += MessageBoxController_DialogClosed;
		MessageBoxController.Show(MessageBoxType.Information);
	}


	// Event handled for inapp purchase completed event
	private void InAppController_PurchaseCompleted(System.Object sender, IAPPurchaseEventArgs e)
	{
		// Update inventory
		UpdateInventoryStatus();

		// Show Message box for purchase completed message
		MessageBoxController.Message        = "YOUR GOLD COINS PURCHASE WAS SUCCESSFUL.";
		MessageBoxController.DialogClosed   += MessageBoxController_DialogClosed;
		MessageBoxController.Show(MessageBoxType.Information);
	}

	#endregion


	#region Private methods

	// Event firing for back to menu selected
	private void OnBackButtonSelected()
	{
		// Copying into a local first is not done here, so the null check and the call both read
		// the field; it relies on the event being raised only from the main thread.
		if(BackToMenuSelected != null)
			BackToMenuSelected(this, new StoreClosedEventArgs(InventoryController.SelectedFishCount));
	}


	// Update store items with item details
	private void UpdateStoreItems()
	{
		Dictionary<int, StoreItemData>      storeItems  = StoreItemDataHelper.GetItemList();

		for(int itemIterator = 0; itemIterator < StoreItems.Length; itemIterator++)
		{
			StoreItemController     storeItemController     = StoreItems[itemIterator].GetComponent<StoreItemController>();
			// Keys are read as 0, 1, 2 … in step with the StoreItems array, so the dictionary must
			// hold a key for every index below StoreItems.Length or the lookup throws
			// KeyNotFoundException.
			storeItemController.ConfigureItem(storeItems[itemIterator]);
			// Show runs this every time, and Hide removes the handler only once per item, so it
			// must be paired with Hide; a second Show without Hide adds a second handler and one
			// tap would then buy twice.
			storeItemController.StoreItemSelected           += StoreItemController_StoreItemSelected;
		}
	}

	// Event handler for item selected
	private void StoreItemController_StoreItemSelected(object sender, StoreItemSelectedEventArgs args)
	{
		// Get the store item data
		if(args.StoreItemData.ItemType == StoreItemType.GoldenFish)
		{
			// Check if this is already in purchase queue
			if(_appController.StoreItemsInPurchaseQueue.Contains(args.StoreItemData.ProductId))
			{
				// Show Message box for purchase already in progress message
				MessageBoxController.Message        = "PURCHASE FOR " + args.StoreItemData.ItemName + " IS ALREADY IN PROGRESS.";            
				MessageBoxController.DialogClosed   += MessageBoxController_DialogClosed;
				MessageBoxController.Show(MessageBoxType.Information);
			}
			else
			{
				// Add item to the Queue
				_appController.StoreItemsInPurchaseQueue.Add(args.StoreItemData.ProductId);

				// Trigger purchase in background
				_inAppController.PurchaseProduct(args.StoreItemData.ProductId);
			}
		}
		else if(args.StoreItemData.ItemType == StoreItemType.FishPack)
		{
			// Check if there is enough gold to purchase
			if(_gameState.GoldenFish >= args.StoreItemData.ItemPriceInGoldenFish)
			{
				// Update game state: Purchase fish balls
				_gameState.PurchasedFish             += args.StoreItemData.ItemValue;
				// Coins are taken only after the balance check above, so GoldenFish never goes
				// below zero here; a price of 0 always passes.
				_gameState.GoldenFish                -= args.StoreItemData.ItemPriceInGoldenFish;
				// Saving is done right after each change, so a crash after a purchase does not
				// lose the coins already spent.
				PersistenceManager.SaveGameState(_gameState);

				// Show Message box for purchase completed message
				MessageBoxController.Message        = "YOUR FISH BALL PURCHASE WAS SUCCESSFUL.";
			}
			else
			{
				// Show Message box for not enough gold message
				MessageBoxController.Message        = "NOT ENOUGH GOLD COINS FOR YOUR FISH BALL PURCHASE!";
			}

			MessageBoxController.DialogClosed   += MessageBoxController_DialogClosed;
			MessageBoxController.Show(MessageBoxType.Information);
		}
		else if(args.StoreItemData.ItemType == StoreItemType.SlowWheel)
		{
			// Check if there is enough gold to purchase
			if(_gameState.GoldenFish >= args.StoreItemData.ItemPriceInGoldenFish)
			{
				// Update game state: Purchase slow wheel
				_gameState.SlowWheel                +=  1;
				_gameState.GoldenFish               -= args.StoreItemData.ItemPriceInGoldenFish;
				PersistenceManager.SaveGameState(_gameState);

				// Show Message box for purchase completed message
				MessageBoxController.Message        = "YOUR SLOW WHEEL PURCHASE WAS SUCCESSFUL.";
			}
			else
			{
				// Show Message box for not enough gold message
				MessageBoxController.Message        = "NOT ENOUGH GOLD COINS FOR YOUR SLOW WHEEL PURCHASE!";
			}

			MessageBoxController.DialogClosed   += MessageBoxController_DialogClosed;
			MessageBoxController.Show(MessageBoxType.Information);
		}
		else if(args.StoreItemData.ItemType == StoreItemType.LazyScope)
		{
			// Check if there is enough gold to purchase
			if(_gameState.GoldenFish >= args.StoreItemData.ItemPriceInGoldenFish)
			{
				// Update game state: Purchase lazy scope
				_gameState.LazyScope                +=  1;
				_gameState.GoldenFish               -= args.StoreItemData.ItemPriceInGoldenFish;
				PersistenceManager.SaveGameState(_gameState);

				// Show Message box for purchase completed message
				MessageBoxController.Message        = "YOUR LAZY SCOPE PURCHASE WAS SUCCESSFUL.";
			}
			else
			{
				// Show Message box for not enough gold message
				MessageBoxController.Message        = "NOT ENOUGH GOLD COINS FOR YOUR LAZY SCOPE PURCHASE!";
			}						
			
			MessageBoxController.DialogClosed   += MessageBoxController_DialogClosed;
			MessageBoxController.Show(MessageBoxType.Information);
		}


		// This runs for every item type, including gold coin purchases whose result comes later
		// through PurchaseCompleted.
		UpdateInventoryStatus();
	}


	// Update inventory status
	private void UpdateInventoryStatus()
	{
		if(_gameState != null)
		{
			GoldenFishCountText.text            = _gameState.GoldenFish.ToString();
			FishBallCountText.text              = _gameState.PurchasedFish.ToString();
			SlowWheelCountText.text             = _gameState.SlowWheel.ToString();
			LazyScopeCountText.text             = _gameState.LazyScope.ToString();
		}
	}
	
	#endregion


	#region Public methods

	// Show Store
	public  void Show(StoreDisplayMode storeDisplayMode=StoreDisplayMode.InAppStore, bool isGamePlayInProgress=false)
	{
		// Set the default display mode
		_currentDisplayMode                 = storeDisplayMode;

		// Set if the gameplay in background is in progress
		_isGamePlayInProgress               = isGamePlayInProgress;

		// These are matched by the removals in Hide; calling Show twice without Hide would show
		// every purchase message twice.
		_inAppController.PurchaseCompleted  += InAppController_PurchaseCompleted;
		_inAppController.PurchaseFailed     += InAppController_PurchaseFailed;

		if(_currentDisplayMode == StoreDisplayMode.InAppStore)
		{
			// Hide Fish and powerups store panel
			FishAndPowerupStoreGameObject.SetActive(false);

			// Show In-app store panel
			InAppStoreGameObject.SetActive(true);

			FishStoreTabLine.SetActive(false);
			InAppStoreTabLine.SetActive(true);

			// Set Store buttons interactable status
			InAppStoreButton.interactable       = false;
			FishAndPowerupStoreButton.interactable  = true;
		}
		else
		{
			// Hide In-app store panel
			InAppStoreGameObject.SetActive(false);

			// Show Fish and powerups store panel
			FishAndPowerupStoreGameObject.SetActive(true);

			InAppStoreTabLine.SetActive(false);
			FishStoreTabLine.SetActive(true);

			// Set Store buttons interactable status
			FishAndPowerupStoreButton.interactable  = false;
			InAppStoreButton.interactable       = true;
		}


		// Update inventory
		UpdateInventoryStatus();

		// Show Store
		StoreGameObject.SetActive(true);

		// Update store items with in-app item details
		UpdateStoreItems();

		_isActive                           = true;
	}


	// Hide Store
	public  void Hide()
	{
		_isActive                           = false;

		StoreGameObject.SetActive(false);

		// After this, purchase results that arrive while the store is closed update neither the
		// counters nor the message box.
		_inAppController.PurchaseCompleted  -= InAppController_PurchaseCompleted;
		_inAppController.PurchaseFailed     -= InAppController_PurchaseFailed;

		// Update store items with in-app item details
		Dictionary<int, StoreItemData> storeItems = StoreItemDataHelper.GetItemList();
		
		for(int itemIterator = 0; itemIterator < StoreItems.Length; itemIterator++)
		{
			// This loop must walk the same StoreItems in the same order as UpdateStoreItems so
			// that each handler added there is removed here.
			StoreItemController storeItemController = StoreItems[itemIterator].GetComponent<StoreItemController>();
			storeItemController.ConfigureItem(storeItems[itemIterator]);
			// Removing a handler that was never added does nothing, so Hide without an earlier
			// Show does no harm to the event lists.
			storeItemController.StoreItemSelected -= StoreItemController_StoreItemSelected;
		}
	}


	// Event handler for back button
	public void BackButtonSelected()
	{
		// Ignore events if view is in hiding state
		if(!_isActive) return;
		
		// Clearing the flag before raising the event makes a second tap during the closing
		// transition return early.
		_isActive                           = false;
		
		OnBackButtonSelected();
	}


	// Event handler for in-app store store button
	public void InAppStoreButtonSelected()
	{
		_currentDisplayMode                   = StoreDisplayMode.InAppStore;
		
		// Hide Fish and powerups store panel
		FishAndPowerupStoreGameObject.SetActive(false);
		
		// Show In-app store panel
		InAppStoreGameObject.SetActive(true);
		
		FishStoreTabLine.SetActive(false);
		InAppStoreTabLine.SetActive(true);
		
		// Set Store buttons interactable status
		InAppStoreButton.interactable       = false;
		FishAndPowerupStoreButton.interactable  = true;
	}


	// Event handler for fish-and-powerup-store store button
	public void FishStoreButtonSelected()
	{
		_currentDisplayMode                 = StoreDisplayMode.FishAndPowerups;
		
		// Hide In-app store panel
		InAppStoreGameObject.SetActive(false);
		
		// Show Fish and powerups store panel
		FishAndPowerupStoreGameObject.SetActive(true);
		
		InAppStoreTabLine.SetActive(false);
		FishStoreTabLine.SetActive(true);
		
		// Set Store buttons interactable status
		FishAndPowerupStoreButton.interactable  = false;
		InAppStoreButton.interactable       = true;
	}


	// Event handler for inventory button
	public void InventoryButtonSelected()
	{
		InventoryController.StoreSelected   += InventoryController_StoreSelected;
		InventoryController.DialogClosed    += InventoryController_DialogClosed;
		InventoryController.Show(_isGamePlayInProgress);
	}


	// Event handler for Unity Ads button (Get free coins)
	public void UnityAdsButtonSelected()
	{
		// Ignore events if view is in hiding state
		if(_isActive == false) return;
		
		// Show the ad
		if(Advertisement.IsReady()) 
		{ 
			var options = new ShowOptions { resultCallback = HandleShowResult }; 
			// Cleared until the result arrives, so further taps start no second ad.
			_isActive                           = false;
			// A null placement id makes Unity Ads use its default placement.
			Advertisement.Show (null, options);
		}
		// If video was not ready to show raise a message
		else
		{
			// Show Message box for option not available message
			MessageBoxController.Message        = "THIS OPTION IS NOT AVAILABLE NOW. TRY AFTER SOME TIME.";
			MessageBoxController.DialogClosed   += MessageBoxController_DialogClosed;
			MessageBoxController.Show(MessageBoxType.Information);

			// Has no effect, since the early return above means the flag was already true here.
			_isActive                           = true;
		}
	}

	// Handler for Watch Video option is completed.
	void HandleShowResult(ShowResult result) 
	{ 
		// Add reward value on completion
		if(result == ShowResult.Finished) 
		{ 
			Debug.Log("The ad was successfully shown.");

			// Update game state: Add coins for playing video ads
			_gameState.GoldenFish                += kRewardGoldCoinsForWatchingVideos;
			PersistenceManager.SaveGameState(_gameState);
			
			// Update inventory
			UpdateInventoryStatus();
		} 
		else if(result == ShowResult.Skipped) 
		{ 
			Debug.Log("The ad was skipped before reaching the end."); 
		}
		else if(result == ShowResult.Failed) 
		{ 
			Debug.LogError("The ad failed to be shown.");

			// Show Message box for option not available message
			MessageBoxController.Message        = "THIS OPTION IS NOT AVAILABLE NOW. TRY AFTER SOME TIME.";
			MessageBoxController.DialogClosed   += MessageBoxController_DialogClosed;
			MessageBoxController.Show(MessageBoxType.Information);
		} 

		// Runs for every result, including Skipped, so the screen takes input again whatever the
		// ad outcome.
		_isActive                           = true;
	} 

	#endregion
}


// Event data for Store closed
public class StoreClosedEventArgs : EventArgs
{
	private int _selectedFishCount;


	// Default constructor
	public StoreClosedEventArgs()
	{
		_selectedFishCount                  = 0;
	}


	// Parameterized constructor
	public StoreClosedEventArgs(int selectedFishCount)
	{
		this._selectedFishCount             = selectedFishCount;
	}


	// Selected fish count
	public int SelectedFishCount 
	{
		get     { return _selectedFishCount; }
		set     { _selectedFishCount = value; }
	}
}
