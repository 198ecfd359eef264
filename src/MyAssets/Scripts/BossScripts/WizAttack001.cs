/*
 * Runs the boss's short melee attack whenever wBA.attack001 is set: it consumes the flag, heads
 * for the player, plays the animation and schedules sound, hitbox and end-of-animation coroutines.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class WizAttack001 : WizStateAi
{
    /// <summary>
    /// True while the damage sphere is off; blocks a new on/off pair while one is active.
    /// </summary>
    private bool damageSphereDelay = true;
    private void Update()
    {
        if (wBA.attack001)
        {
            agent.SetDestination(playerTransform.position);
            wBA.animationIsActive = true;
            animator.Play("attack_short_001");
            StartCoroutine(SoundDelayTimer(0.3f));
            StartCoroutine(Attack001AnimationDelayTimer(1.467f));
            if (damageSphereDelay)
            {
                // The first toggle turns damageShere on at 0.67 s, the second turns it off at 0.87
                // s, a 0.2 s hitbox.
                StartCoroutine(HitboxActivationTimer(0.67f));
                StartCoroutine(HitboxActivationTimer(0.87f));
            }
            wBA.attack001 = false;
        }
    }

    private IEnumerator SoundDelayTimer(float sec)
    {
        
        yield return new WaitForSeconds(sec);
        SoundManager.instance.PlaySoundAlways("BossSwing1");
        
    }
    private IEnumerator HitboxActivationTimer(float sec)
    {

        yield return new WaitForSeconds(sec);
        if (!damageShere.activeSelf)
        {
            damageShere.SetActive(true);
            damageSphereDelay = false;
        }
        else
        {
            damageShere.SetActive(false);
            damageSphereDelay = true;
        }

    }
    private IEnumerator Attack001AnimationDelayTimer(float sec)
    {

        yield return new WaitForSeconds(sec);
        wBA.animationIsActive = false;

    }

}
