/*
 * Teleports the player toward the mouse cursor while this effect object is active, using a
 * dissolve shader and particle bursts. OnEnable halts the player. Update aims at the cursor and
 * picks either a point at range or, when there is no ground ahead, the nearest ground collider.
 * FixedUpdate moves the rigidbody there once. After the first burst a second one plays at the new
 * spot; when it stops, the object deactivates itself and OnDisable returns control. The
 * controller's isTeleporting, skillSelected and clickPosition fields carry the state shared with
 * the player.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.Rendering;

public class TeleportSkill : MonoBehaviour
{
    [Header("Skillattributes")]
    [SerializeField] float tpDistance = 5f;
    /// <summary>
    /// Copied from tpDistance on every enable, because targeting may set the range to zero;
    /// OnDisable restores the range from this copy.
    /// </summary>
    float startTpDistance;
    [SerializeField] float spawnEffectTime = 2f;
    [SerializeField] float psDuration = 1f;
    [SerializeField] float pause = 1f;
    [SerializeField] bool tpTargetReached;
    [SerializeField] bool teleportOut;
    private Vector3 targetPosition;

    private Transform playerTransform;
    private Rigidbody playerRigidbody;
    [SerializeField] LayerMask whatIsGround;
    [SerializeField] LayerMask checkBeforeTpingThere;
    [SerializeField] AnimationCurve fadeIn;
    [SerializeField] AnimationCurve fadeOut;
    [SerializeField] Renderer playerRenderer;
    /// <summary>
    /// The player's own material, cached in Awake and put back on disable after the dissolve
    /// material has been swapped in.
    /// </summary>
    [SerializeField] Material playerMaterial;
    [SerializeField] Animator playerAnim;
    [SerializeField] RaycastHit _hit;

    ParticleSystem ps;
    float timer;
    int shaderProperty;
    bool fallOffMap;
    Vector3 fallOffMapPoint;
    private void Awake()
    {
        ps = transform.GetChild(0).GetComponent<ParticleSystem>();
        playerTransform = GameManager.instance.playerGo.transform;
        playerRigidbody = playerTransform.GetComponent<Rigidbody>();
        playerAnim = playerTransform.GetComponent<Animator>();
        playerRenderer = playerTransform.GetChild(0).GetComponent<Renderer>();
        playerMaterial = playerRenderer.material;
        shaderProperty = Shader.PropertyToID("_cutoff");

        var main = ps.main;
        main.duration = psDuration;
    }
    private void OnEnable()
    {
        fallOffMap = false;
        startTpDistance = tpDistance;
        GameManager.instance.playerController.isMoving = false;
        playerAnim.SetBool("isMoving", false);
        playerAnim.SetBool("isTeleporting", true);
        ps.Stop();
        timer = 0;
        transform.position = playerTransform.position;
        playerRigidbody.velocity = Vector3.zero;
        GameManager.instance.playerController.skillSelected = true;
        teleportOut = false;
        tpTargetReached = false;
        SoundManager.instance.PlaySound("Teleport");
        GameManager.instance.playerController.clickPosition = playerTransform.position;
    }
    void Update()
    {
        if (GameManager.instance.playerController.isTeleporting)
        {
            // The timer stops at spawnEffectTime + pause, which is 3 seconds with the defaults.
            // Both fade curves read the timer through InverseLerp over 0..spawnEffectTime, so
            // their input stays at 1 after 2 seconds.
            if (timer < spawnEffectTime + pause) timer += Time.deltaTime;
            playerRenderer.material.SetFloat(shaderProperty, fadeIn.Evaluate(Mathf.InverseLerp(0, spawnEffectTime, timer)));
        }
        // Targeting repeats each frame until FixedUpdate makes the move. The cursor point is
        // flattened to the player's height so that the jump stays horizontal.
        if (!tpTargetReached && Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out var hit, Mathf.Infinity))
        {
            _hit = hit;
            targetPosition = new(_hit.point.x, playerTransform.position.y, _hit.point.z);
            Debug.DrawLine(playerTransform.position + Vector3.up * 5f, TPRangeScaledPoint(playerTransform.position, targetPosition, tpDistance), Color.red, 5f);
            // Ground check: a 10 unit ray from 3 units above the player, aimed at the landing
            // point and tilted down by 3 units.
            if (Physics.Raycast(playerTransform.position + Vector3.up * 3, (TPRangeScaledPoint(playerTransform.position, targetPosition, tpDistance) - playerTransform.position + Vector3.down * 3).normalized, 10, whatIsGround))
            {
                // Anything on checkBeforeTpingThere within 5 units above the landing point sets
                // the range to zero, and TPRangeScaledPoint then returns the player's own
                // position.
                if (!Physics.Linecast(TPRangeScaledPoint(playerTransform.position, targetPosition, tpDistance), TPRangeScaledPoint(playerTransform.position, targetPosition, tpDistance) + Vector3.up * 5, checkBeforeTpingThere))
                {
                    tpDistance = startTpDistance;
                    targetPosition = new(_hit.point.x, playerTransform.position.y, _hit.point.z);
                }
                else
                {
                    tpDistance = 0f;
                    targetPosition = new(_hit.point.x, playerTransform.position.y, _hit.point.z);
                }
            }
            else
            {
                tpDistance = startTpDistance;
                // With no ground ahead, the destination becomes the centre of the in-range ground
                // collider whose transform lies closest to the cursor point. At least one ground
                // collider must lie within tpDistance of the player.
                var arrayOfPoints = Physics.OverlapSphere(playerTransform.position, tpDistance, whatIsGround);
                fallOffMap = true;
                List<Collider> closest = arrayOfPoints.OrderBy(hit => Vector3.Distance(hit.transform.position, targetPosition)).ToList();
                fallOffMapPoint = new(closest[0].bounds.center.x, playerTransform.position.y, closest[0].bounds.center.z);
            }
            ps.Play();
            GameManager.instance.playerController.isTeleporting = true;
            ps.transform.position = playerTransform.position;
            // The player wears this object's material while teleporting, and _cutoff is animated
            // on it.
            playerRenderer.material = GetComponent<Renderer>().material;
            var rotation = Quaternion.LookRotation(targetPosition - playerTransform.position);
            playerTransform.rotation = rotation;
            rotation.x = 0;
            rotation.z = 0;
        }
        if (GameManager.instance.playerController.isTeleporting)
        {
            GameManager.instance.playerController.skillSelected = true;
            // Once the first burst has fully stopped, a second burst plays at the player's new
            // position and the fade out begins.
            if (ps.isStopped && !teleportOut)
            {
                teleportOut = true;
                ps.transform.position = playerTransform.position;
                psDuration = 3;
                ps.Play();
            }
            if (teleportOut)
            {
                playerRenderer.material.SetFloat(shaderProperty, fadeOut.Evaluate(Mathf.InverseLerp(0, spawnEffectTime, timer)));
            }
        }
    }
    private void FixedUpdate()
    {
        // There is exactly one move per teleport: tpTargetReached then blocks both branches here
        // and the targeting in Update.
        if (GameManager.instance.playerController.isTeleporting && !teleportOut && !tpTargetReached && !fallOffMap)
        {
            playerRigidbody.MovePosition(TPRangeScaledPoint(playerTransform.position, targetPosition, tpDistance));
            tpTargetReached = true;
        }
        if (GameManager.instance.playerController.isTeleporting && !teleportOut && !tpTargetReached && fallOffMap)
        {
            playerRigidbody.MovePosition(fallOffMapPoint);
            tpTargetReached = true;
        }
        // Deactivating the object triggers OnDisable, which ends the teleport.
        if (teleportOut && ps.isStopped)
        {
            gameObject.SetActive(false);
        }
    }

    private void OnDisable()
    {
        tpDistance = startTpDistance;
        playerRenderer.material = playerMaterial;
        GameManager.instance.playerController.isTeleporting = false;
        GameManager.instance.playerController.skillSelected = false;
        GameManager.instance.playerController.clickPosition = playerTransform.position;
        playerAnim.SetBool("isTeleporting", false);
    }
    /// <summary>
    /// Returns the point exactly distance along the line from start toward end, wherever the cursor
    /// is. With start (0,0,0), end (2,0,0) and distance 5, the result is (5,0,0). Equal points
    /// normalise to zero and give back start.
    /// </summary>
    Vector3 TPRangeScaledPoint(Vector3 start, Vector3 end, float distance)
    {
        return distance * Vector3.Normalize(end - start) + start;
    }
}
