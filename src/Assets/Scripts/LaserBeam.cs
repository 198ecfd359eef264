/*
 * Runs a laser spell that restarts every time its object is enabled. Enabling turns the player
 * toward the mouse hit point, places the beam there, starts the player's laser animation and sets
 * skillSelected. Update counts the lifetime down and disables the object at zero. After 1.5
 * seconds it ends the animation and clears skillSelected, once per activation. Particle hits on
 * Enemy-tagged objects deal scaled damage, limited per enemy by that enemy's dmgCount.
 */
using UnityEngine;

public class LaserBeam : MonoBehaviour
{
    [SerializeField]
    private Vector3 yOffset;

    Transform playerTransform;

    Vector3 clickPosition;
    [SerializeField]
    float rotationSpeed;
    [SerializeField]
    GameObject spellPrefab;
    bool DealDamage;

    [SerializeField]
    int damage;
    [SerializeField]
    float lifeTimeTimer;

    /// <summary>
    /// startTimer keeps the configured lifetime, because Update spends lifeTimeTimer and OnDisable
    /// must restore it for the next activation.
    /// </summary>
    float startTimer = 4f;
    float animTimer = 4f;

    [SerializeField]
    GameObject Particle;
    [SerializeField]
    GameObject player;
    Animator playerAnim;
    bool reset;

    void Awake()
    {
        playerTransform = GameManager.instance.playerGo.transform;

        player = GameManager.instance.playerGo;
        playerAnim = player.GetComponent<Animator>();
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

            animTimer -= Time.deltaTime;
            // reset lets this block run only once per activation, even though animTimer keeps
            // dropping below zero on later frames.
            if (animTimer <= 0 && reset == true)
            {
                playerAnim.SetBool("isLaserBeam", false);
                GameManager.instance.playerController.skillSelected = false;

                reset = false;
            }
        }

        //animation to rotate spell
        rotationSpeed += 1;
        // rotationSpeed rises by one each frame, so the target z angle grows by half a degree per
        // frame; after 60 frames it is 30 degrees, and Slerp with deltaTime only eases toward it.
        Quaternion goTo = Quaternion.Euler(-90, 0, rotationSpeed / 2);
        spellPrefab.transform.rotation = Quaternion.Slerp(spellPrefab.transform.rotation, goTo, Time.deltaTime);
    }

    private void OnEnable() //wenn gameObject active ist das anwenden
    {
        reset = true;

        rotationSpeed = 0;

        //Variablen
        spellPrefab.transform.rotation = Quaternion.Euler(-90, 0, 0);

        playerAnim.SetBool("isMoving", false);
        GameManager.instance.playerController.skillSelected = true;
        DealDamage = true;
        animTimer = 1.5f;
        playerAnim.SetBool("isLaserBeam", true);

        RotateToMouse();

        startTimer = lifeTimeTimer;
        SoundManager.instance.PlaySound("LaserBeam");
    }

    void RotateToMouse()
    {
        Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
        RaycastHit _hit;
        // The ray reaches 100 units; on a miss the beam keeps its previous position and the player
        // is not turned.
        if (Physics.Raycast(ray, out _hit, 100))
        {
            // The hit's height is replaced by the player's height, so LookRotation below gives a
            // purely horizontal turn.
            clickPosition = new Vector3(_hit.point.x, playerTransform.position.y, _hit.point.z);
            spellPrefab.transform.position = clickPosition + yOffset;
            Quaternion newRotation = Quaternion.LookRotation(clickPosition - playerTransform.position);
            playerTransform.rotation = newRotation;
            newRotation.x = 0;
            newRotation.z = 0;
        }
    }

    private void OnDisable()
    {
        //Variablen
       lifeTimeTimer = startTimer;
    }

    public virtual void DoDamage(GameObject other)
    {
        // Damage applies only while dmgCount is at most 20. For example, a hit at 20 deals damage,
        // raises the count to 21 and sets timerOn, and later hits are then ignored here.
        if (other.GetComponent<EnemyAI>().dmgCount <= 20)
        {
            // The multiplied damage is truncated by the int cast: 7 times 1.5 gives 10.
            other.GetComponent<EnemyAI>().TakeDamage((int)(damage * GameManager.instance.playerStats.SkillDamageMultiplier));
            other.GetComponent<EnemyAI>().dmgCount = other.GetComponent<EnemyAI>().dmgCount + 1;
            if (other.GetComponent<EnemyAI>().dmgCount > 20)
            {
                other.GetComponent<EnemyAI>().timerOn = true;
            }
        }
    }

    public virtual void Die()
    {
        gameObject.SetActive(false);
    }

    private void OnParticleCollision(GameObject other)
    {
        if (other.gameObject.tag == "Enemy")
        {
            DoDamage(other.gameObject);
            SoundManager.instance.PlaySoundAlways("LaserImpact");
        }
    }
}
