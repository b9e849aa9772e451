/*
 * After the loading screen has been shown for one second, raises SceneDismissed to ask for
 * navigation from the loading scene to the game scene. The controller does not load any scene
 * itself.
 */
using System;
using System.Collections;
using UnityEngine;

public class GameLoadingSceneController : MonoBehaviour
{

    public event EventHandler<SceneNavigationEventArgs> SceneDismissed;

    #region Private Variables
    /// <summary>
    /// Neither _delayTime nor kFactor is read here. The wait in ShowGameLoadingScreen is a literal
    /// 1 second.
    /// </summary>
    private float _delayTime = 2.0f;
    private float kFactor;
    private bool _isLoaded;
    #endregion

    #region Inspector Properties
    public GameObject GameLoadingScreenGameObject;
    #endregion

    #region Unity functions
    private void Start()
    {
        StartCoroutine(ShowGameLoadingScreen());
        _isLoaded = false;
    }

    private void OnDestroy()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
    #endregion

    #region Private functions
    private IEnumerator ShowGameLoadingScreen()
    {
        yield return new WaitForSeconds(1.0f);
        LoadGameScene();
    }

    private void LoadGameScene()
    {
        // A listener must subscribe to SceneDismissed before the one-second wait ends, or the
        // request is dropped without notice.
        SceneNavigationEventArgs eventArgs = new SceneNavigationEventArgs();
        eventArgs.FromScene = Scene.GameLoadingScene;
        eventArgs.ToScene = Scene.GameScene;
        OnSceneDismissed(eventArgs);
    }

    private void OnSceneDismissed(SceneNavigationEventArgs eventArgs)
    {
        if (SceneDismissed != null)
        {
            SceneDismissed(this, eventArgs);
        }
    }
    #endregion
}
