/*
 * Flame thrower cast driven by enabling its GameObject. OnEnable locks the player into the skill,
 * turns toward the mouse, plays the cast animation and sound, and replaces the shared global
 * cooldown. Update counts the lifetime down to Die and holds the skill lock for four seconds.
 * OnDisable restores both the lifetime and the earlier cooldown, and particle hits on Enemy-tagged
 * objects deal damage.
 */
using UnityEngine;

public class FlameThrower : MonoBehaviour
{
    private Transform playerTransform;
    private Vector3 clickPosition;

    [SerializeField]
    private GameObject spellPrefab;
    private bool DealDamage;

    [SerializeField]
    private int damage;

    [SerializeField]
    private float lifeTimeTimer;
    /// <summary>
    /// Global cooldown value saved on enable and put back on disable.
    /// </summary>
    private float startGlobalCooldown;

    [SerializeField]
    private GameObject player;
    private SkillActivation skillActivation;
    private Animator playerAnim;
    private float startTimer = 4.0f;
    private float animTimer = 4.0f;
    bool reset;
    void Awake()
    {
        skillActivation = GameObject.FindGameObjectWithTag("SkillActivation").GetComponent<SkillActivation>();
        playerTransform = GameManager.instance.playerGo.transform;
        player = GameManager.instance.playerGo;
        playerAnim = player.GetComponent<Animator>();
        animTimer = 4.0f;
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

            // Set again every frame during the first 4 seconds, so the skill lock stays true for
            // the whole animation.
            if(animTimer > 0)
            {
                GameManager.instance.playerController.skillSelected = true;
            }

            if (animTimer <= 0 && reset)
            {
                playerAnim.SetBool("isUsingFlameThrower", false);
                GameManager.instance.playerController.skillSelected = false;
                reset = false;
            }
        }
    }
    private void OnEnable()
    {
        reset = true;
        playerAnim.SetBool("isMoving", false);
        GameManager.instance.playerController.skillSelected = true;
        DealDamage = true;
        animTimer = 4.0f; 
        playerAnim.SetBool("isUsingFlameThrower", true);
        RotateToMouse();
        transform.rotation = playerTransform.rotation;
        // Captured before Update counts it down, so OnDisable can restore it; for example, 3
        // counts down to 0, Die disables the object, and OnDisable sets it back to 3.
        startTimer = lifeTimeTimer;
        startGlobalCooldown = skillActivation.GlobalCooldownProperty;
        // While casting, the global cooldown equals the 4-second animation time; an earlier value
        // of 1 is saved above and put back in OnDisable.
        skillActivation.GlobalCooldownProperty = animTimer;
        SoundManager.instance.PlaySound("FlameThrower");
    }
    private void RotateToMouse()
    {
        // If the ray hits nothing the facing stays as it was; the target is moved to the player's
        // height so that the turn stays flat.
        if (Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out RaycastHit hitInfo, Mathf.Infinity))
        {
            clickPosition = new Vector3(hitInfo.point.x, playerTransform.position.y, hitInfo.point.z);
            Quaternion lookRotation = Quaternion.LookRotation(clickPosition - playerTransform.position);
            playerTransform.rotation = lookRotation;
            lookRotation.x = 0;
            lookRotation.z = 0;
        }
    }
    private void OnDisable()
    {
        lifeTimeTimer = startTimer;
        skillActivation.GlobalCooldownProperty = startGlobalCooldown;

    }
    public virtual void DoDamage(GameObject other)
    {
        other.GetComponent<EnemyAI>().TakeDamage((int)(damage * GameManager.instance.playerStats.SkillDamageMultiplier));
    }
    public virtual void Die()
    {
        gameObject.SetActive(false);
    }
    private void OnParticleCollision(GameObject other)
    {
        if(other.gameObject.tag == "Enemy")
        DoDamage(other);
    }
}
