/*
 * Fire wall cast that runs while its GameObject is active. Enabling it locks the player into the
 * skill, turns the player toward the mouse, launches the spell prefab from the player's position
 * and plays the sound. Update counts down the lifetime and animation timers, and particle hits on
 * Enemy-tagged objects deal damage. When the lifetime runs out the object is disabled, and
 * OnDisable resets the prefab position and the lifetime for the next cast.
 */
using UnityEngine;

public class FireWallSpell : MonoBehaviour
{
    [SerializeField]
    private GameObject spellPrefab;

    [SerializeField]
    private float throwForce;

    private bool DealDamage;

    private Transform playerTransform;
    private Vector3 clickPosition;

    [SerializeField]
    private int damage;

    [SerializeField]
    private float lifeTimeTimer;

    [SerializeField]
    private GameObject player;
    private Animator playerAnim;

    /// <summary>
    /// Holds the inspector lifetime captured in OnEnable, so OnDisable can restore lifeTimeTimer
    /// after Update has counted it down to zero.
    /// </summary>
    private float startTimer = 4.0f;
    bool reset;
    private float animTimer = 2.0f;

    void Awake()
    {
        // Replaces the serialized reference, so player and playerTransform refer to the same
        // object; Awake runs before OnEnable, so playerAnim is already set when OnEnable uses it.
        player = GameManager.instance.playerGo;
        playerAnim = player.GetComponent<Animator>();
        animTimer = 2.0f;
        playerTransform = GameManager.instance.playerGo.transform;
    }
    public virtual void Update()
    {
        if (DealDamage)
        {
            lifeTimeTimer -= Time.deltaTime;

            if (lifeTimeTimer <= 0)
            {
                Die();
            }

            animTimer -= Time.deltaTime;

            // Two seconds into the cast, the animation and the skill lock end; reset makes this
            // happen only once per cast.
            if (animTimer <= 0 && reset)
            {
                playerAnim.SetBool("isUsingFireWall", false);
                GameManager.instance.playerController.skillSelected = false;
                reset = false;
            }
        }
    }
    public virtual void DoDamage(GameObject other)
    {
        // An int cast truncates the product: 7 damage with a multiplier of 1.5 gives 10.5, which
        // becomes 10.
        other.GetComponent<EnemyAI>().TakeDamage((int)(damage * GameManager.instance.playerStats.SkillDamageMultiplier));
    }
    public virtual void Die()
    {
        gameObject.SetActive(false);
    }
    private void OnEnable()
    {
        reset = true;
        playerAnim.SetBool("isMoving", false);
        GameManager.instance.playerController.skillSelected = true;
        DealDamage = true;
        spellPrefab.transform.position = player.transform.position;
        // The turn must come first, so that the spell's rotation and the forward velocity below
        // both follow the mouse direction.
        RotateToMouse();
        transform.rotation = playerTransform.rotation;
        spellPrefab.GetComponent<Rigidbody>().velocity = player.transform.forward * throwForce;
        animTimer = 2.0f;
        playerAnim.SetBool("isUsingFireWall", true);
        SoundManager.instance.PlaySound("FireWall");
        startTimer = lifeTimeTimer;
    }
    private void OnDisable()
    {
        spellPrefab.transform.position = player.transform.position;
        lifeTimeTimer = startTimer;
        SoundManager.instance.StopPlaying("FireWall");
    }
    private void OnParticleCollision(GameObject other)
    {
        if (other.gameObject.tag == "Enemy")
        {
            DoDamage(other);
        }
    }
    private void RotateToMouse()
    {
        // Without a raycast hit the player keeps its facing; the hit point is moved to the
        // player's height so that the turn stays horizontal.
        if (Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out RaycastHit hitInfo, Mathf.Infinity))
        {
            clickPosition = new Vector3(hitInfo.point.x, playerTransform.position.y, hitInfo.point.z);
            Quaternion lookRotation = Quaternion.LookRotation(clickPosition - playerTransform.position);
            playerTransform.rotation = lookRotation;
            lookRotation.x = 0;
            lookRotation.z = 0;

        }
    }
}
