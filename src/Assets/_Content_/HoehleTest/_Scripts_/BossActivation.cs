/*
 * One-shot trigger that starts the boss encounter when the Player-tagged object enters. It shows
 * the boss hidden in Awake, swaps the ambient sound for the boss theme, shows the boss health bar
 * and flags the boss cinematic.
 */
using UnityEngine;

public class BossActivation : MonoBehaviour
{
    private Transform Boss;
    GameObject bossHealthBarCanvas;
    

    void Awake()
    {
        // GameObject.Find only finds active objects, so the boss must be active at load; it is
        // hidden right after.
        Boss = GameObject.Find("InfernalisBoss").GetComponent<Transform>();
        Boss.transform.gameObject.SetActive(false);

        bossHealthBarCanvas = GameObject.FindGameObjectWithTag("BossCanvas");
    }

    private void OnTriggerEnter(Collider other)
    {
        if(other.gameObject.tag == "Player")
        {
            Boss.transform.gameObject.SetActive(true);

            SoundManager.instance.StopPlayAllSounds();
            if (SoundManager.instance.ambientLoop != null)
            {
                SoundManager.instance.StopCoroutine(SoundManager.instance.ambientLoop);
            }
            SoundManager.instance.PlaySound("BossTheme");


            bossHealthBarCanvas.transform.GetChild(0).gameObject.SetActive(true);

            CameraController.bossCinematicSceneEnabled = true;

            Destroy(gameObject); //Einmal Trigger, dass wars.
        }
    }
}
