/*
 * Drives a skeleton mage enemy that patrols four named scene waypoints and chases the player
 * inside sightRange. Inside attackRange it plays a cast animation and spawns a projectile prefab
 * after a short delay. Update makes the per-frame choices from the shared EnemyAI state (health,
 * stun, range flags, attack gate). FixedUpdate eases the health bar and records which waypoints
 * were reached, for WaypointPatrol to read. Awake must run first because it resolves the player,
 * child transforms and waypoints by index and by name.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;

public class MageSkeletonAI : EnemyAI
{
    private PlayerController playercontroller;
    private Animation MageAnimation;
    [SerializeField] private Transform waypoint1;
    [SerializeField] private Transform waypoint2;
    [SerializeField] private Transform waypoint3;
    [SerializeField] private Transform waypoint4;
    /// <summary>
    /// Set by FixedUpdate within 1 unit of the matching waypoint and read by WaypointPatrol; all
    /// three are cleared together at waypoint4, so the loop restarts at waypoint1.
    /// </summary>
    private bool hitWaypoint1 = false;
    private bool hitWaypoint2 = false;
    private bool hitWaypoint3 = false;
    private ParticleSystem psElectroMage;

    [Header("HealthBar")]
    [SerializeField] private Image hpSlider;
    /// <summary>
    /// Seconds sightRange may stay at exactly 6 before Update restores it to 25 and refills this
    /// timer to 25.
    /// </summary>
    [SerializeField] private float reduceSightRangeTimer = 25;
    [SerializeField] private float updtateLerpSpeed = 1;
    [SerializeField] private float shootTimer = 0.4f;
    private Transform shootLocation;
    [SerializeField] public bool canShoot = false;
    [SerializeField] private GameObject shootEffect;

    

    private void Awake()
    {
        playerTransform = GameObject.FindGameObjectWithTag("Player").GetComponent<Transform>();
        playercontroller = playerTransform.GetComponent<PlayerController>();
        playerStats = playerTransform.GetComponent<PlayerStats>();
        // Child indices 4 and 3 depend on the prefab's child order; reordering children breaks the
        // shoot point and the stun particles.
        shootLocation = transform.GetChild(4).GetComponent<Transform>();
        MageAnimation = this.GetComponent<Animation>();
        MageAnimation.Play("idle");
        psElectroMage = transform.GetChild(3).GetComponent<ParticleSystem>();
        // Overwrites any inspector-assigned waypoints; if GameObject.Find finds no active object
        // with that exact name it returns null and GetComponent throws.
        waypoint1 = GameObject.Find("MageWaypoint1").GetComponent<Transform>();
        waypoint2 = GameObject.Find("MageWaypoint2").GetComponent<Transform>();
        waypoint3 = GameObject.Find("MageWaypoint3").GetComponent<Transform>();
        waypoint4 = GameObject.Find("MageWaypoint4").GetComponent<Transform>();
    }

    private void Start()
    {

    }

    void Update()
    {
        
        // Once timerOn, resetTimer drains and dmgCount is zeroed when it expires; the timer is
        // refilled to 2 seconds for the next window.
        if (timerOn)
        {
            resetTimer -= Time.deltaTime;

            if (resetTimer <= 0)
            {
                dmgCount = 0;
                resetTimer = 2f;
                timerOn = false;
            }
        }

        if (!GameManager.instance.playerIsDead)
        {

            //bool checks for enemy states, cast a sphere around enemy to check if player enters the sight and or attackrange
            if (!isStunned)
            {
                // Leaving the stun state stops the electric particles, which also re-arms the
                // isPlaying check in the stunned branch below.
                if (psElectroMage.IsAlive())
                {
                    psElectroMage.Stop();
                }
                playerInSightRange = Physics.CheckSphere(transform.position, sightRange, whatIsPlayer);
                playerInAttackRange = Physics.CheckSphere(transform.position, attackRange, whatIsPlayer);

                // Exact float comparison: the countdown runs only while sightRange is exactly 6;
                // TakeDamage sets it to 25, which pauses the countdown without refilling it.
                if (sightRange == 6)
                {
                    reduceSightRangeTimer -= Time.deltaTime;
                }
                //if timer is zero, then reset sight range
                if (reduceSightRangeTimer <= 0)
                {
                    sightRange = 25;
                    reduceSightRangeTimer = 25;
                }
                // Clamping first lets health == 0 catch overkill, e.g. 10 health hit for 15
                // becomes -5, is clamped to 0 and DestroyEnemy runs this frame; isDying keeps it
                // from running again.
                if (health <= 0)
                {
                    health = 0;
                }
                if (health == 0 && !isDying)
                {
                    DestroyEnemy();
                }
                //if player is not within sight and attack range - enemy will patrol around
                if (!playerInSightRange && !playerInAttackRange && !MageAnimation.IsPlaying("die"))
                {
                    WaypointPatrol();
                }
                //if player is within range, chase player
                if (!playercontroller.isInvisible && playerInSightRange && !playerInAttackRange && !MageAnimation.IsPlaying("die") && !MageAnimation.IsPlaying("attack"))
                {
                    ChasePlayer();
                }
                // The branches split on the range flags: neither in range patrols, sight only
                // chases, both attacks; while the player is invisible and in sight, no branch runs
                // and the agent keeps its last destination.
                if (!playercontroller.isInvisible && playerInAttackRange && playerInSightRange && !MageAnimation.IsPlaying("die"))
                {
                    AttackPlayer();
                }
            }
            //if stunned, cannot attack or walk pause animations and play get stunned animation once
            else
            {
                // The particle system's isPlaying acts as the once-per-stun guard, so animation,
                // particles and sound start only on the first stunned frame.
                if (!psElectroMage.isPlaying)
                {
                    MageAnimation.PlayQueued("gotstunned");
                    psElectroMage.Play();
                    SoundManager.instance.PlayClipAtPosition("Electrocuted", transform.position);
                }
            }
        }
        else
        {
            MageAnimation.Play("dance");
        }
    }
    /// <summary>
    /// Setting the destination to its own position halts the agent, and facing the player at its
    /// own height keeps the model upright.
    /// </summary>
    override public void AttackPlayer()
    {
        //make sure enemy does not move when attacking
        agent.SetDestination(transform.position);

        transform.LookAt(new Vector3(playerTransform.position.x, transform.position.y, playerTransform.position.z));

        // The gate stays closed until something clears alreadyAttacked; the ResetAttack call
        // invoked by name runs timeBetweenAttacks seconds later.
        if (!alreadyAttacked)
        {
            MageAnimation.Play("attack");
            SoundManager.instance.PlaySoundAlways("SkeletonSwing");
            StartCoroutine(ShootDelayTimer(shootTimer));

            alreadyAttacked = true;
            Invoke("ResetAttack", timeBetweenAttacks);
        }
        
        
    }

    private IEnumerator ShootDelayTimer(float sec)
    {
        yield return new WaitForSeconds(sec);
        Instantiate(shootEffect, shootLocation.transform.position, shootLocation.rotation);
        
        

    }
    override public void ChasePlayer()
    {
        agent.SetDestination(playerTransform.position);

        MageAnimation.Play("run");
    }
    /// <summary>
    /// The hit animation is skipped while dying or mid-attack so it does not cut off the cast;
    /// damage is still applied below.
    /// </summary>
    override public void TakeDamage(int dmg)
    {
        if (!isDying && !MageAnimation.IsPlaying("gethit") && !MageAnimation.IsPlaying("attack"))
        {
            MageAnimation.Play("gethit");
        }

        if (isDying)
        {
            return;
        }
        //dont take damage if enemy is dead or dying right now
        if (health != 0)
        {

            //if there is a change in sight range (if damaged by player) - reset the sightrange and timer for reducing sightrange
            sightRange = 25;
            health -= dmg;
        }
    }
    
    override public void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("ExplosionRange"))
        {
            base.OnTriggerEnter(other);
            MageAnimation.IsPlaying("gethit");
        }
    }
    /// <summary>
    /// In FixedUpdate, Time.deltaTime is the fixed step, so with updtateLerpSpeed 1 and a 0.02 s
    /// step the bar closes 2% of the remaining gap each step.
    /// </summary>
    private void FixedUpdate()
    {
        if (CurrentHPValue() != hpSlider.fillAmount)
        {
            //lerp enemy hp bar by dt*speed
            hpSlider.fillAmount = Mathf.Lerp(hpSlider.fillAmount, CurrentHPValue(), Time.deltaTime * updtateLerpSpeed);
        }

        if (Vector3.Distance(waypoint1.position, this.transform.position) < 1f)
        {
            hitWaypoint1 = true;
        }

        if (Vector3.Distance(waypoint2.position, this.transform.position) < 1f)
        {
            hitWaypoint2 = true;
        }

        if (Vector3.Distance(waypoint3.position, this.transform.position) < 1f)
        {
            hitWaypoint3 = true;
        }

        if (Vector3.Distance(waypoint4.position, this.transform.position) < 1f)
        {
            hitWaypoint1 = false;
            hitWaypoint2 = false;
            hitWaypoint3 = false;
        }

    }

    /// <summary>
    /// Targets the first unreached waypoint in order 1, 2, 3; once all three flags are set it heads
    /// to waypoint4, where FixedUpdate clears them.
    /// </summary>
    private void WaypointPatrol()
    {
        if (!hitWaypoint1)
        {
            agent.SetDestination(waypoint1.position);
            MageAnimation.Play("run");
        }
        else if (!hitWaypoint2 && hitWaypoint1)
        {
            agent.SetDestination(waypoint2.position);
            MageAnimation.Play("run");
        }
        else if (!hitWaypoint3 && hitWaypoint2)
        {
            agent.SetDestination(waypoint3.position);
            MageAnimation.Play("run");
        }
        else if (hitWaypoint3)
        {
            agent.SetDestination(waypoint4.position);
            MageAnimation.Play("run");
        }
    }

    /// <summary>
    /// Kill count and rewards are granted here, so it must run once per enemy; Update's isDying
    /// check ensures that. The collider goes after 0.2 s and the object after 2 s, while PlayNow
    /// starts the die animation immediately.
    /// </summary>
    override public void DestroyEnemy()
    {
        agent.speed = 0;
        Destroy(thisCollider, 0.2f);
        isDying = true;
        MageAnimation.PlayQueued("die", QueueMode.PlayNow);
        GameManager.instance.killTracker += 1;
        GivePlayerEXPAndGold(expAmount, goldAmount);
        Destroy(this.gameObject, 2f);

    }
    void UpdateHealthBar()
    {
        if (CurrentHPValue() != hpSlider.fillAmount)
        {
            //lerp enemy hp bar by dt*speed
            hpSlider.fillAmount = Mathf.Lerp(hpSlider.fillAmount, CurrentHPValue(), Time.deltaTime * updtateLerpSpeed);
        }
    }
    float CurrentHPValue()
    {
        //if current health = 0 return 0, other return 75/100 = 0.75 
        return health / maxHealth;
    }

}
