/*
 * Deals the linked CrystalRain's unscaled damage every physics step to each object on the Enemy
 * layer that stays inside this trigger, through its SkeletonAI component.
 */
using UnityEngine;

public class CrystallDamageShereScript : MonoBehaviour
{
    [SerializeField]private CrystalRain crystalRain;

    void OnTriggerStay(Collider other)
    {
            if (other.gameObject.layer == LayerMask.NameToLayer("Enemy"))
            {
                DamageOverTime(other);
            }
    }

    protected virtual void DamageOverTime(Collider other)
    {
        other.GetComponent<SkeletonAI>().TakeDamage(crystalRain.damage);
    }
}
