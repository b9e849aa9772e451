/*
 * Switches which level layout is active and drives the blocks inside it. Show finds the entry in
 * LayoutLevelObjectList whose level matches, collects that layout's LayoutBlockController
 * children, copies the current movement speed to each block and shows them. Pause, Resume and Hide
 * then act on that collected list. Hide also deactivates every layout and drops the list, so Pause
 * and Resume do nothing until the next Show finds a layout.
 */
using System.Collections.Generic;
using UnityEngine;

public class LayoutMasterController : MonoBehaviour
{
	/// <summary>
	/// Holds the blocks of the layout chosen by the most recent Show, or null before any Show and
	/// after Hide.
	/// </summary>
	private List<LayoutBlockController>	_currentLayoutBlockControllerList;
	private LayoutLevel					_currentLayoutLevel = LayoutLevel.Level1;
	private float						_movementSpeed = 1.0f;

	public	List<LayoutLevelObject>		LayoutLevelObjectList;

	public	float						MovementSpeed
	{
		set {	_movementSpeed = value;	}
		get {	return _movementSpeed;	}
	}	
	
	// Use this for initialization
	void Start ()
	{
	}
	
	// Update is called once per frame
	void Update ()
	{
	}

	/// <summary>
	/// Activates only the layout whose level matches and deactivates the rest. None leaves
	/// every layout and the current block list as they were.
	/// </summary>
	public	void	Show(LayoutLevel level)
	{
		_currentLayoutLevel = level;

		if (level != LayoutLevel.None)
		{
			foreach (LayoutLevelObject layoutLevelObject in LayoutLevelObjectList)
			{
				layoutLevelObject.LayoutObject.tag = "obstacle";

				if (layoutLevelObject.LayoutLevel == _currentLayoutLevel)
				{
					LayoutBlockController[]	layoutBlockControllerArray;
					
					// Passing true includes inactive children. This lets the blocks be found even
					// while the layout is still inactive, because the layout is only activated
					// after its blocks are set up.
					layoutBlockControllerArray = layoutLevelObject.LayoutObject.GetComponentsInChildren<LayoutBlockController> (true);
					
					if (layoutBlockControllerArray != null)
					{
						// The list is replaced only when a layout matches. If no entry has this
						// level, every layout is deactivated but the list from the previous Show
						// stays, and Pause and Resume still reach those blocks.
						_currentLayoutBlockControllerList = new List<LayoutBlockController> (layoutBlockControllerArray);
					}

					if (_currentLayoutBlockControllerList != null)				
					{
						foreach (LayoutBlockController layoutBlockController in _currentLayoutBlockControllerList)
						{
							layoutBlockController.tag = "obstacle";
							// The speed is copied when Show runs, so setting MovementSpeed later
							// does not reach blocks that are already shown.
							layoutBlockController.MovementSpeed = _movementSpeed;
							layoutBlockController.Show();							
						}					
					}

					layoutLevelObject.LayoutObject.SetActive (true);
				}
				else
				{
					layoutLevelObject.LayoutObject.SetActive (false);
				}
			}			
		}
	}
	
	public	void	Pause()
	{
		if (_currentLayoutBlockControllerList != null)
		{
			foreach (LayoutBlockController layoutBlockController in _currentLayoutBlockControllerList)
			{
				layoutBlockController.Pause();
			} 		
		}
	}

	public	void	Resume()
	{
		if (_currentLayoutBlockControllerList != null)
		{
			foreach (LayoutBlockController layoutBlockController in _currentLayoutBlockControllerList)
			{
				layoutBlockController.Resume();
			} 		
		}		
	}

	public	void	Hide()
	{
		if (_currentLayoutBlockControllerList != null)
		{
			foreach (LayoutBlockController layoutBlockController in _currentLayoutBlockControllerList)
			{
				layoutBlockController.Hide();
			} 		
		}

		foreach (LayoutLevelObject layoutLevelObject in LayoutLevelObjectList)
		{
			layoutLevelObject.LayoutObject.SetActive (false);
		}			

		_currentLayoutBlockControllerList = null;
	}
	
}
