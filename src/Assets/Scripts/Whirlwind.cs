/*
 * Launches a whirlwind projectile. Enabling turns the player toward the mouse hit point, matches
 * this object's rotation to the player and places the projectile at the spawner. It then sets the
 * projectile's velocity to the player's forward times throwForce. It plays the whirl animation and
 * sets skillSelected for 2.5 seconds, and disables itself when lifeTimeTimer runs out. Enemies it
 * touches take scaled damage; if they have a Rigidbody they turn non-kinematic and are knocked
 * away, and become kinematic again when they leave.
 */
using UnityEngine;

public class Whirlwind : MonoBehaviour
{
    [SerializeField]
    GameObject spellPrefab;
    bool DealDamage;

    Transform playerTransform;

    Vector3 clickPosition;

    [SerializeField]
    float throwForce;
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
        animTimer = 2.5f;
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
            // reset lets the animation end run only once per activation.
            if (animTimer <= 0 && reset == true)
            {
                playerAnim.SetBool("isUsingWhirl", false);
                GameManager.instance.playerController.skillSelected = false;

                reset = false;
            }
        }
    }

    private void OnEnable() //wenn gameObject active ist das anwenden
    {
        reset = true;

        playerAnim.SetBool("isMoving", false);
        GameManager.instance.playerController.skillSelected = true;

        //Variablen
        RotateToMouse();
        this.transform.rotation = playerTransform.rotation;

        spellPrefab.transform.position = spawner.transform.position;

        spellPrefab.GetComponent<Rigidbody>().velocity = player.transform.forward * throwForce;

        DealDamage = true;

        animTimer = 2.5f;
        playerAnim.SetBool("isUsingWhirl", true);

        startTimer = lifeTimeTimer;
        SoundManager.instance.PlaySound("Whilwind");
    }
    
    void RotateToMouse()
    {
        Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
        RaycastHit _hit;
        // The ray has no distance limit; on a miss the player keeps its previous facing.
        if (Physics.Raycast(ray, out _hit, Mathf.Infinity))
        {
            // The hit's height is replaced by the player's height, so the turn stays horizontal.
            clickPosition = new Vector3(_hit.point.x, playerTransform.position.y, _hit.point.z);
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

    public virtual void DoDamage(Collider other)
    {
        other.GetComponent<EnemyAI>().TakeDamage((int)(damage * GameManager.instance.playerStats.SkillDamageMultiplier));
        if (other.GetComponent<Rigidbody>() != null)
        {
            other.GetComponent<Rigidbody>().isKinematic = false;
            // The push points from the enemy collider's nearest point to this object, through to
            // the enemy's position. The y value is replaced with a small 0.1 lift, the vector is
            // normalized and then scaled by throwForce times 20; for example, a throwForce of 5
            // gives an impulse of 100.
            Vector3 pushDir = other.transform.position - other.GetComponent<Collider>().ClosestPoint(transform.position);
            other.GetComponent<Rigidbody>().AddForce(new Vector3(pushDir.x, 0.1f, pushDir.z).normalized * throwForce * 20, ForceMode.Impulse);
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
            DoDamage(other);
        }
    }

    private void OnTriggerExit(Collider other)
    {
        if (other.gameObject.tag == "Enemy")
        {
            Undo(other);
        }
    }

    private void Undo(Collider other)
    {
        if (other.GetComponent<Rigidbody>() != null)
        {
            // Making the enemy kinematic again stops physics from moving it once it leaves the
            // whirlwind.
            other.GetComponent<Rigidbody>().isKinematic = true;
        }
    }
}
