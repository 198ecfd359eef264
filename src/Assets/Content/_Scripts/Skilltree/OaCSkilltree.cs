/*
 * Toggles the skill tree panel with Tab. While the panel is open, the game is paused by setting
 * timeScale to 0 and pausing audio, and both are restored when it closes. Tab is ignored while the
 * pause canvas (the first child of the OptionsUI-tagged object) is active. SkillActivation reads
 * IsOpen to decide whether number keys equip skills or fire them.
 */
using UnityEngine;

public class OaCSkilltree : MonoBehaviour
{
    public GameObject skillTree;
    public bool IsOpen = true;

    GameObject pauseCanvas;

    private void Awake()
    {
        pauseCanvas = GameObject.FindGameObjectWithTag("OptionsUI").transform.GetChild(0).gameObject;
    }

    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.Tab))
        {
            //überprüfen ob skilltree offen ist und das escape menü geschlossen ist
            if(IsOpen && !pauseCanvas.activeSelf)
            {
                SoundManager.instance.PlaySoundAlways("SkilltreeClose");

                IsOpen = false;
                skillTree.SetActive(false);
                Time.timeScale = 1f;
                AudioListener.pause = false;
            }
            else if (!pauseCanvas.activeSelf)
            {
                SoundManager.instance.PlaySoundAlways("SkilltreeOpen");

                IsOpen = true;
                skillTree.SetActive(true);
                
                Time.timeScale = 0f;
                AudioListener.pause = true;
            }
        }
    }
}
