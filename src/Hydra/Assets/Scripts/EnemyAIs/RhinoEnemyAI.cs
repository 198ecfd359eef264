/*
 * Controls a rhino enemy through Animator bools: it patrols four named waypoints and chases the
 * player in sightRange. In attackRange it switches between a regular attack and a claw jump attack
 * that becomes available on a randomized timer. That timer starts in Start and is restarted after
 * each claw jump, setting clawJumpAttackReady, which Update reads to choose the attack. The claw
 * jump enables a child hitbox for a short window through two coroutines. FixedUpdate eases the
 * health bar and tracks waypoint arrival for WaypointPatrol.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;

public class RhinoEnemyAI : EnemyAI
{
    [SerializeField] private Animator RhinoAnimation;
    private Transform waypoint1;
    private Transform waypoint2;
    private Transform waypoint3;
    private Transform waypoint4;
    private bool hitWaypoint1 = false;
    private bool hitWaypoint2 = false;
    private bool hitWaypoint3 = false;
    private PlayerController playercontroller;
    private ParticleSystem psElectroRhino;

    [Header("HealthBar")]
    [SerializeField] private Image hpSlider;
    [SerializeField] private float reduceSightRangeTimer = 25;
    [SerializeField] private float updtateLerpSpeed = 1;

    /// <summary>
    /// Set true by JumpAttackDelayTimer and false when a claw jump starts; while true, Update
    /// routes attacks to ClawJumpAttack instead of AttackPlayer.
    /// </summary>
    [SerializeField] private bool clawJumpAttackReady;
    /// <summary>
    /// Bounds for the claw jump delay, rolled in Awake with the integer Random.Range, whose upper
    /// bound is exclusive.
    /// </summary>
    [SerializeField] private int secStartRange;
    [SerializeField] private int secEndRange;
    private float clawJumpDelaySec;
    [SerializeField] private Transform clawAttackCollider;
    [SerializeField] public int clawJumpAttackDamage;

    


    private void Awake()
    {

        RhinoAnimation = this.GetComponent<Animator>();
        
        Debug.Log(RhinoAnimation.GetBool("isWalking"));

        playerTransform = GameObject.FindGameObjectWithTag("Player").GetComponent<Transform>();
        playercontroller = playerTransform.GetComponent<PlayerController>();
        playerStats = playerTransform.GetComponent<PlayerStats>();
        // Child 3 must hold the stun particle system and child 4 the claw hitbox; both are looked
        // up by index.
        psElectroRhino = transform.GetChild(3).GetComponent<ParticleSystem>();
        waypoint1 = GameObject.Find("RhinoWaypoint1").GetComponent<Transform>();
        waypoint2 = GameObject.Find("RhinoWaypoint2").GetComponent<Transform>();
        waypoint3 = GameObject.Find("RhinoWaypoint3").GetComponent<Transform>();
        waypoint4 = GameObject.Find("RhinoWaypoint4").GetComponent<Transform>();

        // With bounds 3 and 6 the delay is 3, 4 or 5 seconds; equal bounds give exactly that
        // value. This one roll is reused for every later cooldown.
        clawJumpDelaySec = Random.Range(secStartRange, secEndRange);

        clawAttackCollider = transform.GetChild(4).GetComponent<Transform>();
        // The hitbox starts disabled and is switched on only inside the claw jump window.
        clawAttackCollider.gameObject.SetActive(false);

    }

    private void Start()
    {

        // The first claw jump becomes possible clawJumpDelaySec after the rhino starts.
        StartCoroutine(JumpAttackDelayTimer(clawJumpDelaySec));
    }

    void Update()
    {

        // Once timerOn, resetTimer drains and dmgCount is zeroed when it expires; the timer is
        // refilled to 2 seconds.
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
                if (psElectroRhino.IsAlive())
                {
                    psElectroRhino.Stop();
                }
                playerInSightRange = Physics.CheckSphere(transform.position, sightRange, whatIsPlayer);
                playerInAttackRange = Physics.CheckSphere(transform.position, attackRange, whatIsPlayer);

                // The countdown runs only while sightRange is exactly 6; after 25 seconds sight
                // returns to 25.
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
                // Clamping first lets overkill damage reach the health == 0 check; isDying keeps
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
                if (!playerInSightRange && !playerInAttackRange && !RhinoAnimation.GetBool("CanAttack") && !RhinoAnimation.GetBool("IsDying"))
                {
                    
                    RhinoAnimation.SetBool("CanAttack", false);
                    // Patrol waits while CanAttack is still set, so the rhino holds position until
                    // AttackAnimationDelayTimer clears it 0.34 s after an attack.
                    WaypointPatrol();
                }
                //if player is within range, chase player
                if (!playercontroller.isInvisible && playerInSightRange && !playerInAttackRange && !RhinoAnimation.GetBool("IsDying"))
                {
                    RhinoAnimation.SetBool("CanAttack", false);
                    RhinoAnimation.SetBool("isWalking", true);
                    ChasePlayer();
                }
                // When the claw jump is not ready the regular attack runs; once ready, the claw
                // jump runs as soon as CanAttack is false, so not during the 0.34 s of a regular
                // attack.
                if (!playercontroller.isInvisible && playerInAttackRange && playerInSightRange && !RhinoAnimation.GetBool("IsDying") && !clawJumpAttackReady)
                {
                    RhinoAnimation.SetBool("isWalking", false);
                    AttackPlayer();
                }
                else if(!playercontroller.isInvisible && playerInAttackRange && playerInSightRange && !RhinoAnimation.GetBool("CanAttack") && clawJumpAttackReady)
                {
                    RhinoAnimation.SetBool("CanAttack", false);
                    RhinoAnimation.SetBool("isWalking", false);
                    ClawJumpAttack();

                }
            }
            //if stunned, cannot attack or walk pause animations and play get stunned animation once
            else
            {

                // The particles' isPlaying is the once-per-stun guard for the particles and sound;
                // no stun animation is played here.
                if (!psElectroRhino.isPlaying)
                {
                    psElectroRhino.Play();
                    SoundManager.instance.PlayClipAtPosition("Electrocuted", transform.position);
                }
            }
        }
        else
        {
            // When the player is dead the agent stops and the Animator receives PlayerIsDying.
            agent.isStopped = true;
            RhinoAnimation.SetBool("PlayerIsDying", true);
        }
    }

    public override void AttackPlayer()
    {
        //make sure enemy does not move when attacking
        agent.SetDestination(transform.position);
        transform.LookAt(new Vector3(playerTransform.position.x, transform.position.y, playerTransform.position.z));

        if (!alreadyAttacked)
        {
            // CanAttack stays true for 0.34 s until AttackAnimationDelayTimer clears it;
            // alreadyAttacked separately blocks repeats until ResetAttack runs timeBetweenAttacks
            // later.
            RhinoAnimation.SetBool("CanAttack", true);
            StartCoroutine(AttackAnimationDelayTimer(0.34f));
            SoundManager.instance.PlaySoundAlways("SkeletonSwing");
            alreadyAttacked = true;
            Invoke("ResetAttack", timeBetweenAttacks);
        }

        


    }
    private IEnumerator AttackAnimationDelayTimer(float sec)
    { 
        yield return new WaitForSeconds(sec);
        RhinoAnimation.SetBool("CanAttack", false);


    }

    /// <summary>
    /// Shares the alreadyAttacked gate with AttackPlayer, so it also waits out the regular
    /// cooldown. Timeline: hitbox on at 0.16 s, hitbox off and CanJumpAttack cleared at 0.34 s,
    /// ready again after clawJumpDelaySec.
    /// </summary>
    private void ClawJumpAttack()
    {

        agent.SetDestination(transform.position);
        transform.LookAt(new Vector3(playerTransform.position.x, transform.position.y, playerTransform.position.z));

        if (!alreadyAttacked)
        {
            RhinoAnimation.SetBool("CanJumpAttack", true);
            StartCoroutine(JumpAttackAnimationDelayTimer(0.34f));
            StartCoroutine(JumpAttackColliderDelayTimer(0.16f));
            StartCoroutine(JumpAttackDelayTimer(clawJumpDelaySec));
            SoundManager.instance.PlaySoundAlways("SkeletonSwing");
            // After this, Update falls back to AttackPlayer until the newly started
            // JumpAttackDelayTimer completes.
            clawJumpAttackReady = false;
            alreadyAttacked = true;
            Invoke("ResetAttack", timeBetweenAttacks);
        }

    }
    private IEnumerator JumpAttackAnimationDelayTimer(float sec)
    {
        yield return new WaitForSeconds(sec);
        clawAttackCollider.gameObject.SetActive(false);
        RhinoAnimation.SetBool("CanJumpAttack", false);


    }
    private IEnumerator JumpAttackColliderDelayTimer(float sec)
    {
        yield return new WaitForSeconds(sec);
        clawAttackCollider.gameObject.SetActive(true);
        RhinoAnimation.SetBool("CanJumpAttack", false);


    }

    /// <summary>
    /// Writes only clawJumpAttackReady; it is started from Start and from each claw jump.
    /// </summary>
    private IEnumerator JumpAttackDelayTimer(float sec)
    {
        yield return new WaitForSeconds(sec);
        clawJumpAttackReady = true;
        

    }
    /// <summary>
    /// No hit animation here; damage is refused while dying, and health at exactly 0 blocks further
    /// subtraction.
    /// </summary>
    public override void TakeDamage(int dmg)
    {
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

    public override void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("ExplosionRange"))
        {
            base.OnTriggerEnter(other);
        }
    }
    /// <summary>
    /// The fill eases toward health/maxHealth by the fixed step times updtateLerpSpeed; the
    /// waypoint checks below use a 1-unit radius.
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
    /// Targets the first unreached waypoint in order 1, 2, 3, then 4; reaching 4 clears all flags
    /// in FixedUpdate so the loop restarts.
    /// </summary>
    private void WaypointPatrol()
    {
        if (!hitWaypoint1)
        {
            agent.SetDestination(waypoint1.position);
            RhinoAnimation.SetBool("isWalking", true);
        }
        else if (!hitWaypoint2 && hitWaypoint1)
        {
            agent.SetDestination(waypoint2.position);
            RhinoAnimation.SetBool("isWalking", true);
        }
        else if (!hitWaypoint3 && hitWaypoint2)
        {
            agent.SetDestination(waypoint3.position);
            RhinoAnimation.SetBool("isWalking", true);
        }
        else if (hitWaypoint3)
        {
            agent.SetDestination(waypoint4.position);
            RhinoAnimation.SetBool("isWalking", true);
        }
    }

    /// <summary>
    /// Plays the Sit_Dead_1 state directly rather than through a bool; kill count and rewards are
    /// added here, so it must run once.
    /// </summary>
    public override void DestroyEnemy()
    {
        agent.speed = 0;
        Destroy(thisCollider, 0.2f);
        isDying = true;
        RhinoAnimation.Play("Sit_Dead_1");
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
   private float CurrentHPValue()
    {
        //if current health = 0 return 0, other return 75/100 = 0.75 
        return health / maxHealth;
    }

}
