/*
 * Casts the boss fireball when wBA.fireBallOn is set: the boss halts, plays the cast and spawns
 * the projectile at attackShotLocation 0.67 s in. It clears animationIsActive at 1.467 s and keeps
 * wBA.fireBallActive false until fireBallAttackDelaySec passes.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class WizFireBall : WizStateAi
{
    [SerializeField] private GameObject fireBallAttack;
    
    private void Update()
    {
        if (wBA.fireBallOn)
       { 
            agent.SetDestination(transform.position);
            wBA.animationIsActive = true;
            animator.Play("poison_shoot_attack");
            StartCoroutine(fireBallDelayTimer(0.67f));
            StartCoroutine(fireBallAnimationDelayTimer(1.467f));
            StartCoroutine(fireBallAttackDelayTimer(wBA.fireBallAttackDelaySec));
            // Clearing fireBallOn makes this Update fire once per trigger; fireBallActive is
            // restored by fireBallAttackDelayTimer.
            wBA.fireBallActive = false;
            wBA.fireBallOn = false;
        }
    }

    private IEnumerator fireBallDelayTimer(float sec)
    {

        yield return new WaitForSeconds(sec);
        Instantiate(fireBallAttack, attackShotLocation.transform.position, attackShotLocation.rotation);
        SoundManager.instance.PlaySoundAlways("BossSwing3");

    }

    private IEnumerator fireBallAnimationDelayTimer(float sec)
    {

        yield return new WaitForSeconds(sec);
        wBA.animationIsActive = false;

    }

    private IEnumerator fireBallAttackDelayTimer(float sec)
    {

        yield return new WaitForSeconds(sec);
        wBA.fireBallActive = true;
        

    }
}
