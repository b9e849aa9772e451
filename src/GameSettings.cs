/// <summary>
/// Holds the player's audio preferences: music and effect volumes, both starting at 0.1, and a mute
/// flag starting off; the game scene reads and writes the mute flag and saves this object through
/// PersistenceManager.
/// </summary>
public class GameSettings
{
    private float _musicVolume;
    private float _sfxVolume;
    private bool _isMuteOn;

    public GameSettings()
    {
        _musicVolume = 0.1f;
        _sfxVolume = 0.1f;
        _isMuteOn = false;
    }

    public float MusicVolume
    {
        get
        {
            return _musicVolume;
        }
        set
        {
            _musicVolume = value;
        }
    }

    public float SfxVolume
    {
        get
        {
            return _sfxVolume;
        }
        set
        {
            _sfxVolume = value;
        }
    }

    public bool IsMuteOn
    {
        get
        {
            return _isMuteOn;
        }
        set
        {
            _isMuteOn = value;
        }
    }
}
