/*
 * Tells DialogClosed listeners whether OK was pressed; false means Cancel.
 */
using System;
using UnityEngine;

public class MessageBoxEventArgs : EventArgs 
{
	private	bool	_isOKSelected;
	
	public	MessageBoxEventArgs(bool isOkSelected)
	{
		_isOKSelected = isOkSelected;
	}	
	
	public	bool	IsOKSelected
	{
		set {	_isOKSelected = value;	}
		get {	return _isOKSelected;	}
	}
}
