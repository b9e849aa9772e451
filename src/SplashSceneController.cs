/*
 * Waits 1.5 seconds after Start, then raises SceneDismissed asking to go from the splash scene to
 * the menu scene.
 */
using UnityEngine;
using System;
using System.Collections;

public class SplashSceneController : MonoBehaviour 
{
	#region Public properties
	public event EventHandler<SceneNavigationEventArgs> SceneDismissed;
	#endregion
	#region Unity framework
	// Use this for initialization
	void Start () 
	{
		StartCoroutine(ShowAndDismissSplash());
	}
	
	// Update is called once per frame
	void Update () 
	{
	
	}

	void OnDestroy()
	{
	}
	#endregion
	#region Private methods 
	private void OnSceneDismissed(SceneNavigationEventArgs eventArgs)
	{
		if(SceneDismissed != null)
		{
			SceneDismissed(this, eventArgs);
		}
	}
	#endregion
	#region Coroutine
	private IEnumerator ShowAndDismissSplash()
	{
		// WaitForSeconds follows scaled time, so a time scale of zero holds the splash. A listener
		// must subscribe before the delay ends, or the event goes unheard.
		yield return new WaitForSeconds (1.5f);
		
		SceneNavigationEventArgs eventArgs = new SceneNavigationEventArgs ();
		eventArgs.FromScene = Scene.SplashScene;
		eventArgs.ToScene = Scene.MenuScene;
		
		OnSceneDismissed (eventArgs);
	}
	#endregion
}
