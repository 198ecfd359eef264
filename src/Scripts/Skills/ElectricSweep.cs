/*
 * Drives a sword-sweep skill that is attached to the player's weapon holder while active. Enabling
 * it saves the inspector values and SkillActivation's global cooldown, sets that cooldown to 3,
 * and scales damage and damage over time by the player's skill multiplier. It also turns the
 * player to the mouse, hides one child of the weapon holder, and parents this object to the holder
 * with its collider off. Update keeps the skill flag on, and once animDuration runs out it changes
 * the particle effect and enables the trigger. Each enemy the trigger touches takes direct damage,
 * a stun, damage over time and a knockback. When skillDuration reaches 0 the object unparents and
 * deactivates, and OnDisable restores the saved values.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ElectricSweep : MonoBehaviour
{
    private Transform playerTransform;
    private Animator playerAnim;
    private ParticleSystem ps;
    private Collider thisCollider;
    private Transform weaponHolder;
    private SkillActivation skillActivation;

    private Vector3 clickPosition;

    [Header("SkillValues")]
    [SerializeField]
    private float damage = 50f;
    [SerializeField]
    private float damageOverTime = 5f;
    [SerializeField]
    private float dotApplications = 3f;
    [SerializeField]
    private float stunDuration = 2f;
    [SerializeField]
    private float dotTickTime = 0.5f;
    [SerializeField]
    private float dotStartDelay = 1f;
    [SerializeField]
    private float knockBackForce = 100f;
    private float startDamage;
    private float startDamageOverTime;

    private float startGlobalCooldown;

    [Header("Animation")]
    [SerializeField]
    private float animDuration = 2f;
    [SerializeField]
    private float skillDuration = 3f;
    private float startSkillDuration = 3f;
    private float startAnimDuration;

    private void Awake()
    {
        skillActivation = GameObject.FindGameObjectWithTag("SkillActivation").GetComponent<SkillActivation>();

        playerTransform = GameManager.instance.playerGo.transform;
        playerAnim = playerTransform.GetComponent<Animator>();
        ps = GetComponent<ParticleSystem>();
        weaponHolder = GameObject.FindGameObjectWithTag("WeaponHolder").transform;
        thisCollider = GetComponent<Collider>();
    }

    private void OnEnable()
    {
        startDamageOverTime = damageOverTime;

        startDamage = damage;
        startSkillDuration = skillDuration;
        startAnimDuration = animDuration;
        // The cooldown is saved before it is overwritten, so OnDisable can put the previous value
        // back.
        startGlobalCooldown = skillActivation.GlobalCooldownProperty;
        skillActivation.GlobalCooldownProperty = 3f;

        damage *= GameManager.instance.playerStats.SkillDamageMultiplier;
        damageOverTime *= GameManager.instance.playerStats.SkillDamageMultiplier;

        // The trigger stays off until Update sees animDuration run out, so enemies are hit only
        // after that delay.
        thisCollider.enabled = false;
        GameManager.instance.playerController.skillSelected = true;

        RotateToMouse();

        // The first child of the holder's sixth child is hidden while the skill is attached and
        // shown again in OnDisable. Its rotation is still read below to orient this object.
        weaponHolder.GetChild(5).GetChild(0).gameObject.SetActive(false);
        this.transform.SetParent(weaponHolder);
        this.transform.position = weaponHolder.position;
        this.transform.rotation = weaponHolder.GetChild(5).GetChild(0).rotation;

        playerAnim.SetBool("isUsingElectricSweep", true);
    }

    private void OnTriggerEnter(Collider other)
    {
        if(other.CompareTag("Enemy"))
        {
            EnemyAI enemy = other.GetComponent<EnemyAI>();

            // gotHitByElectroSword blocks repeat hits. Knockback clears it after 0.15 s, so an
            // enemy can be hit again only on a new trigger entry.
            if (!enemy.gotHitByElectroSword)
            {
                if (other)
                {
                    enemy.gotHitByElectroSword = true;

                    // The coroutine runs on the enemy, so it keeps going even if this object is
                    // deactivated during the 0.15 s wait.
                    enemy.StartCoroutine(Knockback(other));

                    enemy.ApplyStunCoroutine(other, stunDuration, "gotstunned");

                    // The values are truncated to int. For example, damageOverTime 5 with a
                    // multiplier of 1.5 becomes 7.5, which is passed as 7.
                    enemy.TakeDamageOverTimeCoroutine((int)damageOverTime, dotTickTime, dotStartDelay, (int)dotApplications);

                    ps.Play();

                    SoundManager.instance.PlaySoundAlways("HeavySwordImpactSound");

                    enemy.TakeDamage((int)damage);
                }
            }
        }
    }

    private void Update()
    {
        // Sets the controller's skill flag again each frame, so it stays true for the whole skill
        // even if something else clears it.
        if(!GameManager.instance.playerController.skillSelected)
        {
            GameManager.instance.playerController.skillSelected = true;
        }

        animDuration -= Time.deltaTime;
        skillDuration -= Time.deltaTime;

        // Because the collider is still disabled, AnimateParticleSystem runs only on the first
        // frame past animDuration; the next block enables the collider in that same frame.
        if (animDuration <= 0f && !thisCollider.enabled)
        {
            AnimateParticleSystem();
        }

        if(animDuration <= 0f)
        {
            thisCollider.enabled = true;
        }

        // With the defaults, the trigger is live from 2 s to 3 s after enabling. Unparenting
        // returns the object to the scene root before it deactivates.
        if (skillDuration <= 0f)
        {
            this.transform.SetParent(null);
            gameObject.SetActive(false);
        }
    }

    private IEnumerator Knockback(Collider other)
    {
        var enemyRB = other.GetComponent<Rigidbody>();

        enemyRB.isKinematic = false;

        // The push runs from the point on the enemy's collider nearest this object toward the
        // enemy's center, and y is not flattened.
        Vector3 direction = other.transform.position - other.GetComponent<Collider>().ClosestPoint(transform.position);

        enemyRB.AddForce(direction.normalized * knockBackForce, ForceMode.Impulse);

        yield return new WaitForSecondsRealtime(0.15f);
        
        // The enemy's rigidbody goes back to kinematic, and the hit flag is cleared after a wait
        // in real time that timeScale does not affect.
        enemyRB.isKinematic = true;

        other.GetComponent<EnemyAI>().gotHitByElectroSword = false;

    }

    private void RotateToMouse()
    {
        if (Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out RaycastHit hit, Mathf.Infinity))
        {
            clickPosition = new Vector3(hit.point.x, playerTransform.position.y, hit.point.z);
            Quaternion playerRotation = Quaternion.LookRotation(clickPosition - playerTransform.position);
            playerTransform.rotation = playerRotation;

            playerRotation.x = 0f;
            playerRotation.z = 0;
        }
    }

    private void OnDisable()
    {
        damageOverTime = startDamageOverTime;
        damage = startDamage;
        skillActivation.GlobalCooldownProperty = startGlobalCooldown;

        var particleNoise = ps.noise;
        // Noise is switched back on because AnimateParticleSystem turns it off for the active
        // phase.
        particleNoise.enabled = true;

        skillDuration = startSkillDuration;
        thisCollider.enabled = false;
        animDuration = startAnimDuration;
        weaponHolder.GetChild(5).GetChild(0).gameObject.SetActive(true);

        GameManager.instance.playerController.skillSelected = false;

        playerAnim.SetBool("isUsingElectricSweep", false);

        ps.Stop();
    }

    private void AnimateParticleSystem()
    {
        // The system is stopped so the noise change applies cleanly, then restarted without noise.
        ps.Stop();

        var particleNoise = ps.noise;

        particleNoise.enabled = false;

        ps.Play();
    }
}
