/*
 * Shows and hides the pause screen and turns its button callbacks into events for listeners. A
 * single _isActive latch lets only one navigation button fire per Show, and every navigation
 * handler clears it before raising its event. The mute toggle does not clear the latch, so it can
 * be changed repeatedly. Show copies the saved mute state into the toggle before enabling the
 * screen.
 */
using UnityEngine;
using System;
using UnityEngine.UI;

public class PauseMenuController : MonoBehaviour
{
    /// <summary>
    /// Set by Show and cleared by Hide or by any navigation button; every button handler ignores
    /// input while it is false.
    /// </summary>
    private bool _isActive;
	
    public GameObject PauseMenuScreenGameObject;
    public Toggle MuteToggle;

    public event EventHandler<EventArgs> ResumeSelected;
    public event EventHandler<EventArgs> QuitToMenuSelected;
    public event EventHandler<EventArgs> SettingsSelected;
    public event EventHandler<EventArgs> StoreSelected;
    public event EventHandler<EventArgs> RestartSelected;
    public event EventHandler<MuteButtonSelectedEventArgs> MuteButtonSelected;

    // Use this for initialization
    void Start()
    {
    }
	
    // Update is called once per frame
    void Update()
    {

    }

    private void OnResumeSelected()
    {
        // The null check covers the case of no subscribers, in which raising the event would
        // throw.
        if (ResumeSelected != null)
        {
            ResumeSelected(this, EventArgs.Empty);
        }
    }

    private void OnSettingsSelected()
    {
        if (SettingsSelected != null)
        {
            SettingsSelected(this, EventArgs.Empty);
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

    private void OnRestartSelected()
    {
        if (RestartSelected != null)
        {
            RestartSelected(this, EventArgs.Empty);
        }
    }

    private void OnMuteButtonSelected(bool isMuteOn)
    {
        if (MuteButtonSelected != null)
        {
            MuteButtonSelectedEventArgs eventArgs = new MuteButtonSelectedEventArgs();
            eventArgs.IsMuteOn = isMuteOn;
            MuteButtonSelected(this, eventArgs);
        }
    }

    public void Show()
    {
        // The toggle is synced while _isActive may still be false, so a change callback triggered
        // by this assignment returns early and does not raise MuteButtonSelected.
        MuteToggle.isOn = AppController.GetSharedInstance().GameSettings.IsMuteOn;
        PauseMenuScreenGameObject.SetActive(true);

        _isActive = true;
    }

    public void Hide()
    {
        _isActive = false;
        PauseMenuScreenGameObject.SetActive(false);
    }

    public void ResumeButtonSelected()
    {
        if (!_isActive)
        {
            return;
        }

        // Clearing the latch before raising the event makes a second tap, or a tap on another
        // button, do nothing until Show runs again.
        _isActive = false;
        OnResumeSelected();
    }

    public void SettingsButtonSelected()
    {
        if (!_isActive)
        {
            return;
        }

        _isActive = false;
        OnSettingsSelected();
    }

    public void StoreButtonSelected()
    {
        if (!_isActive)
        {
            return;
        }

        _isActive = false;
        OnStoreSelected();
    }


    public void RestartButtonSelected()
    {
        if (!_isActive)
        {
            return;
        }

        _isActive = false;
        OnRestartSelected();
    }

    public void QuitToMenuButtonSelected()
    {
        if (!_isActive)
        {
            return;
        }

        _isActive = false;
        OnQuitToMenuSelected();
    }

    public void MuteButtonStateChanged()
    {
        if (!_isActive)
        {
            return;
        }

        // The latch stays set here, so muting leaves the menu usable, and the event carries the
        // toggle's new state.
        OnMuteButtonSelected(MuteToggle.isOn);
    }
}
