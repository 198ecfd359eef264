/*
 * Poison shot state. When WizardBossAi sets poisonShotOn, the boss halts, plays the attack and
 * starts three timers. They spawn the projectile at 0.67 s, clear the animation lock at 1.467 s,
 * and make poisonShotActive true again after the configured cooldown.
 */
using System.Collections;
using UnityEngine;

public class WizPoisonShot : WizStateAi
{
    private void Update()
    {
        if (wBA.poisonShotOn)
        {
            agent.SetDestination(transform.position);
            wBA.animationIsActive = true;
            animator.Play("poison_shoot_attack");
            StartCoroutine(PoisonShootDelayTimer(0.67f));
            StartCoroutine(PoisonShootAnimationDelayTimer(1.467f));
            StartCoroutine(PoisonShotAttackDelayTimer(wBA.poisonShotAttackDelaySec));
            // Both flags clear in the same frame, so this block runs once per request, and no new
            // shot can be requested until the cooldown timer ends.
            wBA.poisonShotActive = false;
            wBA.poisonShotOn = false;
        }
    }
    private IEnumerator PoisonShootDelayTimer(float sec)
    {
        yield return new WaitForSeconds(sec);
        Instantiate(poisonShotAttack, attackShotLocation.transform.position, attackShotLocation.rotation);
        SoundManager.instance.PlaySoundAlways("BossSwing2");
    }
    private IEnumerator PoisonShootAnimationDelayTimer(float sec)
    {
        yield return new WaitForSeconds(sec);
        wBA.animationIsActive = false;
    }
    private IEnumerator PoisonShotAttackDelayTimer(float sec)
    {
        yield return new WaitForSeconds(sec);
        wBA.poisonShotActive = true;
    }
}
