/*
 * Connects two UI sliders to exposed AudioMixer parameters. Their starting values come from
 * PlayerPrefs, with 0 used when nothing was stored.
 */
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.UI;

public class MixerController : MonoBehaviour {

  [SerializeField]
  private AudioMixer audioMixer;

  [SerializeField]
  private Slider musicSlider, sfxSlider;

  private void Start() {

    musicSlider.value = PlayerPrefs.GetFloat("MusicVolume", 0);
    sfxSlider.value = PlayerPrefs.GetFloat("SfxVolume", 0);

  }

  /// <summary>
  /// The slider value is passed to the mixer unchanged.
  /// </summary>
  public void SetMusicVolume (float volume) {
    audioMixer.SetFloat ("MusicVolume", volume);
  }

  public void SetSfxVolume (float volume) {
    audioMixer.SetFloat ("SfxVolume", volume);
  }
}
