/*
 * Runs one cast of a poison cloud skill; enabling the object starts the cast and the object
 * disables itself when it ends. For animDuration seconds the player aims with the mouse while the
 * hand orb turns green. The orb is then released as a physics body, and FixedUpdate flies it to
 * the target. There the orb snaps back to the hand and the cloud's particles and trigger turn on.
 * While active, the trigger deals a direct hit once per cooldown and damage over time while
 * enemies stay inside. OnEnable scales damage by the player's skill multiplier, and OnDisable
 * restores every changed value for the next cast.
 */
using UnityEngine;

public class PoisionCloud : MonoBehaviour
{
    #region Fields
    protected Transform playerTransform;
    protected Rigidbody magicOrbRb;
    protected Light magicOrbLight;
    protected Animator playerAnim;
    protected Vector3 targetPosition;
    protected Vector3 magicOrbRbStartPos;
    protected Quaternion magicOrbRbStartRot;
    protected ParticleSystem ps;
    protected ParticleSystemRenderer magicOrbPsRenderer;
    protected GameObject lefthand;
    protected Color magicOrbShaderMaterialFresnelStartColor;
    protected Color magicOrbStartColor;
    protected Collider thisCol;
    #endregion

    #region Attributes

    #region MagicOrbValues
    [Header("MagicOrbValues"), SerializeField]
    protected float magicOrbSpeed = 3f;

    [SerializeField]
    protected float targetOffsetY;
    #endregion

    #region SkillValues
    /// <summary>
    /// skillDuration counts down only after the aiming phase, and Awake replaces skillCooldown.
    /// </summary>
    [Header("SkillValues"),SerializeField]
    protected float skillDuration = 3f, skillCooldown = 10f, damage = 10f,damageOverTime = 5f, dotApplications=3f,dotTickTime=0.5f,dotStartDelay=1f;
    [HideInInspector]
    protected float startSkillDuration = 3f;
    /// <summary>
    /// OnEnable takes these copies so OnDisable can undo the multiplier scaling.
    /// </summary>
    protected float startDamage, startDamageOverTime;
    #endregion

    #region AnimationValues
    [Header("AnimationValues"),SerializeField]
    protected float animDuration = 4f;
    [HideInInspector]
    protected float startAnimDuration = 4f;
    #endregion

    #region SkillBools
    [Header("SkillBools"), SerializeField]
    protected bool orbReachedTarget;
    [SerializeField]
    protected bool poisonCloudDeployed;
    protected bool playedImpactSound;
    #endregion
    #endregion

    #region Mehtods

    #region Unity Methods
    public virtual void Awake()
    {
        // Reads the cooldown from index 8 of the shared cooldown list; it also sets how long an
        // enemy stays immune to the cloud's direct hit.
        skillCooldown = GameObject.FindGameObjectWithTag("SkillActivation").GetComponent<SkillActivation>().CooldownList[8];
        playerTransform = GameManager.instance.playerGo.transform;
        playerAnim = playerTransform.GetComponent<Animator>();
        magicOrbRb = GameObject.FindGameObjectWithTag("MagicAuraHolder").GetComponent<Rigidbody>();
        magicOrbLight = magicOrbRb.transform.GetChild(0).GetChild(0).GetComponent<Light>();
        ps = GetComponent<ParticleSystem>();
        // Keeps the orb's original parent so the orb can be reattached after its flight.
        lefthand = magicOrbRb.transform.parent.gameObject;
        magicOrbStartColor = magicOrbLight.color;
        thisCol = GetComponent<Collider>();
        magicOrbPsRenderer = magicOrbRb.transform.GetChild(0).GetComponent<ParticleSystemRenderer>();
        magicOrbShaderMaterialFresnelStartColor = magicOrbPsRenderer.material.GetColor("_FresnelColor");
        ps.Stop();
        var main = ps.main;
        // Once played, the particle system runs for skillDuration seconds.
        main.duration = skillDuration;
    }

