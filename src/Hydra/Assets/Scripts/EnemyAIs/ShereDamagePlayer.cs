/*
 * Reads the attack damage from the InfernalisBoss object's WizardBossAi once in Awake, then on
 * entering a Player-tagged collider applies that damage and plays an impact sound.
 */
using UnityEngine;

public class ShereDamagePlayer : MonoBehaviour
{
    [SerializeField] private int damage;

    private void Awake()
    {
        damage = GameObject.Find("InfernalisBoss").GetComponent<WizardBossAi>().attackDamage;
    }

    private void OnTriggerEnter(Collider other)
    {
        if(other.gameObject.tag == "Player")
        {
            GameManager.instance.playerStats.TakeDamage(damage);
            SoundManager.instance.PlayClipAtPosition("BossAttackImpact1", this.transform.position);
        }
    }
}
