/*
 * Damages the skeleton linked in sAI by crystallRainDamage while a Crystall Rain-tagged trigger
 * stays on it. The damage is limited to once for each time Update sets one24thSecPassed, roughly
 * every 1/24 s. OnTriggerStay clears the flag on every call, hit or not, and the countdown wraps
 * back to 60 s.
 */
using UnityEngine;

public class DamageEnemyJHEditon : MonoBehaviour
{
    
    public SkeletonAI sAI;

    float crystallRainDamage = 2f;
    bool one24thSecPassed;

    float timer = 60;

    // Damit das hier geht, braucht der Collider auf dem Feet des Skeletons die Physik-Einstellung
    // "Is Trigger"
    private void OnTriggerStay(Collider other)
    {
        // Yippie, eine Kollision
        if(other.gameObject.tag == "Crystall Rain")
        {
            if (one24thSecPassed)
            {
                sAI.health -= crystallRainDamage;
            }
        }

        one24thSecPassed = false;
    }

    private float next24thSec = 60;

    private void Update()
    {
        timer -= Time.deltaTime;
        
        if(timer <= next24thSec)
        {
            one24thSecPassed = true;
            next24thSec -= 0.04166f;

            if(timer <= 0)
            {
                timer = 60;
                next24thSec = 60;
                Debug.Log(next24thSec.ToString() + " Sekunden sind vergangen.");
            }
        }
    }
}
