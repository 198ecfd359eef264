/*
 * Holds the scene-wide singleton with player references and game-state flags. Each frame it turns
 * playerIsDead or bossIsDead into a single game-over or game-won sequence. gameIsOver guards both
 * branches, so once either sequence has run, neither runs again. The win path also waits for its
 * sound to finish before showing the credits.
 */
using UnityEngine;

public class GameManager : MonoBehaviour {

    [Header ("GameStates")]
    public static bool gameIsOver;
    public static bool gameIsWon;
    public bool playerIsDead;
    public bool bossIsDead;

    [Header ("UI's")]
    private GameObject gameOverUi;
    private GameObject gameWonUi;


    [SerializeField]
    private GameObject creditsCanvas;

    public static GameManager instance;

    [Header ("PlayerReference")]
    public GameObject playerGo;
    public PlayerController playerController;
    public PlayerStats playerStats;

    [Header ("Statistics")]
    public int killTracker;

    [Header ("IgnoreRaycastLayer")]
    public LayerMask moveableLayers;

    private void Awake () {
        // A second GameManager destroys its own GameObject and keeps the first as instance.
        if (instance == null) {
            instance = this;
        } else {
            Destroy (gameObject);
        }
    }

    private void Start () {
        // The end screens are the fifth and sixth children of the object tagged PlayerHud, so
        // reordering that hierarchy changes which panels appear.
        gameOverUi = GameObject.FindGameObjectWithTag ("PlayerHud").transform.GetChild (4).gameObject;
        gameWonUi = GameObject.FindGameObjectWithTag ("PlayerHud").transform.GetChild (5).gameObject;

        killTracker = 0;
        // Static flags outlive scene loads, so they are cleared on each Start.
        gameIsOver = false;
        gameIsWon = false;
        playerIsDead = false;

    }

    private void Update () {
        if (playerIsDead && !gameIsOver) {
            GameOver ();
        }

        // Runs after the death check. If both happen in one frame, GameOver has already set
        // gameIsOver, so the loss takes precedence.
        if (!gameIsOver && bossIsDead) {
            GameWon ();
        }

    }
    public void GameWon () {
        gameIsOver = true;
        gameIsWon = true;

        SoundManager.instance.StopPlayAllSounds ();
        playerController.WinAnimation ();

        SoundManager.instance.PlaySoundAlways ("GameWon");

        StartCoroutine (PlayCredits ());

        gameWonUi.SetActive (true);
    }

    public void GameOver () {
        gameIsOver = true;

        SoundManager.instance.StopPlayAllSounds ();

        SoundManager.instance.PlaySoundAlways("PlayerDeath");
        SoundManager.instance.PlaySoundAlways ("GameLost");

        gameOverUi.SetActive (true);

    }

    private System.Collections.IEnumerator PlayCredits () {

        // Polls each frame until the GameWon sound is no longer playing.
        yield return new WaitUntil (() => !SoundManager.instance.IsPlaying ("GameWon"));

        creditsCanvas.gameObject.SetActive (true);

        yield return null;

    }

}
