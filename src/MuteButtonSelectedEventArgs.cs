/*
 * Carries the mute toggle's new state to MuteButtonSelected listeners.
 */
using System;
using UnityEngine;

public class MuteButtonSelectedEventArgs : EventArgs
{
	private	bool	_isMuteOn;
	
	public	bool	IsMuteOn
	{
		set {	_isMuteOn = value;	}
		get {	return _isMuteOn;	}
	}	
}
