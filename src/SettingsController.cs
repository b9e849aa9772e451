/*
 * Shows the settings panel and pushes slider changes into the shared GameSettings object taken
 * from AppController, asking AudioController to apply each new volume. Nothing is saved here; the
 * changes live only in that shared object.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class SettingsController : MonoBehaviour 
{
	#region Private properties
	private GameSettings _gameSettings;
	private bool _isActive;
	private AudioController _audioController;
	#endregion
	#region Public properties 
	public GameObject SettingsGameObject;
	public Slider MusicVolumeSlider;
	public Slider SfxVolumeSlider;
	public event EventHandler<EventArgs> BackToMenuSelected;
	public event EventHandler<System.EventArgs> StoreSelected;
	#endregion
	#region Unity framework
	// Use this for initialization
	void Start () 
	{
		_gameSettings = AppController.GetSharedInstance().GameSettings;
		_audioController = AudioController.GetSharedInstance();
	}
	
	// Update is called once per frame
	void Update () 
	{
	
	}
	#endregion
	#region Private methods 
	private void OnBackButtonSelected()
	{
		if(BackToMenuSelected != null)
		{
			BackToMenuSelected(this, EventArgs.Empty);
		}
	}
	private void OnStoreSelected()
	{
		if(StoreSelected != null)
		{
			StoreSelected(this, EventArgs.Empty);
		}
	}
	#endregion
	#region Public methods
	public void Show()
	{
		// The sliders are filled before _isActive is set. Setting Slider.value can fire the
		// value-changed callbacks, and these are then ignored instead of writing the same values
		// back and re-triggering audio updates.
		MusicVolumeSlider.value = _gameSettings.MusicVolume;
		SfxVolumeSlider.value = _gameSettings.SfxVolume;

		SettingsGameObject.SetActive(true);
		_isActive = true;
	}
	public void Hide()
	{
		_isActive = false;

		SettingsGameObject.SetActive(false);
	}
	#endregion
	#region ButtonCallbacks
	/// <summary>
	/// OK only raises BackToMenuSelected; it neither hides the panel nor saves settings.
	/// </summary>
	public void OkButtonSelected()
	{
		OnBackButtonSelected();
	}
	public void MusicVolumeSliderValueChanged()
	{
		if(_isActive == true)
		{
			// This writes into the same GameSettings instance that AppController holds, so other
			// readers see the new volume at once.
			_gameSettings.MusicVolume = MusicVolumeSlider.value;
			_audioController.UpdateMusicVolume();
		}
	}
	public void SfxVolumeSliderValueChanged()
	{
		if(_isActive == true)
		{
			_gameSettings.SfxVolume = SfxVolumeSlider.value;
			_audioController.UpdateSFXVolume();
		}
	}
	public void StoreButtonSelected()
	{
		OnStoreSelected();
	}
	public void SpinningWheelSliderValueChanged()
	{
		
	}
	public void WeaponSpeedSliderValueChanged()
	{
		
	}
	public void ProjectileSpeedSliderValueChanged()
	{
		
	}
	public void MouseRunSpeedSliderValueChanged()
	{
		
	}
	public void ObstacleSpeedSliderValueChanged()
	{
		
	}
	#endregion
}
