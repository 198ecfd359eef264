/*
 * Moves a fireball a fixed step each frame along its local back axis, taking its damage from the
 * boss object found by name.
 */
using UnityEngine;

public class FireBallController : MonoBehaviour
{
    [SerializeField]
    private float speed = 0.1f;
    [SerializeField] 
    public int fireBallDamage;

    private void Awake()
    {
        fireBallDamage = GameObject.Find("InfernalisBoss").GetComponent<WizardBossAi>().fireBallAttackDamage;
    }

    // Update is called once per frame
    void Update()
    {
        transform.Translate(Vector3.back * speed);
    }
}
