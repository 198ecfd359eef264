/*
 * Menu buttons: Play fades to the configured scene, stops the menu theme and starts the ambient
 * loop on SoundManager, and Exit quits the application.
 */
using UnityEngine;

public class MainMenu : MonoBehaviour {

    [SerializeField]
    private string sceneToLoad = "GameScene";

    [SerializeField]
    private SceneFader sceneFader;

    public void Play () {
        sceneFader.FadeTo (sceneToLoad);
        SoundManager.instance.StopPlaying ("MenuTheme");
        SoundManager.instance.ambientLoop = SoundManager.instance.StartCoroutine (SoundManager.instance.PlayAmbientLoop ());
    }

    public void Exit () {
        Debug.Log ("Closing Game");
        Application.Quit ();
    }

}
