/*
 * Places the boss's dark explosion at a random spot whenever wBA.darkExplosionOn is set: a marker
 * and sound first, the explosion eplosionLocationEffectSec later, and the flag re-armed after the
 * attack delay plus one second unless the boss is dying.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class WizDarkExplosionAttack : WizStateAi
{
    [SerializeField] private Vector3 darkExplosionLocation;
    [SerializeField] private GameObject explosionLocationEffect;
    [SerializeField] private GameObject explosionEffect;
    private float explosionPosY = 3.3f;
    [SerializeField] private float eplosionLocationEffectSec;
    private float explosionPosX;
    private float explosionPosZ;

    private void Update()
    {
        if (wBA.darkExplosionOn)
        {

            wBA.RerollExplosionTimer();
             // A random point between the fixed X and Z bounds, at height 3.3.
             explosionPosX = Random.Range(-276.64f, -295.97f);
             explosionPosZ = Random.Range(177.86f, 216.96f);
            darkExplosionLocation = new Vector3(explosionPosX, explosionPosY, explosionPosZ);
            Instantiate(explosionLocationEffect, darkExplosionLocation, Quaternion.identity);
            SoundManager.instance.PlayClipAtPosition("DarkExplosionLocation", darkExplosionLocation);
            StartCoroutine(ExplosionDelayTimer(eplosionLocationEffectSec));
            StartCoroutine(ExplosionAttackDelayTimer(wBA.darkExplosionAttackDelaySec));
            wBA.darkExplosionOn = false;
        }
    }

    private IEnumerator ExplosionDelayTimer(float sec)
    {

        yield return new WaitForSeconds(sec);
        // Reads darkExplosionLocation when the wait ends, not when the coroutine was started.
        Instantiate(explosionEffect, darkExplosionLocation, Quaternion.identity);
    }
    private IEnumerator ExplosionAttackDelayTimer(float sec)
    {

        // With a 5 s attack delay the next explosion is armed 6 s later.
        yield return new WaitForSeconds(sec+1);
        if (!wBA.isDyingDead)
        {
            wBA.darkExplosionOn = true;
        }
    }

}
