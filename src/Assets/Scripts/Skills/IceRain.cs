/*
 * An ice rain spell that is placed at the clicked ground point when it becomes active. OnEnable
 * locks the player into the "isThunder" animation and positions the spell with a raycast from the
 * mouse. Update releases the animation lock once after 1.5 s and deactivates the spell when
 * lifeTimeTimer runs out. Damage comes from particle collisions with Enemy-tagged objects rather
 * than from a trigger.
 */
using UnityEngine;
using UnityEngine.AI;

public class IceRain : MonoBehaviour
{
    Transform playerTransform;
    Vector3 clickPosition;
    [SerializeField] Vector3 yOffset;
    [SerializeField] GameObject spellPrefab;
    private float startTimer = 4f;
    bool DealDamage = false;
    [SerializeField] int damage;
    [SerializeField] private float lifeTimeTimer;
    private float animTimer = 4f;
    [SerializeField] GameObject Particle;
    [SerializeField] GameObject player;
    Animator playerAnim;
    bool reset;
    void Awake()
    {
        playerTransform = GameManager.instance.playerGo.transform;
        player = GameManager.instance.playerGo;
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
            // The reset flag limits the animation and skillSelected release to one time per cast.
            if (animTimer <= 0f && reset)
            {
                playerAnim.SetBool("isThunder", false);
                GameManager.instance.playerController.skillSelected = false;
                reset = false;
            }
        }
    }
    
    void OnEnable()
    {
        reset = true;
        playerAnim.SetBool("isMoving", false);
        GameManager.instance.playerController.skillSelected = true;
        DealDamage = true;
        animTimer = 1.5f;
        playerAnim.SetBool("isThunder", true);
        RotateToMouse();
        // Stores the inspector lifetime, which OnDisable writes back after Update has counted it
        // down.
        startTimer = lifeTimeTimer;
        SoundManager.instance.PlaySound("IceRain");
    }

    void RotateToMouse()
    {
        Ray cameraRay = Camera.main.ScreenPointToRay(Input.mousePosition);
        RaycastHit groundHit;
        // Casts up to 100 units. If nothing is hit, the spell keeps the position from its last
        // cast.
        if (Physics.Raycast(cameraRay, out groundHit, 100))
        {
            // Uses the hit point's X and Z with the player's height, then adds yOffset, so the
            // spell sits at a fixed height over the target.
            clickPosition = new Vector3(groundHit.point.x, playerTransform.position.y, groundHit.point.z);
            spellPrefab.transform.position = clickPosition + yOffset;
        }
    }

    void OnDisable()
    {
        lifeTimeTimer = startTimer;
    }

    public virtual void DoDamage(GameObject other)
    {
        // The enemy must have an EnemyAI component. Damage is the serialized value times the skill
        // multiplier, truncated to an int.
        other.GetComponent<EnemyAI>().TakeDamage((int)(damage * GameManager.instance.playerStats.SkillDamageMultiplier));
    }

    public virtual void Die()
    {
        this.gameObject.SetActive(false);
    }

    /// <summary>
    /// Called for each particle collision, so one enemy can take damage several times per cast.
    /// </summary>
    void OnParticleCollision(GameObject other)
    {
        if (other.gameObject.tag == "Enemy")
        {
            DoDamage(other);
        }
    }
}
