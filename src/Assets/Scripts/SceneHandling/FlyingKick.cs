/*
 * Drives a dash skill. While this object is active it pushes the player's Rigidbody forward each
 * physics step, follows a tagged anchor point on the player, and damages and knocks back enemies
 * whose trigger it enters. OnEnable turns the player toward the mouse hit point, sets controller
 * flags and scales damage by the stat multiplier after saving the base values. OnDisable restores
 * those values and flags, so each activation starts from the same numbers. The skill ends when the
 * countdown in Update reaches zero, or when an obstacle collision zeroes that countdown.
 */
using UnityEngine;

public class FlyingKick : MonoBehaviour {
    [Header ("SkillValues")]
    [SerializeField]
    private float damage = 50f;

    [SerializeField]
    private float skillDuration = 5f;
    [SerializeField]
    private float kickSpeed = 5f;

    [SerializeField]
    private float knockBackForce = 5f;


    private Transform playerTransform;
    private Transform playerSkillTransform;

    private Animator playerAnim;

    private Rigidbody playerRb;

    private float startDamage;
    private float startSkillDuration;

    private Vector3 clickPosition;

    private ParticleSystem ps;

    /// <summary>
    /// Caches player parts through GameManager.instance, so that singleton must already be
    /// assigned. The particle duration and lifetime are set 0.3 seconds shorter than the serialized
    /// skillDuration, e.g. 5 → 4.7.
    /// </summary>
    private void Awake () {
        playerRb = GameManager.instance.playerGo.GetComponent<Rigidbody> ();
        playerTransform = GameManager.instance.playerGo.transform;
        playerAnim = GameManager.instance.playerGo.transform.GetComponent<Animator> ();
        playerSkillTransform = GameObject.FindGameObjectWithTag ("FlyingKickPosition").transform;

        ps = transform.GetChild (0).GetComponent<ParticleSystem> ();
        var main = ps.main;

        main.duration = skillDuration - 0.3f;
        main.startLifetime = skillDuration - 0.3f;

    }

    private void OnEnable () {
        // Collisions between layers 6 and 11 stay off for the skill's lifetime, and OnDisable
        // turns them back on.
        Physics.IgnoreLayerCollision (6, 11, true);
        transform.position = playerSkillTransform.position;
        GameManager.instance.playerController.skillSelected = true;
        GameManager.instance.playerController.isFlyKicking = true;
        GameManager.instance.playerController.isMoving = false;
        ps.Play ();
        // RotateToMouse turns the player itself, and the skill then copies the rotation of the
        // anchor's parent.
        RotateToMouse ();
        transform.rotation = playerSkillTransform.parent.rotation;
        playerAnim.SetBool ("isUsingFlyingKick", true);

        // Base values are saved before scaling so OnDisable can undo both the multiplier and the
        // countdown. Without this, each use would multiply the already scaled damage again.
        startSkillDuration = skillDuration;
        startDamage = damage;

        damage *= GameManager.instance.playerStats.SkillDamageMultiplier;
    }

    private void Update () {

        skillDuration -= Time.deltaTime;
        if (skillDuration <= 0) {
            gameObject.SetActive (false);
        }

        // Matches the particles' velocity over lifetime to the player's current velocity, so the
        // effect travels with the dash.
        if (ps.isPlaying) {
            var velLifetMod = ps.velocityOverLifetime;
            velLifetMod.x = playerRb.velocity.x;
            velLifetMod.y = playerRb.velocity.y;
            velLifetMod.z = playerRb.velocity.z;
        }

    }

    private void FixedUpdate () {
        // Snaps to the anchor each physics step before force is added.
        transform.position = playerSkillTransform.position;
        FlyingKickMovement ();
    }

    private void OnTriggerEnter (Collider other) {
        if (other.CompareTag ("Enemy")) {

            if (!ps.isPlaying) {
                ps.Play ();
            }

            // Damage is truncated to int, e.g. 50 × 1.25 = 62.5 → 62.
            other.GetComponent<EnemyAI> ().TakeDamage ((int) damage);

            SoundManager.instance.PlaySoundAlways ("FlyingKick");

            // The knockback coroutine runs on the enemy's EnemyAI rather than on this object, so
            // deactivating the skill does not stop it.
            other.GetComponent<EnemyAI> ().StartCoroutine (AddForceToEnemy (other));

        }
    }

    private void OnCollisionEnter (Collision collision) {
        if (collision.transform.CompareTag ("WhatIsObstacle")) {
            // Zeroing the countdown lets the next Update deactivate the skill.
            skillDuration = 0;
        }
    }

    /// <summary>
    /// The enemy is made non-kinematic so the impulse takes effect. After 0.15 real-time seconds it
    /// is made kinematic again, but only if the Rigidbody still exists.
    /// </summary>
    private System.Collections.IEnumerator AddForceToEnemy (Collider other) {
        Rigidbody enemyRB = other.GetComponent<Rigidbody> ();
        enemyRB.isKinematic = false;
        enemyRB.AddExplosionForce (knockBackForce, playerSkillTransform.position, 2f, 0f, ForceMode.Impulse);
        yield return new WaitForSecondsRealtime (0.15f);
        if (enemyRB != null) {
            enemyRB.isKinematic = true;
        }
    }

    /// <summary>
    /// Raycasts from the mouse and flattens the hit point to the player's height, so LookRotation
    /// gives a turn about the vertical axis only. With no hit, the player keeps its rotation.
    /// </summary>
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

    private void FlyingKickMovement () {
        // Inside FixedUpdate, Time.deltaTime equals the fixed step. With a 0.02 step, for example,
        // the force is 5 × 0.02 = 0.1 per step along the player's forward.
        playerRb.AddForce (playerTransform.forward * kickSpeed * Time.deltaTime, ForceMode.Force);
    }

    private void OnDisable () {
        Physics.IgnoreLayerCollision (6, 11, false);
        damage = startDamage;
        skillDuration = startSkillDuration;
        playerAnim.SetBool ("isUsingFlyingKick", false);
        GameManager.instance.playerController.isFlyKicking = false;
        GameManager.instance.playerController.skillSelected = false;
        // Sets the controller's click target to where the player now stands.
        GameManager.instance.playerController.clickPosition = playerTransform.position;
    }
}
