/*
 * Boss controller driven from Update: it sets public flags such as follow, poisonShotOn and
 * canHeal that the Wiz state components act on, and those components set other flags back. In
 * phase 1 the boss chases the player, attacks in melee and fires poison shots. Once health falls
 * below a rolled cap it stops and requests a heal; WizHeal then sets phase2Active, and in phase 2
 * fireballs replace poison shots. A stun branch replaces all of this while stunned, and reaching 0
 * health runs the death sequence once.
 */
using UnityEngine;
using UnityEngine.AI;
using System.Collections;

public class WizardBossAi : EnemyAI
{
    /// <summary>
    /// Bounds for the health threshold that triggers the heal; the integer Random.Range in Awake
    /// excludes the end, so 300 and 500 give a value from 300 to 499.
    /// </summary>
    [SerializeField]
    private int phase2DamageCapStart;
    [SerializeField]
    private int phase2DamageCapEnd;
    protected int phase2DamageCap;

    /// <summary>
    /// Bounds for darkExplosionAttackDelaySec, which is rolled in Start and by
    /// RerollExplosionTimer; the float roll includes both ends.
    /// </summary>
    [SerializeField]
    private float darkExplosionAttackDelaySecStart;
    [SerializeField]
    private float darkExplosionAttackDelaySecEnd;
    public float darkExplosionAttackDelaySec;
    
    [SerializeField]
    public int HealAmount;
    [SerializeField]
    private GameObject phase2Effect;
    [SerializeField]
    protected Animator bossAnimator;
    protected GameObject range;
    protected NavMeshAgent bossAgent;
    private Transform currentPhase2Effect;

    /// <summary>
    /// Cooldown that WizPoisonShot waits before making poisonShotActive true again.
    /// </summary>
    [SerializeField]
    public float poisonShotAttackDelaySec;
    /// <summary>
    /// Delay from the start of phase 2 until the first fireball is ready.
    /// </summary>
    [SerializeField]
    public float fireBallAttackDelaySec;
    /// <summary>
    /// Delay from Start until the first poison shot is ready.
    /// </summary>
    [SerializeField]
    private float poisonShotFirstAttackDelaySec;
    private ParticleSystem psElectroWizardBoss;

    /// <summary>
    /// Read by WizardShotMove in its Awake.
    /// </summary>
    [SerializeField]
    public int poisonShotAttackDamage;
    [SerializeField]
    public int fireBallAttackDamage;
    [SerializeField]
    private float darkExplosionAttackDelayTimer;
    /// <summary>
    /// One-time guards, so the hurt scream, the phase 2 effect and the death sequence each play
    /// only once.
    /// </summary>
    protected bool playedDamageCapAnimation;
    protected bool playedPhase2Effect;
    protected bool playedDeathEffects;


    /// <summary>
    /// State flags shared with the Wiz components, which set some of them themselves:
    /// animationIsActive, poisonShotActive, phase2Active and alreadyHealed.
    /// </summary>
    public bool isDyingDead;
    public bool follow;
    public bool attack001;
    public bool attack001Delay;
    public bool poisonShotActive;
    public bool poisonShotOn;
    public bool fireBallActive;
    public bool fireBallOn;
    public bool canHeal;
    public bool alreadyHealed;
    public bool animationIsActive;
    public bool darkExplosionOn;
    public bool playerInRange;
    public bool phase2Active;

