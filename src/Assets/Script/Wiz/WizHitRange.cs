/*
 * Trigger collider that sets the InfernalisBoss object's playerInRange flag when a Player-tagged
 * collider enters, and clears it when that collider exits.
 */
using UnityEngine;

public class WizHitRange : MonoBehaviour
{
    private WizardBossAi wizardBossAi;

    private void Awake()
    {
     // The boss is found by its scene object name.
     wizardBossAi = GameObject.Find("InfernalisBoss").GetComponent<WizardBossAi>();
    }
    private void OnTriggerEnter(Collider other)
    {
        if(other.gameObject.tag == "Player")
        {
            wizardBossAi.playerInRange = true; 
        }
    }
    private void OnTriggerExit(Collider other)
    {
        if (other.gameObject.tag == "Player")
        {
            wizardBossAi.playerInRange = false;
        }
    }
}
