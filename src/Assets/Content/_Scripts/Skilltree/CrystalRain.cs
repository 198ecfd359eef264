/*
 * Runs a ground-targeted area skill: when its object is enabled, it casts a ray from the mouse,
 * moves its parent effect to the hit point, and schedules timed steps with coroutines. The
 * player's animator flag and the controller's skillSelected flag are set on enable and cleared two
 * seconds later. The damage collider is toggled at 1.8 s and again at 7 s, and the grandparent
 * object is deactivated at 10 s. While the collider is on, each Enemy-tagged object inside takes
 * damage scaled by the player's skill multiplier. Meanwhile, Update grows the sphere a little each
 * tick.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CrystalRain : MonoBehaviour
{
    private Animator animator;

    public int damage;

    [SerializeField]
    private RaycastHit _enemyHit;
    
    private GameObject crystallRainEffect;
    private GameObject damageSphere;
    private Collider damageSphereCollider;

    private PlayerStats playerStats;

    /// <summary>
    /// Current uniform scale of the damage sphere. It grows by 0.05 per tick and is set back to
    /// zero only when the deactivation coroutine finishes.
    /// </summary>
    private float shereScale;
    private float timer = 0.04166f; //Etwa der Wert von 24 Frames

    void Awake()
    {
        playerStats = GameManager.instance.playerStats;

        // Awake relies on the hierarchy: the parent is the visible effect, and the grandparent is
        // what gets switched off at the end.
        crystallRainEffect = transform.parent.gameObject;
        animator = GameManager.instance.playerGo.GetComponent<Animator>();
        damageSphereCollider = GetComponent<Collider>();
        damageSphere = gameObject;
    }

    void OnEnable()
    {
        animator.SetBool("isUsingCrystalRain", true);
        GameManager.instance.playerController.skillSelected = true;

        SoundManager.instance.PlaySound("CrystalRain");

        Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);

        // The ray uses no layer mask, so any collider under the cursor supplies the target point.
        if (Physics.Raycast(ray, out RaycastHit hit, Mathf.Infinity))
        {
            _enemyHit = hit;

            //We just need the x and z position to instantiate at. The y value is allways the same, we don't need to calculate it again
            crystallRainEffect.transform.position = new Vector3(hit.point.x, 5, hit.point.z);
            crystallRainEffect.SetActive(true);

            StartCoroutine(WalkDelay(2));
            // Both calls toggle rather than set. The collider starts off after OnDisable, so the
            // call at 1.8 s turns it on and the call at 7 s turns it off, which gives a damage
            // window of about 5.2 s.
            StartCoroutine(DelayDamageShere(1.8f));
            StartCoroutine(DelayDamageShere(7));
            StartCoroutine(DeactivateDelayTimerCoroutine(10));
        }
    }

    void Update()
    {
        // Counts down in frame time. Each time it reaches zero the sphere grows by 0.05, so at
        // about 24 ticks per second the scale rises by roughly 1.2 per second.
        timer -= Time.deltaTime;

        if(timer <= 0)
        {
            shereScale += 0.05f;
            timer = 0.04166f;

            damageSphere.transform.localScale = new Vector3(shereScale, shereScale, shereScale);
        }
    }

    IEnumerator DeactivateDelayTimerCoroutine(float sec)
    {
        yield return new WaitForSeconds(sec);
        shereScale = 0f;
        // Deactivating the grandparent also disables this object, which runs OnDisable and turns
        // the collider off before the next cast.
        transform.parent.parent.gameObject.SetActive(false);
    }

    IEnumerator WalkDelay(float sec)
    {
        yield return new WaitForSeconds(sec);

        animator.SetBool("isUsingCrystalRain", false);
        GameManager.instance.playerController.skillSelected = false;
    }

    IEnumerator DelayDamageShere(float sec)
    {
        yield return new WaitForSeconds(sec);

        if (!damageSphereCollider.enabled)
        {
            damageSphereCollider.enabled = true;
        }
        else
        {
            damageSphereCollider.enabled = false;
        }
    }

    void OnTriggerStay(Collider other)
    {
        if (other.gameObject.CompareTag("Enemy"))
        {
            DamageOverTime(other);
        }
    }

    void OnDisable()
    {
        damageSphereCollider.enabled = false;
    }

    void DamageOverTime(Collider other)
    {
        // OnTriggerStay calls this every physics step for each enemy inside. Example: damage 10
        // with multiplier 1.25 gives 12.5, and the int cast drops the fraction, so 12 is dealt.
        float finalDamage = damage * playerStats.SkillDamageMultiplier;
        other.GetComponent<EnemyAI>().TakeDamage((int)finalDamage);
    }
}
