/*
 * Drives a NavMesh enemy that wanders to random ground points, chases the player inside a sight
 * sphere and fires a physics projectile inside an attack sphere. Each frame Update recomputes
 * three range flags from Physics.CheckSphere against the player layer mask, then picks one
 * behaviour from them. Health falls through TakeDamage, through entering an explosion trigger and
 * through damage-over-time coroutines, and Update destroys the object once health reaches zero.
 * Status flags are cleared by name after a delay, and most members are virtual so subclasses can
 * replace each behaviour.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;

public class EnemyAI : MonoBehaviour
{
    [Header("EXP & Gold Amount")]
    [SerializeField] protected int goldAmount = 20;
    [SerializeField] protected float expAmount = 10;

    public NavMeshAgent agent;
    protected ParticleSystem psElectro;

    [SerializeField] public float health = 100;
    public float maxHealth = 100f;
    public float mana = 50;
    public float defense = 10;
    public int attackDamage = 10;
    public float attackSpeed = 1;
    public float abilityPower = 10;

    /// <summary>
    /// Seconds until dmgCount is cleared while timerOn is set; the gladiator subclass counts this
    /// down and restores it to 2 afterwards.
    /// </summary>
    [SerializeField] protected float resetTimer = 2;
    public float walkPointTimer = 5f;
    /// <summary>
    /// Delay passed to Invoke for ResetAttack after each attack; ChangeTimeBetweenAttacks
    /// overwrites it.
    /// </summary>
    public float timeBetweenAttacks = 2f;
    public float timerBetweenAttacks = 2f;

    public LayerMask whatIsGround, whatIsPlayer;

    protected Collider thisCollider;
    protected Transform thisTransform;
    protected PlayerController playerController;
    protected Transform playerTransform;
    protected PlayerStats playerStats;
    protected Rigidbody thisRigidbody;
    protected GameObject HpCanvas;

    /// <summary>
    /// Handle of the most recent damage-over-time run, kept so StopTakeDamageOverTimeCoroutine can
    /// stop it; each new run overwrites the handle.
    /// </summary>
    protected Coroutine takeDamagerOverTimeCoroutine;

    public int dmgCount;
    public bool timerOn = false;

    //Patroling
    public Vector3 walkPoint;
    public bool walkPointSet;
    public float walkPointRange;
    public float countDown;

    //Attack
    public bool alreadyAttacked;
    public GameObject projectile;
    public Transform projectilePosition;

    //States
    public float sightRange, attackRange, spellRange;
    public bool playerInSightRange, playerInAttackRange, playerInSpellRange;

    public bool isDying;
    public bool isSlowed;
    public bool gotHitByElectroSword;
    public bool gotHitByPoisonCloud;
    public bool isStunned;
    public bool isInsideOfPoisonCloud;

    private void Awake()
    {
        agent = GetComponent<NavMeshAgent>();
        thisCollider = GetComponent<Collider>();
        // The player is resolved through the GameManager singleton, so GameManager.instance and
        // its playerGo must already be set when an enemy awakes.
        playerTransform = GameManager.instance.playerGo.GetComponent<Transform>();
        playerController = playerTransform.GetComponent<PlayerController>();
        playerStats = playerTransform.GetComponent<PlayerStats>();
    }

    private void Start()
    {
        // Whatever health the inspector set becomes the maximum, replacing maxHealth's own field
        // value.
        maxHealth = health;

        isDying = false;
        isSlowed = false;
        gotHitByElectroSword = false;
        gotHitByPoisonCloud = false;
        isStunned = false;
        isInsideOfPoisonCloud = false;
    }

    private void Update()
    {
        // Only colliders on the whatIsPlayer layers count, so the player must sit on one of those
        // layers for any of these to be true.
        playerInSightRange = Physics.CheckSphere(transform.position, sightRange, whatIsPlayer);
        playerInAttackRange = Physics.CheckSphere(transform.position, attackRange, whatIsPlayer);
        playerInSpellRange = Physics.CheckSphere(transform.position, spellRange, whatIsPlayer);

        //Check for sight and attack range
        if (health <= 0 && !isDying)
        {
            DestroyEnemy();
        }

        // These three conditions exclude each other; a player inside attackRange but outside
        // sightRange matches none, so the enemy does nothing that frame.
        if (!playerInSightRange && !playerInAttackRange) Patroling();
        if (playerInSightRange && !playerInAttackRange) ChasePlayer();
        if (playerInAttackRange && playerInSightRange) AttackPlayer();
    }

    public virtual void Patroling()
    {
        // A search can fail when no ground is found below the point; walkPointSet stays false and
        // the next frame tries again.
        if (!walkPointSet)
        {
            SearchWalkPoint();
        }

        if (walkPointSet)
        {
            agent.SetDestination(walkPoint);

            // Arriving within 1 unit clears the flag, so the next call picks a fresh point; the
            // check includes height, using the y sampled when the point was chosen.
            if ((transform.position - walkPoint).magnitude < 1f)
            {
                walkPointSet = false;
            }
        }
    }

    public virtual void SearchWalkPoint()
    {
        //Calculate random point in range
        float randomZ = Random.Range(-walkPointRange, walkPointRange);
        float randomX = Random.Range(-walkPointRange, walkPointRange);

        walkPoint = new Vector3(transform.position.x + randomX, transform.position.y, transform.position.z + randomZ);

        // A point is kept only if a 3-unit downward ray from it hits a ground layer; points
        // without ground that close below are discarded.
        if (Physics.Raycast(walkPoint, -transform.up, 3f, whatIsGround))
        {
            walkPointSet = true;
        }
    }

    public virtual void ChasePlayer()
    {
        agent.SetDestination(playerTransform.position);
    }

    public virtual void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("ExplosionRange"))
        {
            // An explosion removes 50 scaled by the player's skill multiplier, so a multiplier of
            // 1.5 takes away 75 health.
            health -= (50 * playerStats.SkillDamageMultiplier);
        }
    }

    public virtual void AttackPlayer()
    {
        //Make sure enemy doesn't move
        agent.SetDestination(transform.position);
        // The target keeps the enemy's own height so it turns only around its vertical axis.
        transform.LookAt(new Vector3(playerTransform.position.x, transform.position.y, playerTransform.position.z));

        if (!alreadyAttacked)
        {
            ///Attack code here
            Rigidbody rb = Instantiate(projectile, projectilePosition.transform.position, Quaternion.identity).GetComponent<Rigidbody>();

            // The push runs along the enemy's facing with a small upward lift, and the shot is
            // destroyed after 5 seconds whether it hits or not.
            rb.AddForce(transform.forward * 32.0f, ForceMode.Impulse);
            rb.AddForce(transform.up * 2.0f, ForceMode.Impulse);
            Destroy(rb.gameObject, 5.0f);
            ///End of attack code

            alreadyAttacked = true;
            // Invoke calls ResetAttack by name after timeBetweenAttacks seconds; until then
            // alreadyAttacked blocks further shots.
            Invoke("ResetAttack", timeBetweenAttacks);
        }
    }

    /// <summary>
    /// Only attacks started after this call use the new delay; an already scheduled ResetAttack
    /// keeps its old timing.
    /// </summary>
    public virtual void ChangeTimeBetweenAttacks(float attackDelay)
    {
        timeBetweenAttacks = attackDelay;
    }

    public void ResetAttack()
    {
        alreadyAttacked = false;
    }

    /// <summary>
    /// A negative health is first clamped to zero, and damage is subtracted only while health is
    /// nonzero, so a hit can still push health below zero.
    /// </summary>
    public virtual void TakeDamage(int dmg)
    {
        if (isDying == true) return;

        if (health <= 0)
        {
            health = 0;
        }

        if (health != 0)
        {
            health -= dmg;
        }
    }
    
    public virtual void StopTakeDamageOverTimeCoroutine()
    {
        if (takeDamagerOverTimeCoroutine != null)
        {
            StopCoroutine(takeDamagerOverTimeCoroutine);
        } 
    }

    public virtual void TakeDamageOverTimeCoroutine(int dmg, float dottimer, float startdelay, int dotapplications)
    {
        takeDamagerOverTimeCoroutine = StartCoroutine(TakeDamageOverTime(dmg, dottimer, startdelay, dotapplications));
    }

    public virtual void DisableBoolAfterDelayCoroutine(float delay, string name)
    {
        StartCoroutine(DisableBoolAfterDelay(delay, name));
    }

    /// <summary>
    /// The flag is picked by its field name as a string; an unknown name only logs a message and
    /// changes nothing.
    /// </summary>
    protected virtual IEnumerator DisableBoolAfterDelay(float delay, string name)
    {
        yield return new WaitForSeconds(delay);

        switch (name)
        {
            case "gotHitByElectroSword":
                gotHitByElectroSword = false;
                break;
            case "isStunned":
                isStunned = false;
                break;
            case "gotHitByPoisonCloud":
                gotHitByPoisonCloud = false;
                break;
            case "isSlowed":
                isSlowed = false;
                break;
            case "isInsideOfPoisonCloud":
                isInsideOfPoisonCloud = false;
                break;
            default:
                Debug.Log("Bool not found!");
                break;
        }

        yield return null;
    }

    /// <summary>
    /// Example: dmg 5, 4 applications, tick time 1 and start delay 0.5 remove 5 health at about
    /// 0.5, 1.5, 2.5 and 3.5 seconds, 20 in total.
    /// </summary>
    protected virtual IEnumerator TakeDamageOverTime(int dmg, float dotticktime, float startdelay, int dotapplications)
    {
        // isDying is read only at the start; a death during the delay or the ticks does not end
        // the loop early.
        if (isDying)
        {
            yield break;
        }

        yield return new WaitForSeconds(startdelay);

        // health is tested before each tick, so ticks go on at exactly zero and stop only once
        // health is negative or all applications are used.
        for (int dotcounter = 0; health >= 0 && dotapplications > dotcounter; dotcounter++)
        {
            health -= dmg;
            yield return new WaitForSeconds(dotticktime);
        }

        // A negative result is clamped back to zero.
        if (health <= 0)
        {
            health = 0;
            yield break;
        }

        yield return null;
    }

    public virtual void DestroyEnemy()
    {
        // Setting isDying before Destroy makes later TakeDamage and damage-over-time calls this
        // frame return at once.
        isDying = true;

        Destroy(this.gameObject);
    }

    /// <summary>
    /// Decrements countDown by one per call and cancels its own named repeating invoke only when
    /// countDown equals zero exactly.
    /// </summary>
    public virtual void walkpointWaitTimer()
    {
        countDown--;
        if (countDown == 0) CancelInvoke("walkpointWaitTimer");
    }

    /// <summary>
    /// Editor only: when the object is selected, draws the attack sphere in red, the spell sphere
    /// in blue and the sight sphere in yellow.
    /// </summary>
    public void OnDrawGizmosSelected()
    {
        Gizmos.color = Color.red;
        Gizmos.DrawWireSphere(transform.position, attackRange);

        Gizmos.color = Color.blue;
        Gizmos.DrawWireSphere(transform.position, spellRange);


        Gizmos.color = Color.yellow;
        Gizmos.DrawWireSphere(transform.position, sightRange);
    }

    public virtual void ApplyStunCoroutine(Collider other, float stunDuration, string animnameorboolname)
    {
        StartCoroutine(ApplyStun(other, stunDuration, animnameorboolname));
    }

    /// <summary>
    /// Movement stops by setting the agent's speed to zero, and the speed sampled at the start is
    /// restored afterwards; the string is an Animation clip name or an Animator bool name, and an
    /// Animation component takes precedence.
    /// </summary>
    protected virtual IEnumerator ApplyStun(Collider other, float stunDuration, string animnameorboolname)
    {
        var navagent = GetComponent<NavMeshAgent>();
        float oldspeed = navagent.speed;

        if (GetComponent<Animation>() != null)
        {
            GetComponent<Animation>().Play(animnameorboolname);
        }
        else if (GetComponent<Animator>() != null)
        {
            GetComponent<Animator>().SetBool(animnameorboolname, true);
        }

        navagent.speed = 0;
        isStunned = true;

        yield return new WaitForSeconds(stunDuration);

        // navagent is tested after the wait before its speed is restored and isStunned is cleared.
        if (navagent != null)
        {
            navagent.speed = oldspeed;
            isStunned = false;
        }


        if (GetComponent<Animation>() != null)
        {
            GetComponent<Animation>().Stop(animnameorboolname);
        }
        else if (GetComponent<Animator>() != null)
        {
            GetComponent<Animator>().SetBool(animnameorboolname, false);
        }

        yield return null;
    }

    public virtual void GivePlayerEXPAndGold(float expamount, int goldamount)
    {
        // The reward values are assigned to PlayerStats' Experience and Gold properties.
        playerStats.Experience = expamount;
        playerStats.Gold = goldamount;
    }

    /// <summary>
    /// While the player's jump smash is active, this holds the agent in place and returns true so
    /// the caller can skip its own per-frame logic.
    /// </summary>
    protected virtual bool PlayerFreezesTime(NavMeshAgent agent)
    {
        if (GameManager.instance.playerController.isUsingJumpSmash == true)
        {
            agent.SetDestination(transform.position);
            return true;
        }
        return false;
    }
}
