/*
 * A healing area spell that runs while its GameObject is active. OnEnable locks the player into
 * the healing animation, moves the spell to the spawner and starts the timers. Update then ends
 * the animation lock after animTimer, heals once per second while the player stands inside the
 * trigger, and deactivates the spell when lifeTimeTimer runs out. OnDisable restores the timers so
 * the next activation starts fresh.
 */
using UnityEngine;

public class HealingSpell : MonoBehaviour
{
    [SerializeField] GameObject spellPrefab;
    private float startTimer = 4f;
    /// <summary>
    /// Set in OnEnable. Update does nothing until the first activation.
    /// </summary>
    bool DealDamage = false;
    bool isInCollider;
    Transform playerTransform;
    int healingUnit;
    [SerializeField] private float lifeTimeTimer;
    [SerializeField] private float healTimer;
    [SerializeField] private float animTimer = 2.5f;
    [SerializeField] GameObject player;
    [SerializeField] GameObject spawner;
    Animator playerAnim;
    bool reset;
    /// <summary>
    /// Caches the player and its Animator from GameManager. These must exist before this object
    /// wakes.
    /// </summary>
    void Awake()
    {
        player = GameManager.instance.playerGo;
        playerTransform = GameManager.instance.playerGo.transform;
        playerAnim = player.GetComponent<Animator>();
        animTimer = 1.5f;
    }

    public virtual void Update()
    {
        if (DealDamage)
        {
            lifeTimeTimer -= Time.deltaTime;
            if (lifeTimeTimer <= 0) Die();

            animTimer -= Time.deltaTime;
            // The reset flag makes the animation and skillSelected release happen only once per
            // cast, not every frame after animTimer expires.
            if (animTimer <= 0f && reset)
            {
                playerAnim.SetBool("isHealing", false);
                GameManager.instance.playerController.skillSelected = false;
                reset = false;
            }

            healTimer -= Time.deltaTime;
            // Heals at most once per second, and only while the player is inside the trigger. The
            // timer still counts down outside it, so healing happens right away on re-entry.
            if (healTimer <= 0f && isInCollider)
            {
                DoHealing();
                healTimer = 1f;
            }
        }
    }

    void OnEnable()
    {
        // Integer division. For example, MaxHP 150 gives a healingUnit of 7, and MaxHP 19 gives 0.
        healingUnit = GameManager.instance.playerStats.MaxHP / 20;
        reset = true;
        playerAnim.SetBool("isMoving", false);
        GameManager.instance.playerController.skillSelected = true;
        spellPrefab.transform.position = spawner.transform.position;
        DealDamage = true;
        animTimer = 1.5f;
        // Saves the inspector lifetime so OnDisable can restore the value that Update counted
        // down.
        startTimer = lifeTimeTimer;
        playerAnim.SetBool("isHealing", true);
        SoundManager.instance.PlaySound("Healing");
    }

    void OnDisable()
    {
        lifeTimeTimer = startTimer;
        // Delays the first heal of the next cast by one second.
        healTimer = 1f;
    }

    public virtual void DoHealing()
    {
        if (GameManager.instance.playerStats.HP <= GameManager.instance.playerStats.MaxHP)
        {
            // Passes healingUnit times the multiplier, truncated, to the HP setter. For example, 7
            // × 1.5 = 10.5 becomes 10.
            GameManager.instance.playerStats.HP = (int)(healingUnit * GameManager.instance.playerStats.SkillDamageMultiplier);
            if (GameManager.instance.playerStats.HP > GameManager.instance.playerStats.MaxHP)
                GameManager.instance.playerStats.HP = GameManager.instance.playerStats.MaxHP - GameManager.instance.playerStats.HP;
        }
    }

    public virtual void Die()
    {
        this.gameObject.SetActive(false);
    }

    void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.tag == "Player")
        {
            isInCollider = true;
        }
    }

    void OnTriggerExit(Collider other)
    {
        if (other.gameObject.tag == "Player")
        {
            isInCollider = false;
        }
    }
}
