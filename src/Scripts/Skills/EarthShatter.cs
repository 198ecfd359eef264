/*
 * Plays a ground-strike skill each time its object is enabled. It turns the player toward the
 * mouse, moves itself to a point in the player's hierarchy, starts its particles, sound and
 * animation, and scales its damage by the player's skill multiplier. Particles that touch objects
 * on the Enemy layer deal that damage and push the enemy away with a short physics impulse. Update
 * counts skillDuration down, ends the player's skill lock and animation at 2, and deactivates the
 * object at -2. OnDisable restores the damage and duration captured on enable.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class EarthShatter : MonoBehaviour
{
    private Transform playerTransform;

    [Header("Anim")]
    [SerializeField]
    private Animator playerAnim;

    private bool skillAnimFinished;

    [Header("SkillValues")]
    [SerializeField]
    private float knockBackPower = 5f;

    [SerializeField]
    private float skillDuration = 3f;
    [SerializeField]
    private float startSkillDuration = 3f;

    [SerializeField]
    private float damage = 50f;
    private float startDamage;

    private Vector3 clickPosition;

    [Header("ParticleSystemValues")]
    private ParticleSystem ps;

    private void Awake()
    {
        playerTransform = GameManager.instance.playerGo.transform;
        playerAnim = playerTransform.GetComponent<Animator>();

        ps = GetComponent<ParticleSystem>();

        ps.Stop();
        var particleMain = ps.main;
        // The particle duration and lifetime follow the inspector skillDuration, read before any
        // countdown has run.
        particleMain.duration = skillDuration;
        particleMain.startLifetime = skillDuration;
    }

    private void OnEnable()
    {
        skillAnimFinished = false;
        GameManager.instance.playerController.skillSelected = true;

        GameManager.instance.playerController.isMoving = false;

        RotateToMouse();

        // The effect is placed at the first child of the player's third child and takes the
        // player's new facing.
        transform.position = playerTransform.GetChild(2).GetChild(0).transform.position;
        transform.rotation = playerTransform.rotation;

        ps.Play();

        playerAnim.SetBool("isUsingEarthShatter", true);

        SoundManager.instance.PlaySound("EarthShatter");

        // This captures the value that OnDisable last restored, so each activation counts down
        // from the same starting duration.
        startSkillDuration = skillDuration;

        startDamage = damage;
        // The multiplier is applied after startDamage is saved, so repeated uses don't compound.
        // For example, 50 with a multiplier of 1.5 deals 75, and OnDisable returns it to 50.
        damage *= GameManager.instance.playerStats.SkillDamageMultiplier;

    }

    private void OnParticleCollision(GameObject other)
    {
        if (other.gameObject.layer == LayerMask.NameToLayer("Enemy"))
        {
            DealDamage(other);

            StartCoroutine(Knockback(other));
        }
    }

    private void Update()
    {
        skillDuration -= Time.deltaTime;



        // With the default of 3, the player's animation and skill lock end about 1 s after
        // enabling, while the object stays active until about 5 s.
        if(skillDuration <= 2)
        {
            if (!skillAnimFinished)
            {
                GameManager.instance.playerController.skillSelected = false;

                playerAnim.SetBool("isUsingEarthShatter", false);

                skillAnimFinished = true;
            }
        }



        if (skillDuration <= -2f)
        {
            gameObject.SetActive(false);
        }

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

    private void DealDamage(GameObject other)
    {
        // The float damage is truncated to an int, so 75.9 becomes 75.
        other.GetComponent<EnemyAI>().TakeDamage((int)damage);
    }

    private IEnumerator Knockback(GameObject other)
    {
        var enemyRB = other.GetComponent<Rigidbody>();

        // The rigidbody is made non-kinematic so that AddForce moves it, and it is made kinematic
        // again after 0.15 s of real time, which timeScale does not affect.
        enemyRB.isKinematic = false;

        // The direction runs from the point on the enemy's collider nearest this object to the
        // enemy's center, pointing away from the skill. The y is set to 0.1 before normalizing,
        // which keeps the push mostly flat.
        Vector3 direction = other.transform.position - other.GetComponent<Collider>().ClosestPoint(transform.position);

        enemyRB.AddForce(new Vector3(direction.x, 0.1f, direction.z).normalized * knockBackPower, ForceMode.Impulse);

        yield return new WaitForSecondsRealtime(0.15f);

        // Unity's null check is false for a destroyed object, so an enemy removed during the wait
        // is skipped.
        if(enemyRB != null)
        {
            enemyRB.isKinematic = true;
        }

    }

    private void OnDisable()
    {
        damage = startDamage;
        skillDuration = startSkillDuration;
    }
}
