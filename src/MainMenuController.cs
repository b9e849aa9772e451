/*
 * Drives the main menu panel and reports which menu item was picked or how the mute toggle
 * changed. Show loads the toggle from the shared settings and arms the menu. Play, Store and
 * Settings each fire once and then disarm the menu until the next Show. Mute changes fire every
 * time while the menu is armed.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class MainMenuController : MonoBehaviour
{
	private	bool	_isActive;

	public	GameObject	MainMenuPanelGameObject;
	public	Toggle		MuteToggle;
	
	public	event	EventHandler<MenuItemSelectedEventArgs>		MenuItemSelected;
	public	event	EventHandler<MuteButtonSelectedEventArgs>	MuteButtonSelected;
	
	// Use this for initialization
	void Start ()
	{
	}
	
	private	void	OnDestroy ()
	{
	}
	
	#region Event Dispatchers
	
	private	void	OnMenuItemSelected(MainMenuItem selectedMenuItem)
	{
		if (MenuItemSelected != null)
		{
			MenuItemSelectedEventArgs eventArgs = new MenuItemSelectedEventArgs ();
			
			eventArgs.SelectedMenuItem = selectedMenuItem;	
			
			MenuItemSelected (this, eventArgs);
		}
	}
	
	
	private	void	OnMuteButtonSelected(bool isMuteOn)
	{
		if (MuteButtonSelected != null)
		{
			MuteButtonSelectedEventArgs	eventArgs = new MuteButtonSelectedEventArgs ();
			
			eventArgs.IsMuteOn = isMuteOn;	
			
			MuteButtonSelected (this, eventArgs);
		}		
	}
	
	#endregion 
	
	public	void	Show()
	{	
		// _isActive is set only after this assignment. If changing isOn fires the toggle's change
		// callback into MuteButtonStateChanged, that callback is ignored instead of being reported
		// as a user action.
		MuteToggle.isOn = AppController.GetSharedInstance().GameSettings.IsMuteOn;
		
		MainMenuPanelGameObject.SetActive (true);
		
		_isActive = true;
	}
	
	public	void	Hide()
	{
		_isActive = false;
		
		MainMenuPanelGameObject.SetActive (false);
	}
	
	#region Event Handlers
	
	public	void	PlayButtonSelected()
	{
		if (_isActive)
		{
			OnMenuItemSelected (MainMenuItem.Play);
			_isActive = false;
		}		
	}
	
	public	void	StoreButtonSelected()
	{
		if (_isActive)
		{
			OnMenuItemSelected (MainMenuItem.Store);
			_isActive = false;
		}		
	}
	
	public	void	SettingsButtonSelected()
	{
		if (_isActive)
		{
			OnMenuItemSelected (MainMenuItem.Settings);	
			_isActive = false;
		}
	}
	
	public	void	MuteButtonStateChanged()
	{
		if (_isActive)
		{
			OnMuteButtonSelected (MuteToggle.isOn);
		}
	}
	
	#endregion 
	
}
