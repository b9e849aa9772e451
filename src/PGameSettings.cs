/*
 * Plain holder for music and effects volumes and a mute flag, with no behavior.
 */
using UnityEngine;

public class PGameSettings
{
    public double MusicVolume;
    public double SfxVolume;
    public bool IsMuteOn;
}
