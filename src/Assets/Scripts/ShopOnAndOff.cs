/*
 * Controls a shop zone. A trigger collider tracks whether the player is inside and shows a prompt
 * canvas. While inside, F opens the shop background, sets skillSelected, plays the ambient clip
 * and pauses the AudioListener. Escape or the close button reverses those steps. Entry and exit
 * clips share a two-second cooldown.
 */
using UnityEngine.UI;
using UnityEngine;

public class ShopOnAndOff : MonoBehaviour
{
    [SerializeField]
    GameObject ShopBackground;
    [SerializeField]
    GameObject OpenCanvas;

    [SerializeField]
    Button _btn;

    int nextChoice;

    bool isInShop;

    /// <summary>
    /// soundPlayable goes false after an entry or exit clip, and Update sets it back after
    /// resetTimer's 2 seconds. Stepping in and out quickly therefore plays at most one of these
    /// clips per window.
    /// </summary>
    bool soundPlayable;
    float resetTimer;

    void Start()
    {
        soundPlayable = true;
        resetTimer = 2;
        _btn.onClick.AddListener(TaskOnClick);
    }

    /// <summary>
    /// Close button: undoes what F does, in the same order Escape uses.
    /// </summary>
    void TaskOnClick()
    {
        ShopBackground.SetActive(false);
        GameManager.instance.playerController.skillSelected = false;
        SoundManager.instance.StopPlaying("ShopAmbient");
        AudioListener.pause = false;
    }

    void Update()
    {
        // Escape closes the shop only while the player is inside the zone; the close button works
        // regardless.
        if (Input.GetKeyDown(KeyCode.Escape) && isInShop == true)
        {
            ShopBackground.SetActive(false);
            GameManager.instance.playerController.skillSelected = false;
            SoundManager.instance.StopPlaying("ShopAmbient");
            AudioListener.pause = false;
        }

        if (Input.GetKeyDown(KeyCode.F) && isInShop == true)
        {
            ShopBackground.SetActive(true);
            GameManager.instance.playerController.skillSelected = true;
            SoundManager.instance.PlaySound("ShopAmbient");
            AudioListener.pause = true;
        }

        // The cooldown ticks only while it is active and refills to 2 seconds when it ends.
        if (soundPlayable == false)
        {
            resetTimer -= Time.deltaTime;
            if (resetTimer <= 0)
            {
                soundPlayable = true;
                resetTimer = 2;
            }
        }
    }

    void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.tag == "Player")
        {
            isInShop = true;
            // The roll is 0, 1 or 2: 0 plays Customer (one chance in three), and the others play
            // ShopEntry. It is rolled even when the cooldown blocks the clip.
            nextChoice = Random.Range(0, 3);
            if (soundPlayable == true)
            {
                if (nextChoice == 0)
                {
                    SoundManager.instance.PlaySound("Customer");
                    soundPlayable = false;
                }
                else
                {
                    SoundManager.instance.PlaySound("ShopEntry");
                    soundPlayable = false;
                }
            }
            OpenCanvas.SetActive(true);
            GameManager.instance.playerStats.HP = GameManager.instance.playerStats.MaxHP - GameManager.instance.playerStats.HP;
        }
    }

    void OnTriggerExit(Collider other)
    {
        if (other.gameObject.tag == "Player")
        {
            isInShop = false;
            OpenCanvas.SetActive(false);
            // Leaving hides the shop background as well as the prompt, so the shop cannot stay
            // open outside the zone.
            ShopBackground.SetActive(false);
            if (soundPlayable == true)
            {
                SoundManager.instance.PlaySoundAlways("ShopExit");
                soundPlayable = false;
            }
        }
    }
}
