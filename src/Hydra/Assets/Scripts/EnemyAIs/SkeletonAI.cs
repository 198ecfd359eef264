/*
 * Drives a dagger skeleton that wanders to random ground points within walkPointRange, waits
 * there, then picks another; it chases and attacks the player through the shared range checks.
 * Awake wires colliders and child objects and scales health by the global kill count. Update runs
 * the damage-count timer, the health bar and the AI, but returns early whenever PlayerFreezesTime
 * reports true. Patroling and SearchWalkPoint share walkPoint, walkPointSet and countDown to run
 * the wander-and-wait cycle. DestroyEnemy removes parts on staggered delays.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;

public class SkeletonAI : EnemyAI
{
    public Animation thisAnimation;
    private Collider daggerTrigger;

    [Header("HealthBar")]
    [SerializeField] private Image hpSlider;

    [SerializeField] private float reduceSightRangeTimer = 25;
    /// <summary>
    /// Awake forces this to 6 and Update raises it to 18 at 20 health or less; nothing in this
    /// class lowers it again.
    /// </summary>
    [SerializeField] private float hpLerpSpeed = 6;

    private void Awake()
    {
        hpLerpSpeed = 6;
        // Relies on GetComponentsInChildren order: index 0 becomes the body collider and index 1
        // the dagger trigger, so at least two colliders are required.
        Collider[] allColliders = gameObject.GetComponentsInChildren<Collider>();
        thisCollider = allColliders[0];
        daggerTrigger = allColliders[1];
        playerTransform = GameObject.FindGameObjectWithTag("Player").GetComponent<Transform>();
        playerStats = playerTransform.GetComponent<PlayerStats>();
        HpCanvas = transform.GetChild(2).gameObject;
        playerController = playerTransform.GetComponent<PlayerController>();
        psElectro = transform.GetChild(3).GetComponent<ParticleSystem>();
        thisRigidbody = this.GetComponent<Rigidbody>();
        thisAnimation = this.GetComponent<Animation>();
        // Each kill recorded before this skeleton wakes adds 5 health, e.g. 50 base after 4 kills
        // gives 70; copying maxHealth afterwards makes the bar start full.
        health += GameManager.instance.killTracker * 5;
        maxHealth = health;
        isDying = false;
        walkPointTimer = 4;
        
    }

    void Update()
    {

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

        //agent health and battle effects
        if (PlayerFreezesTime(agent)) return;
        // DestroyEnemy destroys HpCanvas after 0.5 s; Unity's overloaded null check then treats it
        // as null and bar updates stop.
        if (HpCanvas != null)
        {

            if (health <= 20)
            {
                hpLerpSpeed = 18;
            }
            UpdateHealthBar();
        }

        if (!GameManager.instance.playerIsDead)
        {
            //bool checks for enemy states, cast a sphere around enemy to check if player enters the sight and or attackrange
            if (!isStunned)
            {
                if (psElectro.IsAlive())
                {
                    psElectro.Stop();
                }
                playerInSightRange = Physics.CheckSphere(transform.position, sightRange, whatIsPlayer);
                playerInAttackRange = Physics.CheckSphere(transform.position, attackRange, whatIsPlayer);

                // The countdown runs only while sightRange is exactly 6; at zero sight returns to
                // 25.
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
                // Clamping first lets overkill reach the health == 0 check; isDying keeps
                // DestroyEnemy to one call.
                if (health <= 0)
                {
                    health = 0;
                }
                if (health == 0 && !isDying)
                {
                    DestroyEnemy();
                }
                //if player is not within sight and attack range - enemy will patrol around
                if (!playerInSightRange && !playerInAttackRange && !thisAnimation.IsPlaying("die"))
                {
                    Patroling();
                }
                //if player is within range, chase player
                if (!playerController.isInvisible && playerInSightRange && !playerInAttackRange && !thisAnimation.IsPlaying("die") && !thisAnimation.IsPlaying("attack"))
                {
                    ChasePlayer();
                }
                // Neither range patrols, sight only chases, both attacks; an invisible player in
                // sight triggers no branch.
                if (!playerController.isInvisible && playerInAttackRange && playerInSightRange && !thisAnimation.IsPlaying("die"))
                {
                    AttackPlayer();
                }
            }
            //if stunned, cannot attack or walk pause animations and play get stunned animation once
            else
            {
                
                // The particles' isPlaying is the once-per-stun guard for the queued animation,
                // particles and sound.
                if (!psElectro.isPlaying)
                {
                    thisAnimation.PlayQueued("gotstunned");
                    psElectro.Play();
                    SoundManager.instance.PlayClipAtPosition("Electrocuted", transform.position);
                }
            }
        }
        else
        {
            thisAnimation.Play("dance");
        }
    }

    private float CalculateHealth()
    {
        return health / maxHealth;
    }
    /// <summary>
    /// Halting at its own position and facing the player at its own height, then gating repeats
    /// with alreadyAttacked until ResetAttack runs.
    /// </summary>
    public override void AttackPlayer()
    {
        //make sure enemy does not move when attacking
        agent.SetDestination(transform.position);

        transform.LookAt(new Vector3(playerTransform.position.x, transform.position.y, playerTransform.position.z));

        if (!alreadyAttacked)
        {
            thisAnimation.Play("attack");
            SoundManager.instance.PlaySoundAlways("SkeletonSwing");
            alreadyAttacked = true;
            

            Invoke("ResetAttack", timeBetweenAttacks);
        }
        
    }

    public override void ChasePlayer()
    {
        agent.SetDestination(playerTransform.position);
        thisAnimation.Play("run");
    }

    public override void TakeDamage(int dmg)
    {
        if (!isDying && !thisAnimation.IsPlaying("gethit") && !thisAnimation.IsPlaying("attack"))
        {
            
                thisAnimation.Play("gethit");
        }
        
        if (isDying)
        { 
            return; 
        }
        //dont take damage if enemy is dead or dying right now
        if (health >= 0)
        {

            //if there is a change in sight range (if damaged by player) - reset the sightrange and timer for reducing sightrange
            sightRange = 25;
            health -= dmg;
        }
    }

    /// <summary>
    /// Forwards to the base coroutine with the same arguments.
    /// </summary>
    protected override IEnumerator ApplyStun(Collider other, float stunDuration, string animnameorboolname)
    {
        return base.ApplyStun(other, stunDuration, animnameorboolname);

    }
    /// <summary>
    /// isDying is set first; the dagger trigger is removed at once, the collider at 0.3 s, the
    /// rigidbody and health canvas at 0.5 s, the object at 2 s.
    /// </summary>
    public override void DestroyEnemy()
    {
        isDying = true;
        agent.speed = 0;
        Destroy(daggerTrigger);
        Destroy(thisCollider, 0.3f);
        Destroy(thisRigidbody, 0.5f);
        Destroy(HpCanvas, 0.5f);
        thisAnimation.PlayQueued("die", QueueMode.PlayNow);
        GameManager.instance.killTracker += 1;
        GivePlayerEXPAndGold(expAmount, goldAmount);
        Destroy(this.gameObject, 2f);

    }

    /// <summary>
    /// Each horizontal axis gets an offset up to walkPointRange; the point is accepted only if a
    /// 3-unit downward ray from it hits whatIsGround and idle is not playing, otherwise Patroling
    /// retries next frame.
    /// </summary>
    public override void SearchWalkPoint()
    {

        float randX = Random.Range(-walkPointRange, walkPointRange);
        float randZ = Random.Range(-walkPointRange, walkPointRange);

        walkPoint = new Vector3(transform.position.x + randZ, transform.position.y, transform.position.z + randX);

        if (Physics.Raycast(walkPoint, -transform.up, 3f, whatIsGround) && !thisAnimation.IsPlaying("idle"))
        {
            walkPointSet = true;
        }
        if (countDown == 0 && Vector3.Distance(transform.position, walkPoint) < 1)
        {
            walkPointSet = false;
        }
    }
    /// <summary>
    /// Each search resets countDown to walkPointTimer and restarts the one-second
    /// walkpointWaitTimer repeat; CancelInvoke first keeps repeats from stacking. Within 1 unit of
    /// walkPoint the skeleton plays waitingforbattle while countDown is above 0 and clears
    /// walkPointSet at 0.
    /// </summary>
    public override void Patroling()
    {

        if (!walkPointSet)
        {
            SearchWalkPoint();
            countDown = walkPointTimer;
            CancelInvoke("walkpointWaitTimer");
            InvokeRepeating("walkpointWaitTimer", 0, 1f);
        }
        if (walkPointSet)
        {
            thisAnimation.Play("run");
            agent.SetDestination(walkPoint);

            if ((transform.position - walkPoint).magnitude < 1f)
            {
                if (countDown > 0 && !thisAnimation.IsPlaying("waitingforbattle"))
                {
                    thisAnimation.Stop("run");
                    thisAnimation.Play("waitingforbattle");

                }
                if (countDown == 0)
                {
                    walkPointSet = false;
                }
            }
        }

    }

    public override void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("ExplosionRange"))
        {
            base.OnTriggerEnter(other);
            thisAnimation.Play("gethit");
        }
    }
    void UpdateHealthBar()
    {
        if (CurrentHPValue() != hpSlider.fillAmount)
        {
            //lerp enemy hp bar by dt*speed
            hpSlider.fillAmount = Mathf.Lerp(hpSlider.fillAmount, CurrentHPValue(), Time.deltaTime * hpLerpSpeed);
        }
    }
    private float CurrentHPValue()
    {
        //if current health = 0 return 0, other return 75/100 = 0.75 
        return health / maxHealth;
    }
}