    protected virtual void OnEnable()
    {
        thisCol.enabled = false;
        ps.Stop();
        magicOrbRbStartPos = Vector3.zero;
        magicOrbRbStartRot = Quaternion.Euler(Vector3.zero);
        GameManager.instance.playerController.skillSelected = true;
        playerAnim.SetBool("isUsingPoisonCloud", true);
        orbReachedTarget = false;
        poisonCloudDeployed = false;
        playedImpactSound = false;

        // Damage is saved before scaling: with damage 10 and a multiplier of 1.5 the cast deals
        // 15, and OnDisable puts back 10 so repeated casts do not compound.
        startDamage = damage;
        startDamageOverTime = damageOverTime;

        damage = damage * GameManager.instance.playerStats.SkillDamageMultiplier;
        damageOverTime = damageOverTime * GameManager.instance.playerStats.SkillDamageMultiplier;
        startSkillDuration = skillDuration;
        startAnimDuration = animDuration;
    }

    protected RaycastHit _hit;
    public virtual void Update()
    {
        // animDuration is the aiming window; while it is non-negative the target follows the
        // mouse.
        animDuration -= Time.deltaTime;
        
        var ray = Camera.main.ScreenPointToRay(Input.mousePosition);
        if (animDuration>=0 && Physics.Raycast(ray, out _hit, float.PositiveInfinity))
        {
            // The target keeps the player's height, so the player turns only around the vertical
            // axis.
            targetPosition = new Vector3(_hit.point.x, playerTransform.position.y, _hit.point.z);
            // Lerping from the current colour by 0.5·deltaTime eases it toward green; at 60 fps
            // each frame covers under 1% of the remaining difference.
            ChangeOrbLightColor(magicOrbLight.color, Color.green, 0.5f * Time.deltaTime);
            ChangeOrbMaterialFresnelColor(magicOrbPsRenderer.material.GetColor("_FresnelColor"), Color.green, 0.5f * Time.deltaTime);
            
            var targetRotation = Quaternion.LookRotation(targetPosition - playerTransform.position);
            playerTransform.rotation = targetRotation;
            targetRotation.x = 0;
            targetRotation.z = 0;
        }

        if (poisonCloudDeployed)
        {
            ChangeOrbLightColor(magicOrbLight.color, magicOrbStartColor, 1f * Time.deltaTime);
            ChangeOrbMaterialFresnelColor(magicOrbPsRenderer.material.GetColor("_FresnelColor"), magicOrbShaderMaterialFresnelStartColor, 1f * Time.deltaTime);
        }

        // The impact sound plays once after deployment, when skillDuration has fallen to 5.5
        // seconds or less.
        if (poisonCloudDeployed && !playedImpactSound && skillDuration<=5.5f)
        {
            SoundManager.instance.PlayClipAtPosition("PoisonCloud2", targetPosition);
            playedImpactSound = true;
        }
        #region UseManager
        if (animDuration >= 0)
        {
            GameManager.instance.playerController.skillSelected = true;
        }
        // The isPoisonCloud check limits the release to a single frame; OnDisable clears it for
        // the next cast.
        if(animDuration <= 0 && !GameManager.instance.playerController.isPoisonCloud)
        {
            GameManager.instance.playerController.isPoisonCloud = true;
            GameManager.instance.playerController.skillSelected = false;
            GameManager.instance.playerController.clickPosition = playerTransform.position;
            playerAnim.SetBool("isUsingPoisonCloud", false);
            ConvertOrbToProjectile();
        }

        if(animDuration <= 0)
        {
            skillDuration -= Time.deltaTime;
        }

        // The object is disabled only after the countdown ends and the particles have stopped, so
        // the cloud does not vanish mid-effect.
        if(skillDuration <=0 && !ps.isPlaying)
        {
            gameObject.SetActive(false);
        }
        #endregion
    }

