/*
 * Health holder that loses 25 per hit, both from ExplosionRange- or Skill-tagged trigger entries
 * and from Skill-tagged particle collisions. It destroys itself at zero or below. Example:
 * starting at 100, the fourth hit kills it.
 */
using UnityEngine;

public class CrabEnemy : MonoBehaviour
{
    public int _crabHealth = 100;

    public int crabHealth
    {
        get { return _crabHealth; }
        set { _crabHealth = value; }
    }

    private void OnTriggerEnter(Collider other)
    {
        //For explosion-Skill and CrystalLight-Skill
        if (other.gameObject.tag == ("ExplosionRange") || other.gameObject.tag == "Skill")
        {
            _crabHealth -= 25;

            if (_crabHealth <= 0)
            {
                Destroy(gameObject);
            }
        }
    }
    private void OnParticleCollision(GameObject other)
    {
        if (other.gameObject.tag == "Skill")
        {
            _crabHealth -= 25;

            if (_crabHealth <= 0)
            {
                Destroy(gameObject);
            }
        }
    }
}
