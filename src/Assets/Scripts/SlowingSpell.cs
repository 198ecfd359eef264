/*
 * Runs a slowing area spell. Enabling moves the area to the spawner, makes its collider a trigger,
 * starts the player's healing animation and sets skillSelected. Enemies entering take scaled
 * damage and get a NavMeshAgent speed of 1; leaving sets their speed to 3.5. Update disables the
 * object when its lifetime runs out, and after 1.5 seconds it ends the animation once.
 */
using UnityEngine;
using UnityEngine.AI;

public class SlowingSpell : MonoBehaviour
{
    [SerializeField]
    GameObject spellPrefab;
    bool DealDamage;
    bool isInCollider;

    Transform playerTransform;

    [SerializeField]
    int damage;
    [SerializeField]
    float lifeTimeTimer;

    /// <summary>
    /// startTimer keeps the configured lifetime so OnDisable can restore what Update spent.
    /// </summary>
    float startTimer = 4f;
    float animTimer = 2.5f;

    [SerializeField]
    GameObject player;
    [SerializeField]
    GameObject spawner;
    Animator playerAnim;
    bool reset;

    void Awake()
    {
        player = GameManager.instance.playerGo;
        playerTransform = GameManager.instance.playerGo.transform;
        playerAnim = player.GetComponent<Animator>();

        animTimer = 1.5f;
    }

    public virtual void Update()
    {
        if (DealDamage == true)
        {
            lifeTimeTimer -= Time.deltaTime;

            if (lifeTimeTimer <= 0)
            {
                Die();
            }
            // During the last half second the collider is no longer a trigger; with a lifetime of
            // 4 this starts at 3.5 seconds. OnEnable makes it a trigger again.
            if (lifeTimeTimer <= 0.5)
            {
                spellPrefab.GetComponent<Collider>().isTrigger = false;
            }

            animTimer -= Time.deltaTime;
            // reset lets the animation end run only once per activation.
            if (animTimer <= 0 && reset == true)
            {
                playerAnim.SetBool("isHealing", false);
                GameManager.instance.playerController.skillSelected = false;

                reset = false;
            }
        }

    }

    private void OnEnable()
    {
        reset = true;

        //Variablen
        playerAnim.SetBool("isMoving", false);
        GameManager.instance.playerController.isMoving = false;
        GameManager.instance.playerController.skillSelected = true;
        spellPrefab.GetComponent<Collider>().isTrigger = true;
        spellPrefab.transform.position = spawner.transform.position;
        DealDamage = true;
        animTimer = 1.5f;
        playerAnim.SetBool("isHealing", true);

        startTimer = lifeTimeTimer;
        SoundManager.instance.PlaySound("Slowing");
    }

    private void OnDisable()
    {
        //Variablen
        lifeTimeTimer = startTimer;

        // Clearing skillSelected here also covers a disable that comes before animTimer runs out.
        GameManager.instance.playerController.skillSelected = false;
    }

    public virtual void DoDamage(Collider other)
    {
        if (isInCollider)
        {
            other.GetComponent<EnemyAI>().TakeDamage((int)(damage * GameManager.instance.playerStats.SkillDamageMultiplier));
            // The speed is set to a fixed 1, whatever the enemy's speed was before.
            other.GetComponent<NavMeshAgent>().speed = 1f;
        }

    }

    public virtual void Die()
    {
        gameObject.SetActive(false);
    }




    private void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.tag == "Enemy")
        {
            isInCollider = true;
            DoDamage(other);
        }
    }

    private void OnTriggerExit(Collider other)
    {
        if (other.gameObject.tag == "Enemy")
        {
            UnDoDamage(other);
        }
    }

    private void UnDoDamage(Collider other)
    {
        // The speed is set to a fixed 3.5 rather than to the value the enemy had before it
        // entered.
        other.GetComponent<NavMeshAgent>().speed = 3.5f;
    }
}
