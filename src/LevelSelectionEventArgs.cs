/*
 * Carries the level number chosen on the level selection screen.
 */
using System;
using UnityEngine;

public class LevelSelectionEventArgs : EventArgs 
{
	private	int _selectedLevel;
	
	public	int	SelectedLevel
	{
		set	{	_selectedLevel = value;		}
		get {	return _selectedLevel;		}
	}
}
