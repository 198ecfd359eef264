/*
 * Drives a skeleton enemy with legacy Animation clips, using fields and helpers from EnemyAI. Each
 * frame while the player lives, two sphere checks against whatIsPlayer choose between patrol,
 * chase and attack. The die clip blocks all three, and the attack clip blocks chasing. Patrol
 * picks random ground points and waits at them until countDown reaches zero; walkpointWaitTimer is
 * repeated every second while it runs. Taking a hit plays gethit, lowers health and sets
 * sightRange to 25.
 */
using UnityEngine.AI;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SkeletonMainScene : EnemyAI
{
    public Animation thisAnimation;

    Collider daggerTrigger;

    [SerializeField]
    float reduceSightRangeTimer = 25;

    void Start()
    {
        // GetComponentsInChildren lists this object's own collider before its children's. Index 1
        // is taken as the dagger trigger, and fewer than two colliders throws an
        // IndexOutOfRangeException.
        Collider[] allColliders = this.gameObject.GetComponentsInChildren<Collider>();

        daggerTrigger = allColliders[1];

        playerTransform = GameObject.FindGameObjectWithTag("Player").GetComponent<Transform>();
        thisRigidbody = GetComponent<Rigidbody>(); 
        thisAnimation = GetComponent<Animation>();
        isDying = false;
        walkPointTimer = 4;
    }


    // Update is called once per frame
    void Update()
    {
        if (GameManager.instance.playerIsDead == false)
        {
            playerInSightRange = Physics.CheckSphere(transform.position, sightRange, whatIsPlayer);
            playerInAttackRange = Physics.CheckSphere(transform.position, attackRange, whatIsPlayer);

            // While sightRange equals 6, a 25 second countdown runs. When it expires, sightRange
            // returns to 25 and the countdown refills.
            if (sightRange == 6)
            {
                reduceSightRangeTimer = reduceSightRangeTimer - Time.deltaTime;
            }
            if (reduceSightRangeTimer <= 0)
            {
                sightRange = 25;
                reduceSightRangeTimer = 25;
            }

            if (!playerInSightRange && !playerInAttackRange && !thisAnimation.IsPlaying("die")) Patroling();
            if (playerInSightRange && !playerInAttackRange && !thisAnimation.IsPlaying("die") && !thisAnimation.IsPlaying("attack")) ChasePlayer();
            // Attack needs the player inside both spheres; inside the attack sphere but outside
            // the sight sphere, none of the three actions runs.
            if (playerInAttackRange && playerInSightRange && !thisAnimation.IsPlaying("die")) AttackPlayer();
        }
    }

    public override void AttackPlayer()
    {
        // Targeting its own position halts the agent. LookAt keeps the skeleton's height, so it
        // turns only horizontally.
        agent.SetDestination(transform.position);
        transform.LookAt(new Vector3(playerTransform.position.x, transform.position.y, playerTransform.position.z));

        if (!alreadyAttacked)
        {
            thisAnimation.Play("attack");

            alreadyAttacked = true;
            // alreadyAttacked blocks a new attack clip until ResetAttack runs after
            // timeBetweenAttacks seconds.
            Invoke(nameof(ResetAttack), timeBetweenAttacks);
        }
    }

    public override void ChasePlayer()
    {
        agent.SetDestination(playerTransform.position);
        thisAnimation.Play("run");
    }

    public override void TakeDamage(int dmg)
    {
        if (!isDying)
        {
            // gethit starts only if neither gethit nor attack is playing, so a hit never cuts an
            // attack short.
            if (!thisAnimation.IsPlaying("gethit") && !thisAnimation.IsPlaying("attack"))
            {
                thisAnimation.Play("gethit");
            }
        }

        if (isDying == false)
        {
            // Damage is skipped only when health is exactly 0; for example, 5 minus 10 gives -5.
            if (health != 0)
            {
                sightRange = 25;
                health -= dmg;
            }
        }
    }

    protected override IEnumerator ApplyStun(Collider other, float stunDuration, string animnameorboolname)
    {
        return base.ApplyStun(other, stunDuration, animnameorboolname);
    }

    public override void SearchWalkPoint()
    {
        //Calculate random point in range
        float randomZ = Random.Range(-walkPointRange, walkPointRange);
        float randomX = Random.Range(-walkPointRange, walkPointRange);

        walkPoint = new Vector3(transform.position.x + randomX, transform.position.y, transform.position.z + randomZ);

        // A point is kept only if a 3 unit downward ray from it hits whatIsGround and idle is not
        // playing; otherwise Patroling searches again next frame.
        if (Physics.Raycast(walkPoint, -transform.up, 3f, whatIsGround) && !thisAnimation.IsPlaying("idle"))
            walkPointSet = true;

        if (countDown == 0 && Vector3.Distance(transform.position, walkPoint) < 1)
        {
            walkPointSet = false;
        }
    }
    public override void Patroling()
    {
        if (!walkPointSet)
        {
            SearchWalkPoint();
            // Each new search refills countDown from walkPointTimer (4 from Start). The old
            // repeating call is cancelled before a new one starts, so only one runs at a time.
            countDown = walkPointTimer;
            CancelInvoke(nameof(walkpointWaitTimer));
            InvokeRepeating(nameof(walkpointWaitTimer), 0f, 1f);
        }

        if (walkPointSet)
        {
            thisAnimation.Play("run");
            agent.SetDestination(walkPoint);

            Vector3 distanceToWalkPoint = transform.position - walkPoint;

            //Walkpoint reached
            if (distanceToWalkPoint.magnitude < 1)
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
}
