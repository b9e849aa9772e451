/*
 * Keeps one persistent pair of audio sources, one for music and one for sound effects, with
 * volumes taken from the GameSettings that AppController loaded.
 */
using UnityEngine;

public class AudioController : MonoBehaviour {

	private GameSettings 		_gameSettings;
	private static AudioController _sharedInstance;

	public AudioSource MusicAudioSource;
	public AudioSource SFXAudioSource;

	public static AudioController GetSharedInstance()
	{
		return _sharedInstance;
	}

	// Use this for initialization
	void Awake ()
	{
		DontDestroyOnLoad(this);
		if(_sharedInstance == null)
		{
			_sharedInstance = this;
		}
		else
		{
			DestroyObject(this.gameObject);
		}
	}
	
	// Use this for initialization
	void Start ()
	{
		// Needs AppController's Awake to have run so its shared instance and settings exist; the
		// volume updaters later read the settings object captured here.
		_gameSettings = AppController.GetSharedInstance().GameSettings;

		TurnOnMusic();
		TurnOnSFX();

		UpdateMusicVolume();
		UpdateSFXVolume();
	}
	
	// Update is called once per frame
	void Update ()
	{
		
	}

	public void TurnOnMusic()
	{
		if(!MusicAudioSource.isPlaying)
		{
			MusicAudioSource.Play();
		}
	}

	public void TurnOffMusic()
	{
		if(MusicAudioSource.isPlaying)
		{
			MusicAudioSource.Stop();
		}
	}

	public void TurnOnSFX()
	{
		if(!SFXAudioSource.isPlaying)
		{
			SFXAudioSource.Play();
		}
	}

	public void TurnOffSFX()
	{
		if(SFXAudioSource.isPlaying)
		{
			SFXAudioSource.Stop();
		}
	}

	public void UpdateMusicVolume()
	{
		// Call after changing the settings so the new value reaches the source.
		MusicAudioSource.volume = _gameSettings.MusicVolume;
	}

	public void UpdateSFXVolume()
	{
		SFXAudioSource.volume = _gameSettings.SfxVolume;
	}

	/// <summary>
	/// Replaces the clip and restarts playback even if the source is already playing, unlike
	/// TurnOnMusic.
	/// </summary>
	public void PlayMusic(AudioClip clip, bool loop)
	{
		MusicAudioSource.loop = loop;
		MusicAudioSource.clip = clip;
		MusicAudioSource.Play();
	}

	public void StopMusic()
	{
		MusicAudioSource.Stop();
	}

	public void PlaySFX(AudioClip clip, bool loop)
	{
		SFXAudioSource.loop = loop;
		SFXAudioSource.clip = clip;
		SFXAudioSource.Play();
	}
}
