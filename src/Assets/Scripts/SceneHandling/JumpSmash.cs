/*
 * Runs a leap-and-slam skill timed by two countdowns. OnEnable raises the global cooldown to 4.5,
 * points the camera at the player's hips and scales damage. Update keeps the effect at the hips
 * and switches animator states as particles finish. When animDuration ends, it reverses the
 * animation at rewindSpeed and enables the sphere trigger. The first trigger contact damages every
 * layerMask collider within the radius, with rising damage and staggered, pitched hit sounds. The
 * object disables itself after skillDuration passes -0.5 while the end particles are stopped, and
 * OnDisable restores the cooldown, camera and flags.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class JumpSmash : MonoBehaviour {

    [Header ("SkillValues")]
    [SerializeField]
    private float damage = 60f;

    [SerializeField]
    private float knockBackPower = 50f;
    [SerializeField]
    private float skillDuration = 5f;

    private float startSkillDuration = 5f;

    [SerializeField]
    private float animDuration = 5f;

    private float startAnimDuration = 5f;

    [SerializeField]
    private float hitSoundDelay = 0.2f;
    private Transform playerTransform;

    private Animator playerAnim;

    private SphereCollider thisCollider;

    private SkillActivation skillActivation;

    [SerializeField]
    private LayerMask layerMask;

    //values to spice up the gameplay
    //each enemy hit increases dmg over the range of the skill
    //dealing more dmg when only hitting one enemy should promote CC skills

    [SerializeField]
    private float damageIncreaseOnSingleTarget;
    [SerializeField]
    private float damageIncreasePerTarget;

    private float startDamage;

    private float startGlobalCooldown;

    /// <summary>
    /// Delay for the next hit sound. It grows by hitSoundDelay per target, so the hits sound one
    /// after another.
    /// </summary>
    private float hitSoundTimer;

    [Header ("Anim Stuff"), Range (-3f, -0.1f)]
    [SerializeField]
    private float rewindSpeed = -2f;

    [Header ("Particle Stuff")]
    [SerializeField]
    private Vector3 psOffset;
    private ParticleSystem ghostEffectPS;
    private ParticleSystem startForceFieldPS;
    private ParticleSystem hitForceFieldPS;
    private ParticleSystem endForceFieldPS;

    private bool skillAnimFinished;
    private Vector3 clickPosition;

    private Transform playerHips;

    [Header ("Camera")]
    private CameraController camController;

    private GameObject timeWarpShaderPlane;

    [Header ("Audio")]
    [SerializeField]
    private float pitchBaseLine = 1f;

    private void Awake () {

        skillActivation = GameObject.FindGameObjectWithTag ("SkillActivation").GetComponent<SkillActivation> ();

        ghostEffectPS = GetComponent<ParticleSystem> ();
        startForceFieldPS = transform.GetChild (1).GetComponent<ParticleSystem> ();
        hitForceFieldPS = transform.GetChild (2).GetComponent<ParticleSystem> ();
        endForceFieldPS = transform.GetChild (3).GetComponent<ParticleSystem> ();

        timeWarpShaderPlane = transform.GetChild (0).gameObject;

        playerTransform = GameManager.instance.playerGo.transform;
        playerHips = playerTransform.GetChild (1);
        thisCollider = GetComponent<SphereCollider> ();

        camController = Camera.main.GetComponent<CameraController> ();

        playerAnim = playerTransform.GetComponent<Animator> ();

    }

    private void OnEnable () {
        GameManager.instance.playerController.skillSelected = true;
        GameManager.instance.playerController.isUsingJumpSmash = true;
        startGlobalCooldown = skillActivation.GlobalCooldownProperty;
        // The previous global cooldown was saved just above so OnDisable can put it back.
        skillActivation.GlobalCooldownProperty = 4.5f;
        camController.target = playerHips;
        thisCollider.enabled = false;
        timeWarpShaderPlane.SetActive (false);
        SoundManager.instance.PlaySound ("JumpSmashCast");
        hitSoundTimer = 0f;
        pitchBaseLine = 1f;

        playerAnim.SetFloat ("Direction", 1);
        ghostEffectPS.Play (false);
        playerAnim.SetBool ("isUsingJumpSmashCast", true);
        startForceFieldPS.Play ();
        RotateToMouse ();
        transform.position = transform.TransformDirection (playerHips.position + psOffset);
        skillAnimFinished = false;

        startSkillDuration = skillDuration;
        startAnimDuration = animDuration;
        startDamage = damage;

        damage *= GameManager.instance.playerStats.SkillDamageMultiplier;

        // Both bonuses come from the already scaled damage. With damage 60, each extra target adds
        // 6, and a lone target gets a 120 bonus for a total of 180.
        damageIncreasePerTarget = damage / 10f;

        damageIncreaseOnSingleTarget = damage * 2f;

    }

    private void OnTriggerEnter (Collider other) {

        // Whatever entered the trigger, damage goes to everything this overlap query finds, not
        // only to other.
        Collider[] targets = Physics.OverlapSphere (transform.position, thisCollider.radius, layerMask);

        SoundManager.instance.StopPlaying ("JumpSmashCast");

        float tempDamage = 0;

        // Zero or one target counts as a single-target hit.
        if (targets.Length <= 1) {
            tempDamage = damage + damageIncreaseOnSingleTarget;
        } else {
            tempDamage = damage;
        }

        // With three targets and damage 60, the hits deal 60, 66 and 72. Their sounds are delayed
        // 0, 0.2 and 0.4 seconds, at pitches 1, 1.3 and 1.6.
        for (int i = 0; i < targets.Length; i++) {
            targets[i].GetComponent<EnemyAI> ().TakeDamage ((int) tempDamage);

            if (targets.Length >= 1) {
                tempDamage += damageIncreasePerTarget;
            }

            StartCoroutine (SoundManager.instance.PlayClipAtPositionWithDelayAndChangePitch ("JumpSmashHit", targets[i].transform.position, hitSoundTimer, pitchBaseLine));

            pitchBaseLine += hitSoundDelay * 1.5f;
            hitSoundTimer += hitSoundDelay;

            StartCoroutine (Knockback (targets[i].gameObject));

        }

        // Turning the trigger off after the first contact keeps the slam to one damage pass per
        // cast.
        thisCollider.enabled = false;

    }

    private void Update () {

        if(gameObject.activeSelf){
            GameManager.instance.playerController.skillSelected = true;
        }

        animDuration -= Time.deltaTime;
        skillDuration -= Time.deltaTime;

        transform.position = transform.TransformDirection (playerHips.position + psOffset);

        // Once the start force field finishes, while the animation countdown still runs, the
        // animator moves from the cast state to the jump state and the time-warp plane appears.
        if (!startForceFieldPS.isPlaying && animDuration >= 0) {
            playerAnim.SetBool ("isUsingJumpSmashCast", false);
            playerAnim.SetBool ("isUsingJumpSmash", true);

            timeWarpShaderPlane.SetActive (true);

        }

        //most make sure the range of hitsound until endforcefieldPS is played
        if (skillDuration <= -0.5 && !endForceFieldPS.isPlaying) {
            gameObject.SetActive (false);
        }

        // Fires while skillDuration is between 1.1 and 1.2 and the hit field is not playing. Its
        // duration and lifetime are a third of the remaining time (e.g. 1.15 / 3 ≈ 0.38), and its
        // size is 2.5 times the trigger radius.
        if (skillDuration <= 1.2f && skillDuration >= 1.1f && !hitForceFieldPS.isPlaying) {
            var main = hitForceFieldPS.main;
            main.duration = skillDuration / 3f;
            main.startLifetime = skillDuration / 3f;
            main.startSize = thisCollider.radius * 2.5f;
            hitForceFieldPS.Play ();
        }

        // From zero on, this starts the finish animation and the end particles. The isPlaying
        // check keeps them from restarting each frame while the particles run.
        if (skillDuration <= 0 && !endForceFieldPS.isPlaying) {

            playerAnim.SetBool ("isUsingJumpSmash", false);
            playerAnim.SetFloat ("Direction", 1.5f);
            playerAnim.SetBool ("isUsingJumpSmashCast", true);
            SoundManager.instance.PlaySound ("JumpSmashFinish");
            endForceFieldPS.Play ();

        }

        // skillAnimFinished makes this block run once. The negative Direction plays the jump
        // animation in reverse, and the trigger is enabled so OnTriggerEnter can fire.
        if (animDuration <= 0 && !skillAnimFinished) {
            playerAnim.SetBool ("isUsingJumpSmash", false);
            playerAnim.SetFloat ("Direction", rewindSpeed);
            playerAnim.SetBool ("isUsingJumpSmash", true);

            skillAnimFinished = true;
            thisCollider.enabled = true;
        }

    }

    private void OnDisable () {

        damage = startDamage;
        skillActivation.GlobalCooldownProperty = startGlobalCooldown;
        GameManager.instance.playerController.isUsingJumpSmash = false;
        GameManager.instance.playerController.skillSelected = false;
        playerAnim.SetBool ("isUsingJumpSmash", false);
        playerAnim.SetBool ("isUsingJumpSmashCast", false);
        GameManager.instance.playerGo.GetComponent<Collider> ().enabled = true;
        camController.target = playerTransform;
        skillDuration = startSkillDuration;
        thisCollider.enabled = false;
        animDuration = startAnimDuration;
        damage = startDamage;

    }

    /// <summary>
    /// The push direction runs from the collider's closest point to the enemy's position and is
    /// taken at hit time, with a 0.1 lift. The impulse lands one scaled second later, and the body
    /// turns kinematic again 0.1 real-time seconds after that.
    /// </summary>
    private IEnumerator Knockback (GameObject other) {
        Rigidbody enemyRB = other.GetComponent<Rigidbody> ();
        enemyRB.isKinematic = false;
        Vector3 tempForceDir = other.transform.position - other.GetComponent<Collider> ().ClosestPoint (transform.position);
        yield return new WaitForSeconds (1f);
        enemyRB.AddForce (new Vector3 (tempForceDir.x, 0.1f, tempForceDir.z).normalized * knockBackPower, ForceMode.Impulse);
        yield return new WaitForSecondsRealtime (0.1f);
        if (enemyRB != null) {
            enemyRB.isKinematic = true;
        }
    }

    private void RotateToMouse () {
        RaycastHit hit;
        Ray ray = Camera.main.ScreenPointToRay (Input.mousePosition);
        if (Physics.Raycast (ray, out hit, Mathf.Infinity)) {
            clickPosition = new Vector3 (hit.point.x, playerTransform.position.y, hit.point.z);
            Quaternion rot = Quaternion.LookRotation (clickPosition - playerTransform.position);
            playerTransform.rotation = rot;
            rot.x = 0;
            rot.z = 0;
        }
    }
}