    private void Awake()
    {
        playerTransform = GameObject.FindGameObjectWithTag("Player").GetComponent<Transform>();
        playerStats = playerTransform.GetComponent<PlayerStats>();
        bossAgent = GameObject.Find("InfernalisBoss").GetComponent<NavMeshAgent>();
        bossAnimator = GameObject.Find("InfernalisSkin").GetComponent<Animator>();
        // Child index 2 must be the stun particle system.
        psElectroWizardBoss = transform.GetChild(2).GetComponent<ParticleSystem>();
        range = transform.Find("InfernalisSkin/Range").gameObject;


        // Takes the inspector health as the maximum before any damage lands.
        maxHealth = health;
        bossAnimator.Play("idle_combat");
        phase2DamageCap = Random.Range(phase2DamageCapStart, phase2DamageCapEnd);
    }
    private void Start()
    {
        // Poison shots stay unavailable until this timer sets poisonShotActive.
        StartCoroutine(PoisonShotFirstAttackDelayTimer(poisonShotFirstAttackDelaySec));
        darkExplosionAttackDelaySec = Random.Range(darkExplosionAttackDelaySecStart, darkExplosionAttackDelaySecEnd);
    }

    // Update is called once per frame
    private void Update()
    {
        // Runs before the freeze check, so it keeps counting while frozen; when resetTimer reaches
        // 0, dmgCount becomes -15 and the timer is rearmed to 2 s and switched off.
        if (timerOn)
        {
            resetTimer -= Time.deltaTime;
            if (resetTimer <= 0f)
            {
                dmgCount = -15;
                resetTimer = 2f;
                timerOn = false;
            }
        }

        // When the inherited freeze check holds, the boss skips all of its AI for this frame.
        if(PlayerFreezesTime(agent)) { return; }

        if (!GameManager.instance.playerIsDead && !GameManager.instance.bossIsDead)
        {
            if(!isStunned)
            {
                // Sphere tests against the player layer mask, with melee range and spell range
                // checked separately.
                playerInAttackRange = Physics.CheckSphere(transform.position, attackRange, whatIsPlayer);
                playerInSpellRange = Physics.CheckSphere(transform.position, spellRange, whatIsPlayer);
                
                    if (psElectroWizardBoss.IsAlive())
                    {
                        psElectroWizardBoss.Stop();
                    }
                    // Runs once: it stops the agent, hides an active phase 2 aura found by tag,
                    // sets bossIsDead so that later frames stop at the check above, and clamps
                    // health to 0.
                    if (health <= 0 && !playedDeathEffects)
                    {      
                        follow = false;
                        attack001 = false;
                        isDyingDead = true;
                        bossAgent.isStopped = true;
                        bossAnimator.Play("dead");
                        SoundManager.instance.PlayClipAtPosition("BossDying", transform.position);
                        GameObject phase2Aura = GameObject.FindGameObjectWithTag("Phase2Aura");
                        if (phase2Aura != null)
                        {
                            currentPhase2Effect = phase2Aura.GetComponent<Transform>();
                            currentPhase2Effect.transform.gameObject.SetActive(false);
                        }
                        GameManager.instance.bossIsDead = true;
                        health = 0;
                        playedDeathEffects = true;
                    }

                    if (phase2Active)
                    {
                        // The effect, the scream and the first fireball timer start only on the
                        // first frame of phase 2.
                        if (!playedPhase2Effect)
                        {
                            Instantiate(phase2Effect, transform.position, Quaternion.identity);
                            StartCoroutine(fireBallFirstTimeAttackDelayTimer(fireBallAttackDelaySec));
                            SoundManager.instance.PlaySoundAlways("Phase2Scream");
                        }
                        playedPhase2Effect = true;
                    }

                    // Below the cap and before healing, the boss stops fighting, raises canHeal
                    // for WizHeal and returns early; for example, with a cap of 400 and health of
                    // 390 it stays here until WizHeal sets alreadyHealed on arrival.
                    if (health < phase2DamageCap && !alreadyHealed && !isDyingDead)
                    {
                        if (!playedDamageCapAnimation)
                        {
                            bossAnimator.Play("damage_001");
                            playedDamageCapAnimation = true;
                            SoundManager.instance.PlaySoundAlways("DamageCapScream");
                        }
                        follow = false;
                        attack001 = false;
                        canHeal = true;
                        return;
                    }
                    if (!canHeal && !isDying)
                    {
                        // Turns toward the player on the horizontal plane only.
                        transform.LookAt(new Vector3(playerTransform.position.x, transform.position.y, playerTransform.position.z));

                        // Melee requires that no ranged shot is ready; Attack001Delay clears
                        // attack001Delay after 5 s, and ResetAttack is invoked by name after
                        // timeBetweenAttacks.
                        if (!attack001Delay && playerInAttackRange && !canHeal && !isDyingDead && !poisonShotActive && !fireBallActive && !alreadyAttacked)
                        {
                            StartCoroutine(Attack001Delay(5f));
                            attack001 = true;
                            attack001Delay = true;
                            alreadyAttacked = true;
                            Invoke("ResetAttack", timeBetweenAttacks);
                        }

                        if (!phase2Active)
                        {
                            // In phase 1, a ready poison shot with the player in spell range is
                            // handed to WizPoisonShot through poisonShotOn.
                            if (playerInSpellRange && !canHeal && !isDyingDead && poisonShotActive && !alreadyAttacked)
                            {
                                follow = false;
                                poisonShotOn = true;
                                alreadyAttacked = true;
                                Invoke("ResetAttack", timeBetweenAttacks);
                            }  
                        }
                        else
                        {
                            // Phase 2 turns poison shots off every frame, so fireballs take their
                            // place.
                            poisonShotActive = false;

                            if (playerInSpellRange && !canHeal && !isDyingDead && fireBallActive && !alreadyAttacked)
                            {
                                follow = false;
                                fireBallOn = true;
                                alreadyAttacked = true;
                                Invoke("ResetAttack", timeBetweenAttacks);
                            }
                        }

                        // Chases only when out of melee range, with no ranged shot ready and no
                        // attack animation running; otherwise it halts, and idles if the player is
                        // in melee range and it is free to attack.
                        if (!playerInAttackRange && !canHeal && !isDyingDead && !poisonShotActive && !animationIsActive && !fireBallActive)
                        {
                            follow = true;
                            bossAnimator.Play("move_forward_fast");
                        }
                        else
                        {
                            follow = false;
                            if (playerInAttackRange && !animationIsActive && !alreadyAttacked)
                            {
                                bossAnimator.Play("idle_combat");
                            }
                        }
                    }
            }
            else
            {
                // The electric particles and sound start only when the particles are not already
                // playing.
                bossAnimator.Play("gotstunned");
                if (!psElectroWizardBoss.isPlaying)
                {
                    psElectroWizardBoss.Play();
                    SoundManager.instance.PlayClipAtPosition("Electrocuted", transform.position);

                }
            }
        }
    }
    private IEnumerator Attack001Delay(float sec)
    {
        yield return new WaitForSeconds(sec);
        attack001Delay = false;
    }
    private IEnumerator PoisonShotFirstAttackDelayTimer(float sec)
    {
        yield return new WaitForSeconds(sec);
        poisonShotActive = true;
    }
    private IEnumerator fireBallFirstTimeAttackDelayTimer(float sec)
    {
        yield return new WaitForSeconds(sec);
        fireBallActive = true;
    }

    public void RerollExplosionTimer()
    {
        darkExplosionAttackDelaySec = Random.Range(darkExplosionAttackDelaySecStart, darkExplosionAttackDelaySecEnd);
    }
    /// <summary>
    /// Subtracts only while health is 0 or more, so the hit that crosses zero still lands: 5 health
    /// and 20 damage give -15, and further hits are ignored while health stays negative.
    /// </summary>
    public override void TakeDamage(int dmg)
    {
        if (health >= 0)
        {
            health -= dmg;
        }
    }
    /// <summary>
    /// Only triggers tagged ExplosionRange are passed on to the base trigger handling.
    /// </summary>
    public override void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("ExplosionRange"))
        {
            base.OnTriggerEnter(other);
        }
    }
}
