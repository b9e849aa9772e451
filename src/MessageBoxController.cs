/*
 * Shows a message box with one of three button sets and reports which button was pressed. Show
 * selects the button set for the MessageBoxType and makes the box visible. Message writes straight
 * into InformationText and has no getter. The button handlers only raise events, with OK and
 * Cancel raising DialogClosed as true or false. They never hide the box, so the caller calls Hide,
 * as LevelOverController does in its close handler.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class MessageBoxController : MonoBehaviour
{
	private	bool	_isVisible;
	
	public	GameObject	MessageBoxScreenGameObject;
	public	GameObject	InformationButtonSetGameObject;
	public	GameObject	ConfirmationButtonSetGameObject;
	public	GameObject	PurchaseConfirmationButtonSetGameObject;
	
	public	Text		InformationText;

	public	string		Message
	{
		set {	InformationText.text = value;	}
	}
	
	public	event	EventHandler<MessageBoxEventArgs>	DialogClosed;
	public	event	EventHandler<EventArgs>				StoreSelected;
	public	event	EventHandler<EventArgs>				UnityAdsSelected; 
	
	public	bool	IsVisible
	{
		get	{	return	_isVisible;	}
	}
	
  	// Use this for initialization
	void Start ()
	{
	}
	
	// Update is called once per frame
	void Update ()
	{
	}

	#region Event dispatchers
	
	private	void	OnDialogClosed(bool isOkSelected)
	{
		if (DialogClosed != null)
		{
			DialogClosed (this, new MessageBoxEventArgs (isOkSelected));
		}
	}	
	
	private	void	OnStoreSelected()
	{
		if (StoreSelected != null)
		{
			StoreSelected (this, EventArgs.Empty);
		}
	}	
    
	private	void	OnUnityAdsSelected()
	{
		if (UnityAdsSelected != null)
		{
			UnityAdsSelected (this, EventArgs.Empty);
		}
	}		
	#endregion 
	
	public	void	Show(MessageBoxType messageBoxType)
	{
		_isVisible = true;
		
		// Any type other than PurchaseConfirm or Confirm falls through to the information button
		// set.
		if (messageBoxType == MessageBoxType.PurchaseConfirm)
		{
			InformationButtonSetGameObject.SetActive (false);
			ConfirmationButtonSetGameObject.SetActive (false);
			PurchaseConfirmationButtonSetGameObject.SetActive (true);
		}
		else if (messageBoxType == MessageBoxType.Confirm)
		{
			PurchaseConfirmationButtonSetGameObject.SetActive (false);
			InformationButtonSetGameObject.SetActive (false);
			ConfirmationButtonSetGameObject.SetActive (true);
		}
		else
		{
			PurchaseConfirmationButtonSetGameObject.SetActive (false);
			ConfirmationButtonSetGameObject.SetActive (false);
			InformationButtonSetGameObject.SetActive (true);
		}		
		
		MessageBoxScreenGameObject.SetActive (true);
	}
	
	public	void	Hide()
	{
		_isVisible = false;
		
		MessageBoxScreenGameObject.SetActive (false);
	}
	
	#region Event Handlers
	
	public	void	OKButtonSelected() 
	{		
		OnDialogClosed (true);
	}
	
	/// <summary>
	/// Cancel reports false through the same DialogClosed event, so listeners tell the two buttons
	/// apart by IsOKSelected.
	/// </summary>
	public	void	CancelButtonSelected() 
	{
		OnDialogClosed (false);
	}	
	
	public	void	StoreButtonSelected() 
	{		
		OnStoreSelected();
	}
	
	
	public	void	UnityAdsButtonSelected ()
	{
		OnUnityAdsSelected();
	}

	#endregion 
}
