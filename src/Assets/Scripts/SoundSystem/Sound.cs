using UnityEngine;
using UnityEngine.Audio;

/// <summary>
/// Class used to hold information about single <b>Sound</b> for SoundManager.
/// Includes setting AudioClip played for this sound, its volume, pitch, loop option,
/// and AudioMixerGroup type for sound.
/// </summary>

[System.Serializable]
public class Sound
{
    /// <summary>
    /// Unique identification name for set audioclip.
    /// </summary>
    public string name;
    /// <summary>
    /// Audioclip set for Sound track.
    /// </summary>
    public AudioClip clip;
    /// <summary>
    /// Range only limits values set in the Inspector.
    /// </summary>
    [Range(0f, 1f)]
    public float volume;
    /// <summary>
    /// The Inspector allows pitch 1 to 3, so clips set there play at normal or higher pitch.
    /// </summary>
    [Range(1f, 3f)]
    public float pitch;
    public bool loop;
    public bool playOnAwake;
    public bool ignoreListenerPause;
    public AudioMixerGroup mixerGroup;

    /// <summary>
    /// Hidden in the Inspector but, as a public field, still serialized.
    /// </summary>
    [HideInInspector]
    public AudioSource source;
}
