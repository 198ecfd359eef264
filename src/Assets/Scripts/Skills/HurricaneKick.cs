/*
 * A kick skill that deals damage while active. OnEnable hides the sword, starts the kick animation
 * and sets the controller's isHurricaning flag. OnDisable reverses all three. Update keeps the
 * spell on the particle anchor and ends the animation after 2.5 s. It also deactivates the skill
 * when lifeTimeTimer runs out. Each enemy entering the trigger plays the hit particles and sound
 * and takes damage scaled by the player's skill multiplier.
 */
using UnityEngine;

public class HurricaneKick : MonoBehaviour
{
    [SerializeField] GameObject spellPrefab;
    private float startTimer = 4f;
    bool DealDamage = false;
    [SerializeField] int damage;
    [SerializeField] private float lifeTimeTimer;
    private float animTimer = 4f;
    [SerializeField] GameObject Particle;
    [SerializeField] GameObject player;
    Animator playerAnim;
    [SerializeField] ParticleSystem ps;
    [SerializeField] GameObject sword;
    void Awake()
    {
        player = GameManager.instance.playerGo;
        playerAnim = player.GetComponent<Animator>();
        animTimer = 2.5f;
    }

    public virtual void Update()
    {
        if (DealDamage)
        {
            lifeTimeTimer -= Time.deltaTime;
            if (lifeTimeTimer <= 0) Die();

            animTimer -= Time.deltaTime;
            if (animTimer <= 0f)
                playerAnim.SetBool("isUsingKick", false);
        }

        // Runs every frame, even before activation, so the spell always follows the particle
        // anchor.
        spellPrefab.transform.position = Particle.transform.position;
    }
    
    void OnEnable()
    {
        spellPrefab.transform.position = Particle.transform.position;
        sword.SetActive(false);
        DealDamage = true;
        animTimer = 2.5f;
        playerAnim.SetBool("isUsingKick", true);
        // Keeps the inspector lifetime so OnDisable can restore it after Update has counted it
        // down.
        startTimer = lifeTimeTimer;
        GameManager.instance.playerController.isHurricaning = true;
    }

    void OnDisable()
    {
        sword.SetActive(true);
        lifeTimeTimer = startTimer;
        playerAnim.SetBool("isUsingKick", false);
        GameManager.instance.playerController.isHurricaning = false;
    }

    public virtual void DoDamage(Collider other)
    {
        // The Enemy-tagged collider must carry an EnemyAI component. The damage is truncated, so
        // damage 20 with a 1.5 multiplier deals 30.
        other.GetComponent<EnemyAI>().TakeDamage((int)(damage * GameManager.instance.playerStats.SkillDamageMultiplier));
    }

    public virtual void Die()
    {
        this.gameObject.SetActive(false);
    }

    void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.tag == "Enemy")
        {
            // Moves the hit effect to the particle anchor before playing it, so it shows where the
            // kick currently is.
            ps.transform.position = Particle.transform.position;
            ps.Play();
            DoDamage(other);
            SoundManager.instance.PlaySound("HurricaneKick");
        }
    }
}
