/*
 * Heal state of the boss. When WizardBossAi sets canHeal, the agent walks to the heal location and
 * shows the heal effect on arrival. Five seconds later it heals the boss and starts phase 2,
 * unless the boss died in the meantime.
 */
using System.Collections;
using UnityEngine;

public class WizHeal : WizStateAi
{
    private bool inHealLoacation;
    private bool playedHealAnimation;

    [SerializeField]
    private GameObject healCompleteEffect;

    private void Update()
    {
        if (wBA.canHeal && !inHealLoacation)
        {
            // A tight stopping distance means arrival is counted only on the spot itself; the
            // coroutine later restores normalStoppingDistance.
            agent.stoppingDistance = 0.1f;

            agent.SetDestination(healLocation.transform.position);

            if (agent.remainingDistance < agent.stoppingDistance)
            {
                if (!playedHealAnimation)
                {
                    animator.Play("idle_combat");
                    SoundManager.instance.PlaySoundAlways("HealingEffect");
                    playedHealAnimation = true;
                }
                // Set on arrival so that this block does not run again and the coroutine starts
                // only once; alreadyHealed ends the damage-cap branch in WizardBossAi.
                inHealLoacation = true;
                healEffect.transform.gameObject.SetActive(true);

                StartCoroutine(DeactivateHealEffectTimer(5f));
                wBA.alreadyHealed = true;
            }
        }
    }

    private IEnumerator DeactivateHealEffectTimer(float sec)
    {
        yield return new WaitForSeconds(sec);

        if (!wBA.isDyingDead)
        {
            SoundManager.instance.PlaySoundAlways("BossHealComplete");
            Instantiate(healCompleteEffect, healLocation.transform.position, Quaternion.identity);
            healEffect.transform.gameObject.SetActive(false);

            wBA.health += wBA.HealAmount;
            wBA.darkExplosionOn = true;
            wBA.canHeal = false;
            agent.stoppingDistance = normalStoppingDistance;
            // Clearing canHeal lets WizardBossAi resume combat.
            wBA.phase2Active = true;
        }
        else
        {
            healEffect.transform.gameObject.SetActive(false);
        }
    }
}
