/*
 * Handles end-screen buttons: retrying the current scene through the fader, returning to the menu,
 * or quitting. Each one plays a click sound.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Audio;
public class GameOverOrWon : MonoBehaviour {
    private string menu = "MenuScene";
    private SceneFader sceneFader;

    [SerializeField]
    private AudioMixer audioMixer;
    private void Awake () {
        sceneFader = GameObject.FindGameObjectWithTag ("SceneFader").GetComponent<SceneFader> ();
    }

    public void Retry () {

        sceneFader.FadeTo (SceneManager.GetActiveScene ().name);
        SoundManager.instance.StopPlayAllSounds ();
        SoundManager.instance.PlaySound ("ButtonClick");
        // The coroutine is started on SoundManager rather than on this object, and its handle is
        // kept in ambientLoop.
        SoundManager.instance.ambientLoop = SoundManager.instance.StartCoroutine (SoundManager.instance.PlayAmbientLoop ());

    }

    public void Menu () {
        SceneManager.LoadScene (menu);

        SoundManager.instance.StopPlayAllSounds ();

        // Menu music is set to -80 before the fade coroutine starts, so the fade begins from
        // silence.
        audioMixer.SetFloat("MenuMusic", -80f);

        SoundManager.instance.PlaySound ("ButtonClick");
        SoundManager.instance.StartCoroutine(SoundManager.StartFade (audioMixer, "MenuMusic", 10f, 1f));

        SoundManager.instance.PlaySound ("MenuTheme");
    }

    public void Exit () {
        SoundManager.instance.PlaySound ("ButtonClick");
        Application.Quit ();
    }
}