    public virtual void FixedUpdate()
    {
        if (animDuration <= 0)
        {
            // The orb is pushed at magicOrbSpeed toward a point targetOffsetY above the target
            // until it is within 0.5 units.
            if (Vector3.Distance(magicOrbRb.transform.position, targetPosition + new Vector3(0, targetOffsetY, 0)) > .5f && !orbReachedTarget)
            {
                Vector3 dir = (targetPosition + new Vector3(0, targetOffsetY, 0) - magicOrbRb.transform.position);
                dir.Normalize();
                magicOrbRb.velocity = dir * magicOrbSpeed;
            }
            else
            {
                if (!orbReachedTarget)
                {
                    SoundManager.instance.PlayClipAtPosition("PoisonCloud", targetPosition);
                    orbReachedTarget = true;
                    // The cloud object itself moves to the orb's arrival point.
                    transform.position = targetPosition + new Vector3(0, targetOffsetY, 0);
                }
            }
            // TurnOrbBackToPlayer sets poisonCloudDeployed, so the orb's return and the particle
            // start happen once per cast.
            if (orbReachedTarget && !poisonCloudDeployed)
            {
                TurnOrbBackToPlayer();
            }
        }
    }

    public virtual void ConvertOrbToProjectile()
    {
        magicOrbRb.transform.SetParent(null);
        // The orb is unparented and made non-kinematic so the velocity set in FixedUpdate moves
        // it.
        magicOrbRb.isKinematic = false;
    }
    public virtual void TurnOrbBackToPlayer()
    {
        thisCol.enabled = true;
        poisonCloudDeployed = true;
        
        ps.Play();
        
        // The orb is made kinematic before reparenting so physics stops moving it, and its local
        // position and rotation on the hand are reset to zero.
        magicOrbRb.isKinematic = true;
        magicOrbRb.transform.SetParent(lefthand.transform);
        magicOrbRb.transform.localPosition = magicOrbRbStartPos;
        magicOrbRb.transform.localRotation = magicOrbRbStartRot;
    }
    #endregion

    #region Custom Methods
    protected virtual void ChangeOrbLightColor(Color startColor, Color endColor, float lerpspeed)
    {
        magicOrbLight.color = Color.Lerp(startColor, endColor, lerpspeed);
    }
    protected virtual void ChangeOrbMaterialFresnelColor(Color startColor, Color endColor, float lerpspeed)
    {
        magicOrbPsRenderer.material.SetColor("_FresnelColor", Color.Lerp(startColor, endColor, lerpspeed));
    }
    #endregion

    #region Trigger
    void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Enemy"))
        {
            EnemyAI enemy = other.GetComponent<EnemyAI>();
            // The direct hit lands once per cooldown window per enemy, because the enemy clears
            // its flag after skillCooldown seconds.
            if (!enemy.gotHitByPoisonCloud)
            {
                enemy.TakeDamage((int)damage);
                enemy.gotHitByPoisonCloud = true;
                enemy.DisableBoolAfterDelayCoroutine(skillCooldown, "gotHitByPoisonCloud");
            }
            // Damage over time starts on every entry, with values truncated to int, and is stopped
            // when the enemy exits.
            enemy.TakeDamageOverTimeCoroutine((int)damageOverTime,dotTickTime,dotStartDelay,(int)dotApplications);
        }
    }
    void OnTriggerExit(Collider other)
    {
        if (other.CompareTag("Enemy"))
        {
            EnemyAI enemy = other.GetComponent<EnemyAI>();
            enemy.StopTakeDamageOverTimeCoroutine();
        }
    }
    #endregion
    
    /// <summary>
    /// Returns values to their state before the cast; OnEnable resets poisonCloudDeployed.
    /// </summary>
    protected virtual void OnDisable()
    {
        damage = startDamage;
        damageOverTime = startDamageOverTime;
        skillDuration = startSkillDuration;
        animDuration = startAnimDuration;
        orbReachedTarget = false;
        playedImpactSound = false;
        GameManager.instance.playerController.isPoisonCloud = false;
    }
    #endregion
}
