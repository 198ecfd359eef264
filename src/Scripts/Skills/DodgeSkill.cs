/*
 * Performs a dodge roll in the same way as a dash. Enabling it flags the player controller as
 * using a skill and records the inspector speed and duration. Update takes the first mouse raycast
 * hit on a moveable layer as a level target and sets isDodging. FixedUpdate then adds velocity
 * toward that target with a decaying speed and turns the player to face it in each step. The
 * object deactivates itself once the roll has decayed or dodgeTargetReached is set, and OnDisable
 * restores the recorded values and clears the flags.
 */
using UnityEngine;

public class DodgeSkill : MonoBehaviour
{
    private Transform playerTransform;

    [SerializeField]
    private RaycastHit _hit;

    private Vector3 clickPosition;

    private Vector3 targetDir;

    private Vector3 startPosition;

    [SerializeField]
    private float time;


    [Header("SkillValues")]

    [SerializeField]
    private float dodgeDuration;
    private float startDodgeDuration;
    [SerializeField]
    private float dodgeSpeed;
    private float startDodgeSpeed;

    [Header("Anim")]
    [SerializeField]
    private Animator playerAnim;

    private void Awake()
    {
        playerTransform = GameManager.instance.playerGo.transform;
        playerAnim = playerTransform.GetComponent<Animator>();
    }

    private void OnEnable()
    {
        GameManager.instance.playerController.skillSelected = true;
        GameManager.instance.playerController.dodgeTargetReached = false;
        GameManager.instance.playerController.isMoving = false;
        // These are recorded on enable so that OnDisable can undo the decay and countdown applied
        // during the roll.
        startDodgeSpeed = dodgeSpeed;
        startDodgeDuration = dodgeDuration;
        SoundManager.instance.PlaySound("DodgeRoll");
    }

    private void Update()
    {
        Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);

        if (!GameManager.instance.playerController.isDodging && Physics.Raycast(ray, out RaycastHit hit, 100, GameManager.instance.moveableLayers))
        {
            _hit = hit;

            startPosition = playerTransform.position;

            playerAnim.SetBool("isDodging", true);

            // Using the player's height for the target keeps the dodge direction horizontal.
            clickPosition = new Vector3(_hit.point.x, playerTransform.position.y, _hit.point.z);
            targetDir = (clickPosition - playerTransform.position).normalized;

            GameManager.instance.playerController.isDodging = true;
        }
    }

    private void FixedUpdate()
    {
        if (GameManager.instance.playerController.isDodging)
        {
            RotateAndDodgeTowardsPosition();

            // The facing is recomputed in every step from the player's current position toward the
            // fixed click point.
            Quaternion playerRotation = Quaternion.LookRotation(clickPosition - playerTransform.position);
            playerTransform.rotation = playerRotation;

            playerRotation.x = 0f;
            playerRotation.z = 0;
        }


        // The && binds tighter than ||, so this reads as (speed below 1 and duration used up) or
        // target reached.
        if (dodgeSpeed < 1f && dodgeDuration <= 0f || GameManager.instance.playerController.dodgeTargetReached)
        {
            gameObject.SetActive(false);
        }
    }

    private void OnDisable()
    {
        dodgeSpeed = startDodgeSpeed;
        dodgeDuration = startDodgeDuration;
        GameManager.instance.playerController.isDodging = false;
        GameManager.instance.playerController.skillSelected = false;
        GameManager.instance.playerController.clickPosition = playerTransform.position;
        playerAnim.SetBool("isDodging", false);
    }

    private void RotateAndDodgeTowardsPosition()
    {
        Vector3 dodgeDir = new Vector3(targetDir.x, 0, targetDir.z);

        // The rigidbody is looked up on each call, and the velocity is added to rather than
        // replaced.
        playerTransform.GetComponent<Rigidbody>().velocity += dodgeDir * dodgeSpeed * Time.deltaTime;
        // Speed loses 10 × deltaTime of itself per step, which is 20% at a 0.02 s step. For
        // example, a speed of 50 falls below 1 after 18 steps.
        dodgeSpeed -= dodgeSpeed * 10 * Time.deltaTime;
        dodgeDuration -= Time.deltaTime;
    }
}
