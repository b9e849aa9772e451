/*
 * Runs the in-game heads-up display: counters for fish and hits, two spinning power-up buttons,
 * and pause and store buttons that raise events for the scene controller. A single _isActive flag
 * gates both button input and the spin animation; Show and Hide set it with the screen's
 * visibility, while DisableHUD and EnableHUD change it and leave the screen as it is. Each
 * power-up has its own flag that, once cleared, blocks its button and stops its spin until Reset
 * or EnablePowerups sets it again.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class HUDController : MonoBehaviour
{
    // PRIVATE MEMBERS

    private bool _isActive;

    // PUBLIC MEMBERS

    public GameObject HUDScreenGameObject;
    public GameObject LazyScopeButtonBackgroundGameObject;
    public GameObject SlowWheelButtonBackgroundGameObject;
    public Button LazyScopeButton;
    public Button SlowWheelButton;
    public Text AvailableFishText;
    public Text UsedFishText;
    public Text RequiredHitsText;
    public Text ActualHitsText;

    /// <summary>
    /// Power-up flags start true and return to true only through Reset or EnablePowerups; once
    /// false, the button is ignored and its background stops spinning.
    /// </summary>
    private bool _isLazyScopePowerupActive = true;
    private bool _isSlowWheelPowerupActive = true;

    // DELEGATES AND EVENTS

    public event EventHandler<EventArgs> PauseSelected;
    public event EventHandler<EventArgs> StoreSelected;
    public event EventHandler<EventArgs> SlowWheelPowerUpSelected;
    public event EventHandler<EventArgs> LazyScopePowerUpSelected;

    // MONOBHEAVIOUR

    // Start is called before the first frame update
    void Start()
    {
        Reset();
    }

    // Update is called once per frame
    void Update()
    {
        // An inactive HUD, whether hidden or disabled, freezes the spinning backgrounds.
        if (_isActive == false)
        {
            return;
        }

        if (_isLazyScopePowerupActive == true)
        {
            // Turns one degree per frame about z in the negative direction, so spin speed follows
            // the frame rate.
            LazyScopeButtonBackgroundGameObject.transform.Rotate(0, 0, -1.0f);
        }

        if (_isSlowWheelPowerupActive == true)
        {
            SlowWheelButtonBackgroundGameObject.transform.Rotate(0, 0, -1.0f);
        }
    }

    // EVENT HANDLERS

    private void OnPauseSelected()
    {
        // Raising with no subscribers does nothing; the same null check guards each event below.
        if (PauseSelected != null)
        {
            PauseSelected(this, EventArgs.Empty);
        }
    }

    private void OnStoreSelected()
    {
        if (StoreSelected != null)
        {
            StoreSelected(this, EventArgs.Empty);
        }
    }

    private void OnSlowWheelPowerUpSelected()
    {
        if (SlowWheelPowerUpSelected != null)
        {
            SlowWheelPowerUpSelected(this, EventArgs.Empty);
        }
    }

    private void OnLazyScopePowerUpSelected()
    {
        if (LazyScopePowerUpSelected != null)
        {
            LazyScopePowerUpSelected(this, EventArgs.Empty);
        }
    }

    // PUBLIC METHODS

    public void Show()
    {
        HUDScreenGameObject.SetActive(true);
        _isActive = true;
    }

    public void Hide()
    {
        _isActive = false;
        HUDScreenGameObject.SetActive(false);
    }

    public void Reset()
    {
        // Reset sets every counter to "0" and re-enables both power-ups, but leaves _isActive
        // unchanged.
        AvailableFishText.text = "0";
        UsedFishText.text = "0";
        RequiredHitsText.text = "0";
        ActualHitsText.text = "0";

        _isLazyScopePowerupActive = true;
        _isSlowWheelPowerupActive = true;
    }

    public void UpdateHitStatus(int actualHit, int requiredHit)
    {
        RequiredHitsText.text = requiredHit.ToString();
        ActualHitsText.text = actualHit.ToString();
    }

    public void UpdateFishStatus(int usedFish, int availableFish)
    {
        AvailableFishText.text = availableFish.ToString();
        UsedFishText.text = usedFish.ToString();
    }

    // UI CONTROL EVENT HANDLERS

    public void PauseButtonSelected()
    {
        // Button handlers do nothing while the HUD is hidden or disabled, so taps during pause,
        // store or DisableHUD raise no events.
        if (_isActive == false)
        {
            return;
        }

        OnPauseSelected();
    }

    public void StoreButtonSelected()
    {
        if (_isActive == false)
        {
            return;
        }

        OnStoreSelected();
    }

    public void LazyScopeButtonSelected()
    {
        if (_isActive == false)
        {
            return;
        }
        // A used power-up stays locked; the scene controller clears this flag right after
        // activating it.
        if (_isLazyScopePowerupActive == false)
        {
            return;
        }

        OnLazyScopePowerUpSelected();
    }

    public void SlowWheelButtonSelected()
    {
        if (_isActive == false)
        {
            return;
        }
        if (_isSlowWheelPowerupActive == false)
        {
            return;
        }

        OnSlowWheelPowerUpSelected();
    }

    // CONTROLLER STATE NOTIFICATIONS

    public void DisableHUD()
    {
        // Unlike Hide, the screen stays visible; only button input and spinning stop.
        _isActive = false;
    }

    public void EnableHUD()
    {
        _isActive = true;
    }

    public void DisableLazyScopePowerup()
    {
        _isLazyScopePowerupActive = false;
    }

    public void DisableSlowWheelPowerup()
    {
        _isSlowWheelPowerupActive = false;
    }

    public void EnablePowerups()
    {
        _isLazyScopePowerupActive = true;
        _isSlowWheelPowerupActive = true;
    }
}
