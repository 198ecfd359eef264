/*
 * Moves the shot along its local back axis by speed units every frame, and copies the boss's
 * poisonShotAttackDamage in Awake.
 */
using UnityEngine;

public class WizardShotMove : MonoBehaviour
{
    [SerializeField]
    private float speed = 0.1f;
    [SerializeField]
    public int swampBallDamage;


    private void Awake()
    {
        swampBallDamage = GameObject.Find("InfernalisBoss").GetComponent<WizardBossAi>().poisonShotAttackDamage;
    }

    // Update is called once per frame
    private void Update()
    {
        transform.Translate(Vector3.back * speed);
    }
}
