/*
 * Runs one dash each time its object is enabled. On enable it turns off collisions between layers
 * 6 and 11, flags the shared player controller as busy and starts the sound, animation and
 * particles. Update waits for the first mouse raycast that hits a moveable layer, stores a level
 * direction toward that point and sets isDashing. FixedUpdate then pushes the player's rigidbody
 * along that direction with a decaying speed until the duration runs out or dashTargetReached is
 * set, and then the object deactivates itself. OnDisable puts back the speed and duration captured
 * on enable and clears the controller flags.
 */
using UnityEngine;
using UnityEngine.AI;

public class DashSkill : MonoBehaviour
{
    private Transform playerTransform;
    private Collider playerCollider;
    private Rigidbody playerRb;

    [SerializeField]
    private float dashDuration = 1f;

    [Header("SkillValues")]
    [SerializeField]
    private float dashSpeed = 200;

    [SerializeField]
    private RaycastHit _hit;

    private Vector3 clickPosition;

    private Vector3 targetDir;

    private Vector3 startPosition;

    private ParticleSystem ps;

    [SerializeField]
    private float time;

    private float startDashDuration;
    private float startDashSpeed;


    [Header("Anim")]

    [SerializeField]
    private Animator playerAnim;

    private void Awake()
    {
        playerTransform = GameManager.instance.playerGo.transform;
        playerCollider = playerTransform.GetComponent<Collider>();
        playerAnim = playerTransform.GetComponent<Animator>();
        playerRb = playerTransform.GetComponent<Rigidbody>();

        ps = GetComponent<ParticleSystem>();

        ps.Stop();

        ParticleSystem.MainModule main = ps.main;
        // MainModule is a struct view onto the particle system, so assigning through this copy
        // still changes the system's duration.
        main.duration = dashDuration;
    }



    private void OnEnable()
    {
        Physics.IgnoreLayerCollision(6, 11, true);
        GameManager.instance.playerController.skillSelected = true;
        GameManager.instance.playerController.dashTargetReached = false;
        GameManager.instance.playerController.isMoving = false;
        SoundManager.instance.PlaySound("Dash");
        playerAnim.SetBool("isDashing", true);
        playerRb.velocity = Vector3.zero;
        ps.Play();
        // These are captured so that OnDisable can undo the decay that Dash applies to dashSpeed
        // and the countdown of dashDuration.
        startDashSpeed = dashSpeed;
        startDashDuration = dashDuration;
    }

    private void Update()
    {
        Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);


        // Only the first raycast hit after enabling sets the target. Once isDashing is true, later
        // mouse positions are ignored for the rest of this dash.
        if (!GameManager.instance.playerController.isDashing)
        {
            if (Physics.Raycast(ray, out RaycastHit hit, 100, GameManager.instance.moveableLayers))
            {
                _hit = hit;

                startPosition = playerTransform.position;

                playerAnim.SetBool("isDashing", true);

                // The click point keeps the player's own height, so both targetDir and the
                // rotation in Rotate stay horizontal.
                clickPosition = new Vector3(_hit.point.x, playerTransform.position.y, _hit.point.z);
                targetDir = (clickPosition - playerTransform.position).normalized;

                

                GameManager.instance.playerController.isDashing = true;

                Rotate();
            }
        }
    }

    private void FixedUpdate()
    {
        if (GameManager.instance.playerController.isDashing && !GameManager.instance.playerController.dashTargetReached)
        {
            Dash();
        }


        // Zeroing the duration when the target flag is set makes the check below end the dash in
        // this same physics step.
        if (GameManager.instance.playerController.dashTargetReached)
        {
            GameManager.instance.playerController.isDashing = false;
            GameManager.instance.playerController.skillSelected = false;
            dashDuration = 0f;
        }



        // This is the single exit of a dash. It restores collisions, stops the motion and effects,
        // and deactivates the object, which runs OnDisable.
        if (dashDuration <= 0f)
        {
            Physics.IgnoreLayerCollision(6, 11, false);

            GameManager.instance.playerController.dashTargetReached = true;
            playerRb.velocity = Vector3.zero;

            ps.Stop();
            SoundManager.instance.StopPlaying("Dash");

            gameObject.SetActive(false);
        }
    }

    private void OnDisable()
    {
        dashSpeed = startDashSpeed;
        dashDuration = startDashDuration;

        Physics.IgnoreLayerCollision(6, 11, false);
        GameManager.instance.playerController.dashTargetReached = false;
        GameManager.instance.playerController.isDashing = false;
        GameManager.instance.playerController.skillSelected = false;
        // Resets the controller's stored click position to where the player now stands.
        GameManager.instance.playerController.clickPosition = playerTransform.position;
        playerAnim.SetBool("isDashing", false);

    }

    private void Rotate()
    {
        // LookRotation gives the facing toward the level click point. Because clickPosition shares
        // the player's y, the rotation has no tilt.
        Quaternion playerRotation = Quaternion.LookRotation(clickPosition - playerTransform.position);
        playerTransform.rotation = playerRotation;

        playerRotation.x = 0f;
        playerRotation.z = 0;
    }

    private void Dash()
    {
        Vector3 dashDir = new Vector3(targetDir.x, 0, targetDir.z);

        // Velocity is added to, not set, in each physics step. dashSpeed loses 10 × fixedDeltaTime
        // of itself per step, which is 20% at a 0.02 s step, so a speed of 200 pushes with 200,
        // 160, 128 and so on.
        playerRb.velocity += dashDir * dashSpeed * Time.fixedDeltaTime;
        dashSpeed -= dashSpeed * 10 * Time.fixedDeltaTime;
        // Inside FixedUpdate, Time.deltaTime returns the fixed step, so the duration counts down
        // in physics time.
        dashDuration -= Time.deltaTime;
    }




}
