/*
 * Carries which main menu item was picked to MenuItemSelected listeners.
 */
using System;
using UnityEngine;

public class MenuItemSelectedEventArgs : EventArgs
{
	private	MainMenuItem	_selectedMenuItem;
	
	public	MainMenuItem	SelectedMenuItem
	{
		set	{	_selectedMenuItem = value;	}
		get {	return _selectedMenuItem;	}
	}
}
