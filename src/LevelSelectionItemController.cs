/*
 * Represents one level button on the selection screen. The owner sets Level and IsLocked, and a
 * click raises LevelSelected carrying the stored Level. The event args are created only when a
 * listener exists.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class LevelSelectionItemController: MonoBehaviour 
{	
	private	int		_level;
	private	bool	_isLocked;
	
	public	Button	LevelButton;
	public	Text	LevelNumberLabel;
	
	public	event	EventHandler<LevelSelectionEventArgs>	LevelSelected;
	
	public	int	Level
	{
		set {	_level = value;	}
		get {	return _level;	}
	}

	public	bool IsLocked
	{
		set {	_isLocked = value;	}
		get {	return _isLocked;	}
	}

	public	void	LevelButtonSelected()
	{
		Debug.Log ("LevelSelectionItemController -> LevelButtonSelected");
		
		if (LevelSelected != null)
		{
			LevelSelectionEventArgs		eventArgs = new LevelSelectionEventArgs ();
			
			eventArgs.SelectedLevel = _level;
			
			LevelSelected (this, eventArgs);		 	
		}
	}
}
