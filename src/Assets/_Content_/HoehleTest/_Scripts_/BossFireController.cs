using UnityEngine;

public class BossFireController : MonoBehaviour
{
    [SerializeField] 
    private int fireDamage;

    void Awake()
    {
    }

    // If the player's game object collides with the particle system,
    // the player takes fire damage.
    private void OnParticleCollision(GameObject other)
    {
        // Deal damage immediately.
        if(other.gameObject.tag == "Player")
        {
            // Each collision event deals damage, so several particles hitting in one frame each
            // deal fireDamage.
            GameManager.instance.playerStats.TakeDamage(fireDamage);
        }
    }
}
