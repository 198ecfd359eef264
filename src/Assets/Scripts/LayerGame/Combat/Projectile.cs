/*
 * An enemy projectile that removes itself after 20 seconds or on contact. On hitting the player it
 * passes the shooter's damage to PlayerStats.TakeDamage and plays an impact sound. Touching the
 * Ground layer gives it another half second before it is removed.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class Projectile : MonoBehaviour
{
    private const string enemy = "Enemy";
    private const string player = "Player";
    private Rigidbody rb;
    private Transform target;
    private PlayerStats playerStats;

    public int damageOfEnemyWhoShotThisProctile = 0;
    // Start is called before the first frame update
    void Start()
    {
        rb = GetComponent<Rigidbody>();
        target = GameManager.instance.playerGo.transform;
        playerStats = GameManager.instance.playerStats.transform.GetComponent<PlayerStats>();
        Destroy(gameObject, 20f);
    }

    private void OnTriggerEnter(Collider other)
    {
        // Colliders tagged Enemy and ground contacts do not remove it here; anything else does.
        if (other.gameObject.tag != enemy && other.gameObject.layer != LayerMask.NameToLayer("Ground"))
        {
            Destroy(gameObject);
        }

        // An HP of zero means the player is already dead, so no further damage is applied.
        if (other.gameObject.tag == player && GameManager.instance.playerStats.HP != 0)
        {
            playerStats.TakeDamage(damageOfEnemyWhoShotThisProctile);
            SoundManager.instance.PlaySoundAlways("CrabProjectileImpact");
            Destroy(gameObject);
        }
        else if(other.gameObject.layer == LayerMask.NameToLayer("Ground"))
        {
            Destroy(gameObject,0.5f);
        }
    }
}
