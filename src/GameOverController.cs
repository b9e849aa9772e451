/*
 * Serves as the game-over screen: Show and Hide toggle its root object, and each of the four
 * button handlers only raises a matching event. Replay, next level, store and quit-to-menu are
 * carried out by whichever object subscribes. No state is kept between presses, and _gameState is
 * fetched in Start but not read here.
 */
using System;
using UnityEngine;

public class GameOverController : MonoBehaviour
{
    public event EventHandler<EventArgs> ReplaySelected;
    public event EventHandler<EventArgs> PlayNextLevelSelected;
    public event EventHandler<EventArgs> StoreSelected;
    public event EventHandler<EventArgs> QuitToMenuSelected;

    #region Inspector Properties
    public GameObject GameOverScreenGameObject;
    #endregion

    #region Private Variables
    private GameState _gameState;
    #endregion

    #region Unity functions
    // Use this for initialization
    void Start()
    {
        this._gameState = AppController.GetSharedInstance().GameState;
    }

    // Update is called once per frame
    void Update()
    {

    }
    #endregion

    #region Button Events
    /// <summary>
    /// These public handlers are the targets for the screen's buttons. Each forwards through a
    /// private raiser that does nothing when no listener is attached.
    /// </summary>
    public void ReplayButtonSelected()
    {
        this.OnReplaySelected();
    }

    public void PlayNextLevelButtonSelected()
    {
        this.OnPlayNextLevelSelected();
    }

    public void StoreButtonSelected()
    {
        this.OnStoreSelected();
    }

    public void QuitButtonSelected()
    {
        this.OnQuitToMenuSelected();
    }
    #endregion

    #region Private functions
    /// <summary>
    /// Raising the event does not hide the screen. The listener must call Hide if needed.
    /// </summary>
    private void OnReplaySelected()
    {
        if (ReplaySelected != null)
        {
            ReplaySelected(this, EventArgs.Empty);
        }
    }

    /// <summary>
    /// PlayNextLevelButtonSelected calls this when the next-level button is tapped.
    /// </summary>
    private void OnPlayNextLevelSelected()
    {
        if (PlayNextLevelSelected != null)
        {
            PlayNextLevelSelected(this, EventArgs.Empty);
        }
    }

    private void OnStoreSelected()
    {
        if (StoreSelected != null)
        {
            StoreSelected(this, EventArgs.Empty);
        }
    }

    private void OnQuitToMenuSelected()
    {
        if (QuitToMenuSelected != null)
        {
            QuitToMenuSelected(this, EventArgs.Empty);
        }
    }
    #endregion

    #region Public Functions
    /// <summary>
    /// Showing or hiding only toggles the assigned screen object, which must be set before either
    /// call.
    /// </summary>
    public void Show()
    {
        this.GameOverScreenGameObject.SetActive(true);
    }

    public void Hide()
    {
        this.GameOverScreenGameObject.SetActive(false);
    }
    #endregion

}
