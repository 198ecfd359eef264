/*
 * Shared base for the boss state components. Awake caches the boss's agent, animator,
 * WizardBossAi, the player transform, the heal location, the heal effect and the shot spawn point.
 * Start then hides the heal effect.
 */
using UnityEngine;
using UnityEngine.AI;

public class WizStateAi : MonoBehaviour
{
    public NavMeshAgent agent;
    protected Transform playerTransform;
    public Transform bossTranform;
    protected Collider thisCollider;
    protected Transform thisTransform;
    protected PlayerController playerController;
    protected Rigidbody thisRigidbody;
    protected WizardBossAi wBA;
    protected Animator animator;
    public GameObject damageShere;
    public Transform healLocation;
    public Transform healEffect;
    public Transform attackShotLocation;
    [SerializeField]
    public GameObject poisonShotAttack;

    public int normalStoppingDistance = 3;

    private void Awake()
    {
        damageShere = transform.Find("InfernalisSkin/Attack001Sphere1").gameObject;
        wBA = GetComponent<WizardBossAi>();
        // The child at index 3 is used as the shot spawn point, so the boss's child order matters.
        attackShotLocation = transform.GetChild(3).GetComponent<Transform>();
        playerTransform = GameObject.FindGameObjectWithTag("Player").GetComponent<Transform>();
        bossTranform = GameObject.Find("InfernalisBoss").GetComponent<Transform>();
        agent = GameObject.Find("InfernalisBoss").GetComponent<NavMeshAgent>();
        animator = GameObject.Find("InfernalisSkin").GetComponent<Animator>();
        healEffect = GameObject.FindGameObjectWithTag("HealEffect").GetComponent<Transform>();
        healLocation = GameObject.FindGameObjectWithTag("BossHealLocation").GetComponent<Transform>();
    }
    private void Start()
    {
        // Hidden in Start rather than Awake because FindGameObjectWithTag only finds active
        // objects, and every component's Awake must locate the effect first.
        healEffect.transform.gameObject.SetActive(false);
    }
}
