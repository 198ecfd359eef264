/*
 * Plays named sounds and fades music through an audio mixer for the whole game, kept as one
 * persistent instance. Awake builds an AudioSource for every configured Sound, so the play, stop
 * and status methods all depend on it having run. Callers look sounds up by name, and an unknown
 * name logs a warning and does nothing. Music fades are coroutines that drive exposed mixer
 * parameters in decibels, and the ambient playlist chains its tracks by polling playback time.
 * Music and effect levels are read from PlayerPrefs at start and written back on quit.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.SceneManagement;
public class SoundManager : MonoBehaviour
{
    [SerializeField] Sound[] sounds;
    [SerializeField] AudioMixer audioMixer;
    public static SoundManager instance;
    public Coroutine ambientLoop;
    [SerializeField] string[] ambientLoopTitle;
    public void Awake()
    {
        // The first instance to wake keeps the static slot; a later copy destroys itself before it
        // builds any sources, so instance keeps pointing at the original.
        if (instance == null)
        {
            instance = this;
        }
        else
        {
            Destroy(gameObject);
            return;
        }
        DontDestroyOnLoad(gameObject);

        // Each Sound gets its own AudioSource on this object, and its settings are assigned once
        // here, so later edits to a Sound's fields are not applied to its source.
        foreach (Sound s in sounds)
        {
            s.source = gameObject.AddComponent<AudioSource>();
            s.source.clip = s.clip;
            s.source.volume = s.volume;
            s.source.pitch = s.pitch;
            s.source.loop = s.loop;
            s.source.playOnAwake = s.playOnAwake;
            s.source.ignoreListenerPause = s.ignoreListenerPause;
            s.source.outputAudioMixerGroup = s.mixerGroup;
        }
        // Music starts silent at -80 dB and is faded in. The menu gets its theme with a 2 second
        // fade to full level, and any other scene starts the ambient playlist, which runs its own
        // fade.
        if (SceneManager.GetActiveScene() == SceneManager.GetSceneByName("MenuScene"))
        {
            audioMixer.SetFloat("MenuMusic", -80);
            StartCoroutine(StartFade(audioMixer, "MenuMusic", 2, 1));
            PlaySound("MenuTheme");
        }
        else
        {
            audioMixer.SetFloat("GameMusicVolume", -80);
            ambientLoop = StartCoroutine(PlayAmbientLoop());
        }
    }

    private void Start()
    {
        // The saved levels are the mixer decibel values written by OnApplicationQuit; with nothing
        // saved, the default of 0 dB leaves the group at unity gain.
        audioMixer.SetFloat("MusicVolume", PlayerPrefs.GetFloat("MusicVolume", 0));
        audioMixer.SetFloat("SfxVolume", PlayerPrefs.GetFloat("SfxVolume", 0));
    }
    public void PlaySoundWithDelay(string name, float delay)
    {
        Sound sound = Array.Find(sounds, s => s.name == name);
        if (sound == null)
        {
            Debug.LogWarning("Sound:" + name + " not found!");
            return;
        }
        // A sound that is already playing is neither restarted nor layered; PlaySoundAlways does
        // layer.
        if (!sound.source.isPlaying)
        {
            sound.source.PlayDelayed(delay);
        }
    }
    public void PlaySound(string name)
    {
        Sound sound = Array.Find(sounds, s => s.name == name);
        if (sound == null)
        {
            Debug.LogWarning("Sound:" + name + " not found!");
            return;
        }
        if (!sound.source.isPlaying)
        {
            sound.source.Play();
        }
    }
    public void PlayClipAtPosition(string clipname, Vector3 position)
    {
        Sound s = Array.Find(sounds, sound => sound.name == clipname);
        if (s == null) { Debug.LogWarning("Sound:" + clipname + " not found!"); return; }
        // A temporary object at the given position carries the sound, because the Sound's own
        // source sits on the manager. It borrows that source's mixer group and volume, keeps
        // playing while the AudioListener is paused, and is destroyed once the clip length has
        // passed.
        GameObject tempAudio = new GameObject { transform = { position = position } };
        tempAudio.AddComponent<AudioSource>();
        tempAudio.GetComponent<AudioSource>().outputAudioMixerGroup = s.source.outputAudioMixerGroup;
        tempAudio.GetComponent<AudioSource>().volume = s.source.volume;
        tempAudio.GetComponent<AudioSource>().ignoreListenerPause = true;
        tempAudio.GetComponent<AudioSource>().PlayOneShot(s.clip);
        Destroy(tempAudio, s.clip.length);
    }
    /// <summary>
    /// This only runs when it is started as a coroutine. The name is looked up before the
    /// scaled-time wait, so a missing name fails at once. The lifetime is the clip length divided
    /// by pitch: a 2 second clip at pitch 1.25 is destroyed after 1.6 seconds.
    /// </summary>
    public IEnumerator PlayClipAtPositionWithDelayAndChangePitch(string clipname, Vector3 position, float delay, float pitch)
    {
        var s = Array.Find(sounds, sound => sound.name == clipname);
        if (s == null)
        {
            Debug.LogWarning("Sound:" + clipname + " not found!");
            yield break;
        }
        yield return new WaitForSeconds(delay);
        GameObject tempAudio = new GameObject();
        tempAudio.transform.position = position;
        tempAudio.AddComponent<AudioSource>();
        tempAudio.GetComponent<AudioSource>().outputAudioMixerGroup = s.source.outputAudioMixerGroup;
        tempAudio.GetComponent<AudioSource>().volume = s.source.volume;
        tempAudio.GetComponent<AudioSource>().pitch = pitch;
        tempAudio.GetComponent<AudioSource>().ignoreListenerPause = true;
        tempAudio.GetComponent<AudioSource>().PlayOneShot(s.clip);
        Destroy(tempAudio, s.clip.length / pitch);
        yield return tempAudio;
    }
    public void PlaySoundAlways(string name)
    {
        Sound sound = Array.Find(sounds, s => s.name == name);
        if (sound == null)
        {
            Debug.LogWarning("Sound:" + name + " not found!");
            return;
        }
        // PlayOneShot layers a new play over any play still sounding on the same source.
        sound.source.PlayOneShot(sound.clip);

    }
    /// <summary>
    /// Needs at least three names in ambientLoopTitle. It plays the first track, holds the game
    /// music group at -80 dB for one real second, then fades the group to full over 10 seconds.
    /// </summary>
    public IEnumerator PlayAmbientLoop()
    {
        PlaySound(ambientLoopTitle[0]);
        audioMixer.SetFloat("GameMusicVolume", -80);
        yield return new WaitForSecondsRealtime(1);
        StartCoroutine(StartFade(audioMixer, "GameMusicVolume", 10, 1));
        yield return new WaitForSecondsRealtime(2);
        // Handoffs follow the order of entries in sounds. Each title waits until it is 10 seconds
        // from its end, fades the group out over 5 seconds, then at 5 seconds from its end starts
        // the next title with a 10 second fade in. For a 120 second track, the fade out starts at
        // 110 s and the next track begins at 115 s.
        foreach (var s in sounds)
        {
            if (s.name == ambientLoopTitle[0])
            {
                yield return new WaitUntil(() => s.source.time >= s.clip.length - 10);
                StartCoroutine(StartFade(audioMixer, "GameMusicVolume", 5, 0f));
                yield return new WaitUntil(() => s.source.time >= s.clip.length - 5);
                if (s == null)
                {
                    Debug.LogWarning("Sound:" + name + " not found!");
                    yield return null;
                }
                else
                {
                    PlaySound(ambientLoopTitle[1]);
                    StartCoroutine(StartFade(audioMixer, "GameMusicVolume", 10, 1));
                }
            }
            if (s.name == ambientLoopTitle[1])
            {
                yield return new WaitUntil(() => s.source.time >= s.clip.length - 10);
                StartCoroutine(StartFade(audioMixer, "GameMusicVolume", 5, 0f));
                yield return new WaitUntil(() => s.source.time >= s.clip.length - 5);
                if (s == null)
                {
                    Debug.LogWarning("Sound:" + name + " not found!");
                    yield return null;
                }
                else
                {
                    PlaySound(ambientLoopTitle[2]);
                    StartCoroutine(StartFade(audioMixer, "GameMusicVolume", 10, 1));
                }
            }
            if (s.name == ambientLoopTitle[2])
            {
                yield return new WaitUntil(() => s.source.time >= s.clip.length - 10);
                StartCoroutine(StartFade(audioMixer, "GameMusicVolume", 5, 0f));
                yield return new WaitUntil(() => s.source.time >= s.clip.length - 5);
                // After the third title, a fresh copy of the coroutine starts, so the playlist
                // repeats from the first title.
                ambientLoop = StartCoroutine(PlayAmbientLoop());
                
            }
        }
    }
    public void StopPlayAllSounds()
    {
        // Only the managed sources stop; temporary positional objects keep playing until they are
        // destroyed.
        foreach (var s in sounds)
        {
            s.source.Stop();
        }
    }
    public void StopPlaying(string sound)
    {
        Sound s = Array.Find(sounds, item => item.name == sound);
        if (s == null)
        {
            Debug.LogWarning("Sound: " + name + " not found!");
            return;
        }
        s.source.Stop();
    }
    public void PlayButtonSound()
    {
        Sound s = Array.Find(sounds, item => item.name == "ButtonClick");
        if (s == null)
        {
            Debug.LogWarning("Sound: not found!");
            return;
        }
        s.source.Play();
    }

    /// <summary>
    /// Reads the parameter's decibel value and converts it to linear gain with 10^(dB/20), so -80
    /// dB becomes 0.0001 and 0 dB becomes 1. It interpolates toward the target and writes back
    /// 20·log10. The target is clamped to 0.0001–1 so log10 never sees zero, which makes a fade to
    /// 0 end at -80 dB. It uses scaled time, and a zero duration changes nothing.
    /// </summary>
    public static IEnumerator StartFade(AudioMixer audioMixer, string exposedParam, float duration, float targetVolume)
    {
        float currentTime = 0;
        audioMixer.GetFloat(exposedParam, out float currentVol);
        currentVol = Mathf.Pow(10, currentVol / 20);
        float targetValue = Mathf.Clamp(targetVolume, 0.0001f, 1);

        while (currentTime < duration)
        {
            currentTime += Time.deltaTime;
            float newVal = Mathf.Lerp(currentVol, targetValue, currentTime / duration);
            audioMixer.SetFloat(exposedParam, Mathf.Log10(newVal) * 20f);
            yield return null;
        }
        yield break;
    }
    /// <summary>
    /// Unknown names log a warning and report false, the same as a silent sound.
    /// </summary>
    public bool IsPlaying(string name)
    {
        Sound sound = Array.Find(sounds, item => item.name == name);
        if (sound == null)
        {
            Debug.LogWarning("Sound: not found!");
            return false;
        }
        if (sound.source.isPlaying)
        {
            return true;
        }
        return false;
    }
    void OnApplicationQuit()
    {
        // The current decibel levels are stored so that the next Start can reapply them.
        audioMixer.GetFloat("MusicVolume", out float musicVolume);
        audioMixer.GetFloat("SfxVolume", out float sfxVolume);
        PlayerPrefs.SetFloat("MusicVolume", musicVolume);
        PlayerPrefs.SetFloat("SfxVolume", sfxVolume);
        PlayerPrefs.Save();
    }
}
