/*
 * Turns the base enemy into a gladiator skeleton that walks a fixed four-waypoint loop, chases the
 * player and swings at it, and switches to a shield bash after a delay chosen once at spawn.
 * Update counts down the damage-count timer, stops during the player's jump smash, eases a
 * fill-image health bar toward health/maxHealth, and then runs the range checks, or while stunned
 * starts the stun animation and effect once. FixedUpdate marks waypoints as reached, and
 * WaypointPatrol reads those marks to choose the next target. Starting health grows with the kill
 * counter, and death plays an animation, rewards the player and removes the object after two
 * seconds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.AI;
using UnityEngine;

public class GladiatorSkeletonAI : EnemyAI
{
    private PlayerController playercontroller;

    private Animation gladiatorAnimation;

    [SerializeField]
    private Transform waypoint1;
    [SerializeField]
    private Transform waypoint2;
    [SerializeField]
    private Transform waypoint3;
    [SerializeField]
    private Transform waypoint4;

    /// <summary>
    /// Progress marks along the patrol loop; reaching waypoint4 clears all three so patrol starts
    /// over at waypoint1.
    /// </summary>
    private bool hitWaypoint1 = false;
    private bool hitWaypoint2 = false;
    private bool hitWaypoint3 = false;

    [SerializeField]
    private float reduceSightRangeTimer = 25f;
    private ParticleSystem psElectroGladiator;

    [Header("HealthBar")]
    [SerializeField]
    private Image hpSlider;
    [SerializeField]
    private float hpLerpSpeed = 1f;

    [SerializeField] public int shieldAttack;
    /// <summary>
    /// Set true by ShieldAttackDelayTimer and cleared by each shield bash; while true, an attack in
    /// range becomes a bash instead of a swing.
    /// </summary>
    [SerializeField] private bool shieldAttackReady = false;
    private int delayTimerSeconds;
    [SerializeField] private int startRange;
    /// <summary>
    /// Bounds for the integer Random.Range in Awake, which never returns the upper bound: 3 and 6
    /// give a delay of 3, 4 or 5 seconds.
    /// </summary>
    [SerializeField] private int endRange;

    private GameObject shieldTransform;

    private void Awake()
    {
        // Replaces the inspector value; Update raises it to 18 at low health.
        hpLerpSpeed = 6f;
        playerTransform = GameObject.FindGameObjectWithTag("Player").GetComponent<Transform>();
        playerStats = playerTransform.GetComponent<PlayerStats>();
        playercontroller = playerTransform.GetComponent<PlayerController>();
        gladiatorAnimation = GetComponent<Animation>();
        gladiatorAnimation.Play("idle");
        thisCollider = GetComponent<Collider>();
        thisRigidbody = GetComponent<Rigidbody>();
        // Relies on the prefab's child order: child 2 is the health canvas and child 3 holds the
        // electro particle system.
        HpCanvas = transform.GetChild(2).gameObject;
        // The shield collider is found by its full bone path under the rig, so renaming any bone
        // in that path leaves this lookup with nothing to find.
        shieldTransform = transform.Find("Bip01/Bip01 Pelvis/Bip01 Spine/Chest/Bip01 Neck/Bip01 L Clavicle/L_Shoulder/L_Forearm/L_Hand/bronzeshield/Collider").gameObject;

        delayTimerSeconds = Random.Range(startRange, endRange);

        // Each recorded kill adds 5 health, e.g. 100 base health after 4 kills gives 120, and that
        // value becomes maxHealth so the bar starts full.
        health += GameManager.instance.killTracker * 5;
        maxHealth = health;

        psElectroGladiator = transform.GetChild(3).GetComponent<ParticleSystem>();

        // Waypoints are found by scene object name, replacing any inspector assignment.
        waypoint1 = GameObject.Find("GladiatorWaypoint1").GetComponent<Transform>();
        waypoint2 = GameObject.Find("GladiatorWaypoint2").GetComponent<Transform>();
        waypoint3 = GameObject.Find("GladiatorWaypoint3").GetComponent<Transform>();
        waypoint4 = GameObject.Find("GladiatorWaypoint4").GetComponent<Transform>();

    }

    private void Start()
    {
        // Starts the first countdown to a shield bash; the shield collider stays hidden until a
        // bash turns it on.
        StartCoroutine(ShieldAttackDelayTimer(delayTimerSeconds));
        shieldTransform.SetActive(false);
    }

    private void Update()
    {
        // Once timerOn is set, dmgCount is cleared after resetTimer seconds and the timer is
        // rearmed at 2.
        if (timerOn == true)
        {
            resetTimer -= Time.deltaTime;

            if (resetTimer <= 0)
            {
                dmgCount = 0;
                resetTimer = 2;
                timerOn = false;
            }
        }

        // During the jump smash everything below is skipped, including the health bar update and
        // the death check.
        if (PlayerFreezesTime(agent)) return;

        if (HpCanvas != null)
        {
            // At 20 health or less the bar eases three times faster than the normal speed of 6.
            if (health <= 20)
            {
                hpLerpSpeed = 18f;
            }

            UpdateHealthBar();
        }

        if (GameManager.instance.playerIsDead == false)
        {
            if (isStunned == false)
            {
                // Stops the electro effect left over from the stun once the gladiator is free
                // again.
                if (psElectroGladiator.IsAlive())
                {
                    psElectroGladiator.Stop();
                }

                playerInSightRange = Physics.CheckSphere(transform.position, sightRange, whatIsPlayer);
                playerInAttackRange = Physics.CheckSphere(transform.position, attackRange, whatIsPlayer);

                if (sightRange == 6)
                {
                    reduceSightRangeTimer -= Time.deltaTime;
                }

                if (reduceSightRangeTimer <= 0)
                {
                    sightRange = 25;
                    reduceSightRangeTimer = 25f;
                }

                //Check for sight and attack range
                if (health <= 0) health = 0;

                // Death is checked only on this branch, so it waits until the gladiator is not
                // stunned and the player is alive.
                if (health == 0 && !isDying)
                {
                    DestroyEnemy();
                }

                // The die animation blocks every action. Invisibility stops chasing and attacking
                // but not patrolling, so an invisible player in sight triggers nothing and the
                // agent keeps its last destination.
                if (!playerInSightRange && !playerInAttackRange && !gladiatorAnimation.IsPlaying("die")) WaypointPatrol();
                if (!playercontroller.isInvisible && playerInSightRange && !playerInAttackRange && !gladiatorAnimation.IsPlaying("die") && !gladiatorAnimation.IsPlaying("attack"))
                {
                    ChasePlayer();
                }
                if (!playercontroller.isInvisible && playerInAttackRange && playerInSightRange && !gladiatorAnimation.IsPlaying("die") && shieldAttackReady == false) AttackPlayer();
                else if (!playercontroller.isInvisible && playerInAttackRange && playerInSightRange && !gladiatorAnimation.IsPlaying("die") && shieldAttackReady == true)
                {
                    // The shield collider turns on as soon as a bash is due, even if
                    // alreadyAttacked still delays the bash itself.
                    shieldTransform.SetActive(true);
                    ShieldAttackPlayer();
                }
            }
            else
            {
                // The effect is not yet playing only on the first stunned frame, or after it ends,
                // so the animation, effect and sound start once per stun instead of every frame.
                if (psElectroGladiator.isPlaying == false)
                {
                    gladiatorAnimation.PlayQueued("gotstunned");
                    psElectroGladiator.Play();
                    SoundManager.instance.PlayClipAtPosition("Electrocuted", transform.position);
                }
            }
        }
        else
        {
            // After the player dies, the gladiator only plays its dance animation.
            gladiatorAnimation.Play("dance");
        }
    }

    /// <summary>
    /// A melee version of the base attack: it plays the attack animation and a swing sound instead
    /// of launching a projectile.
    /// </summary>
    public override void AttackPlayer()
    {
        //Make sure enemy doesn't move
        agent.SetDestination(transform.position);
        transform.LookAt(new Vector3(playerTransform.position.x, transform.position.y, playerTransform.position.z));

        if (!alreadyAttacked)
        {
            gladiatorAnimation.Play("attack");
            SoundManager.instance.PlaySoundAlways("SkeletonSwing");
            alreadyAttacked = true;
            Invoke("ResetAttack", timeBetweenAttacks);
        }
    }


    /// <summary>
    /// Uses up shieldAttackReady, restarts the shield countdown with the same delay chosen at
    /// spawn, and hides the shield collider attackSpeed seconds later.
    /// </summary>
    public void ShieldAttackPlayer()
    {
        shieldTransform.SetActive(true);

        //Make sure enemy doesn't move
        agent.SetDestination(transform.position);
        transform.LookAt(new Vector3(playerTransform.position.x, transform.position.y, playerTransform.position.z));

        if (!alreadyAttacked)
        {
            //BashAttack code here
            gladiatorAnimation.Play("gethit");
            SoundManager.instance.PlaySoundAlways("SkeletonSwing");
            shieldAttackReady = false;
            //End of BashAttack code

            alreadyAttacked = true;
            Invoke("ResetAttack", timeBetweenAttacks);

            StartCoroutine(ShieldAttackDelayTimer(delayTimerSeconds));
            StartCoroutine(ShieldColliderDelayTimer(attackSpeed));
        }
    }

    private IEnumerator ShieldAttackDelayTimer(float sec)
    {
        yield return new WaitForSeconds(sec);
        shieldAttackReady = true;
    }

    private IEnumerator ShieldColliderDelayTimer(float sec)
    {
        yield return new WaitForSeconds(sec);

        shieldTransform.SetActive(false); 
    }

    public override void ChasePlayer()
    {
        agent.SetDestination(playerTransform.position);
        gladiatorAnimation.Play("run");
    }


    /// <summary>
    /// Unlike the base version, nothing is clamped, and every accepted hit sets sightRange to 25,
    /// so a hurt gladiator notices the player from farther away.
    /// </summary>
    public override void TakeDamage(int dmg)
    {
        if (isDying == true) return;

        if (health != 0)
        {
            sightRange = 25;
            health -= dmg;
        }
    }

    /// <summary>
    /// Only explosion triggers are passed to the base handler, which applies the damage, and then
    /// the hit animation plays.
    /// </summary>
    public override void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("ExplosionRange"))
        {
            base.OnTriggerEnter(other);
            gladiatorAnimation.Play("gethit");
        }
    }

    /// <summary>
    /// Distances are measured in full 3D against a 1-unit radius; marks are only ever set here,
    /// except at waypoint4, which clears them all.
    /// </summary>
    private void FixedUpdate()
    {
        if (Vector3.Distance(waypoint1.position, transform.position) < 1)
        {
            hitWaypoint1 = true;
        }

        if (Vector3.Distance(waypoint2.position, transform.position) < 1)
        {
            hitWaypoint2 = true;
        }

        if (Vector3.Distance(waypoint3.position, transform.position) < 1)
        {
            hitWaypoint3 = true;
        }

        if (Vector3.Distance(waypoint4.position, transform.position) < 1)
        {
            hitWaypoint1 = false;
            hitWaypoint2 = false;
            hitWaypoint3 = false;
        }
    }

    /// <summary>
    /// Example: with waypoints 1 and 2 marked, the agent heads for 3; once 3 is marked it heads for
    /// 4, where FixedUpdate clears the marks and the loop restarts.
    /// </summary>
    private void WaypointPatrol()
    {
        if (hitWaypoint1 == false)
        {
            agent.SetDestination(waypoint1.position);
            gladiatorAnimation.Play("run");
        }

        else if (hitWaypoint2 == false && hitWaypoint1 == true)
        {
            agent.SetDestination(waypoint2.position);
            gladiatorAnimation.Play("run");
        }

        else if (hitWaypoint3 == false && hitWaypoint2 == true)
        {
            agent.SetDestination(waypoint3.position);
            gladiatorAnimation.Play("run");
        }

        else if (hitWaypoint3 == true)
        {
            agent.SetDestination(waypoint4.position);
            gladiatorAnimation.Play("run");
        }
    }

    public override void DestroyEnemy()
    {
        // The collider, rigidbody and health canvas are removed within half a second while the die
        // animation plays, and the object itself goes after 2 seconds.
        agent.speed = 0;
        Destroy(thisCollider, .3f);
        Destroy(thisRigidbody, .5f);
        Destroy(HpCanvas, .3f);

        isDying = true;

        gladiatorAnimation.PlayQueued("die", QueueMode.PlayNow);
        // Raising the kill counter gives every later gladiator 5 more starting health.
        GameManager.instance.killTracker++;

        //Player gets EXP and GOLD
        GivePlayerEXPAndGold(expAmount, goldAmount);

        Destroy(gameObject, 2);
    }

    /// <summary>
    /// Each frame moves the fill part of the remaining gap; at lerp speed 6 and 60 frames per
    /// second that is about 10% per frame, so it approaches the target smoothly.
    /// </summary>
    private void UpdateHealthBar()
    {
        if (CurrentHPValue() != hpSlider.fillAmount)
        {
            hpSlider.fillAmount = Mathf.Lerp(hpSlider.fillAmount, CurrentHPValue(), Time.deltaTime * hpLerpSpeed);
        }
    }

    private float CurrentHPValue()
    {
        // Fill fraction in the 0 to 1 range while health stays between zero and maxHealth;
        // maxHealth must not be zero.
        return health / maxHealth;
    }

}
