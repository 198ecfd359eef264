/*
 * Casts an ice projectile in phases driven by two countdowns. While animDuration runs, the magic
 * orb in the left hand tints toward blue. When it hits zero, the orb is unparented, and
 * FixedUpdate moves the sphere toward the mouse target while the orb copies its velocity. Once the
 * orb is within 0.2 of the target, it is reattached to the hand and its colors fade back. Past
 * skillDuration -1 the particles switch to a burst, and at -6 the object disables. Particle hits
 * on enemies deal damage and apply a timed slow, and OnDisable restores base values.
 */
using UnityEngine;
using UnityEngine.AI;
using System.Collections;

public class IceSphere : PoisionCloud {

    /// <summary>
    /// This is the percentage of speed an enemy keeps, not the amount removed: 80 multiplies the
    /// enemy's speed by 0.8.
    /// </summary>
    [SerializeField]
    private float slowAmount = 80f;

    [SerializeField]
    private float slowDuration = 3f;

    [SerializeField]
    private float rotationSpeed = 400f;

    [Header ("IceValues")]
    [SerializeField]
    private bool iceSpherePosSet;
    [SerializeField]
    private bool iceSphereDeployed;


    private Rigidbody iceSphereRb;

    private Transform iceSphereBall;

    private bool playSound;

    /// <summary>
    /// Fills inherited fields. The light color and fresnel color read here are what the orb fades
    /// back to after deployment.
    /// </summary>
    private void Awake () {
        playerTransform = GameManager.instance.playerGo.transform;
        playerAnim = playerTransform.GetComponent<Animator> ();

        magicOrbRb = GameObject.FindGameObjectWithTag ("MagicAuraHolder").GetComponent<Rigidbody> ();
        iceSphereRb = GetComponent<Rigidbody> ();

        magicOrbLight = magicOrbRb.transform.GetChild (0).GetChild (0).GetComponent<Light> ();

        ps = GetComponent<ParticleSystem> ();

        lefthand = GameObject.FindGameObjectWithTag ("LeftHand");

        magicOrbStartColor = magicOrbLight.color;

        thisCol = GetComponent<Collider> ();

        iceSphereBall = transform.GetChild (2).transform;

        magicOrbPsRenderer = magicOrbRb.transform.GetChild (0).GetComponent<ParticleSystemRenderer> ();

        magicOrbShaderMaterialFresnelStartColor = magicOrbPsRenderer.material.GetColor ("_FresnelColor");

        // Duration is set while the system is stopped, because a ParticleSystem's main duration
        // cannot be changed while it plays.
        ps.Stop ();
        var main = ps.main;
        main.duration = skillDuration;

    }

    private void OnEnable () {
        iceSphereDeployed = false;
        iceSpherePosSet = false;
        playSound = false;
        // The collider stays off until FixedUpdate first places the sphere at the orb.
        thisCol.enabled = false;
        ps.Stop ();

        //shoudnt be needed but cant hurt

        magicOrbRbStartPos = Vector3.zero;
        magicOrbRbStartRot = Quaternion.Euler (Vector3.zero);
        GameManager.instance.playerController.skillSelected = true;

        playerAnim.SetBool ("isUsingIceSphere", true);
        orbReachedTarget = false;
        RotateToMouse ();

        iceSphereBall.gameObject.SetActive (true);

        // Base values are saved before scaling so OnDisable can reset them, which means both
        // damage values are multiplied only once per activation.
        startSkillDuration = skillDuration;
        startAnimDuration = animDuration;
        startDamage = damage;
        startDamageOverTime = damageOverTime;

        damage *= GameManager.instance.playerStats.SkillDamageMultiplier;
        damageOverTime *= GameManager.instance.playerStats.SkillDamageMultiplier;

    }

    private void Update () {

        animDuration -= Time.deltaTime;
        if (iceSphereDeployed) {

            ChangeOrbLightColor (magicOrbLight.color, magicOrbStartColor, 1f * Time.deltaTime);
            ChangeOrbMaterialFresnelColor (magicOrbPsRenderer.material.GetColor ("_FresnelColor"), magicOrbShaderMaterialFresnelStartColor, 1f * Time.deltaTime);
        }
        // isIceSphere acts as a latch, so the release block runs only on the first frame at or
        // below zero. OnDisable clears the latch.
        if (animDuration <= 0 && !GameManager.instance.playerController.isIceSphere) {
            GameManager.instance.playerController.isIceSphere = true;
            GameManager.instance.playerController.skillSelected = false;
            GameManager.instance.playerController.clickPosition = playerTransform.position;
            playerAnim.SetBool ("isUsingIceSphere", false);
            ConvertOrbToProjectile ();

        }
        if (animDuration >= 0) {
            //it gets called the second animduration runs out but this shouldnt be a problem since the bool shouldnt be changed to false while we are in this state
            GameManager.instance.playerController.skillSelected = true;

            // Passes blue as the goal with a step of 0.5 × deltaTime. The deployed branch above
            // passes the start colors with twice that step.
            ChangeOrbLightColor (magicOrbLight.color, Color.blue, 0.5f * Time.deltaTime);
            ChangeOrbMaterialFresnelColor (magicOrbPsRenderer.material.GetColor ("_FresnelColor"), Color.blue, 0.5f * Time.deltaTime);

        }

        // skillDuration counts down from the start of the cast independently of animDuration, so
        // the -1 and -6 thresholds are measured from activation.
        skillDuration -= Time.deltaTime;

        // After the orb has returned and skillDuration passes -1, the ball mesh hides and
        // continuous emission is replaced by one 30-particle burst. This block repeats each frame
        // until -6.
        if (orbReachedTarget && skillDuration <= -1f) {
            iceSphereBall.gameObject.SetActive (false);
            var shape = ps.shape;
            shape.arcMode = ParticleSystemShapeMultiModeValue.BurstSpread;
            var emmisionModule = ps.emission;
            emmisionModule.rateOverTime = 0;
            ps.emission.SetBursts (new ParticleSystem.Burst[] {
                new ParticleSystem.Burst (0.0f, 30, 0, 0.5f)
            });

        }

        // SetActive(false) runs OnDisable at once, which restores the shape and rate. The next
        // line then replaces the single burst with the one used by the next cast.
        if (skillDuration <= -6f) {
            gameObject.SetActive (false);
            ps.emission.SetBursts (new ParticleSystem.Burst[] {
                new ParticleSystem.Burst (20, 20, 0, 0.02f)
            });
        }

    }

    private void FixedUpdate () {

        // The cast sound plays once, when animDuration falls to 2 seconds. playSound is reset on
        // each OnEnable.
        if (animDuration <= 2f && !playSound) {
            playSound = true;
            SoundManager.instance.PlaySound ("IceSphereCast");
        }

        if (animDuration <= 0) {

            //direction to the target for the ice sphere
            Vector3 direction = (targetPosition + new Vector3 (0, targetOffsetY, 0) - transform.position);
            direction.Normalize ();

            // Distance is measured horizontally by giving the target the orb's own y. At 0.2 or
            // closer, the orb counts as arrived.
            if (Vector3.Distance (magicOrbRb.transform.position, new Vector3 (targetPosition.x, magicOrbRb.transform.position.y, targetPosition.z)) >= 0.2f && !orbReachedTarget) {

                if (!ps.isPlaying) {
                    ps.Play ();
                }

                // The orb follows the sphere by copying its velocity, which was set in the
                // previous physics step.
                magicOrbRb.velocity = iceSphereRb.velocity;

            } else if (!orbReachedTarget) {

                orbReachedTarget = true;

            }

            // The sphere moves only once the orb is more than 0.4 from the player. On that first
            // step it jumps to the orb's position and enables its collider.
            if (Vector3.Distance (playerTransform.position, magicOrbRb.transform.position) > 0.4f) {

                if (!iceSpherePosSet) {
                    transform.position = magicOrbRb.transform.position;
                    iceSpherePosSet = true;

                    thisCol.enabled = true;

                }

                iceSphereBall.Rotate (Vector3.up * (rotationSpeed * Time.deltaTime));
                // The vertical part of the direction is dropped so the sphere travels flat, at the
                // inherited magicOrbSpeed.
                iceSphereRb.velocity = new Vector3 (direction.x, 0, direction.z) * magicOrbSpeed;

            }

            if (orbReachedTarget && !iceSphereDeployed) {
                TurnOrbBackToPlayer ();
            }

        }

    }

    /// <summary>
    /// Runs when this object's particles hit something. A slow starts only if the enemy is not
    /// already slowed, so slows do not stack, while damage applies on every hit.
    /// </summary>
    private void OnParticleCollision (GameObject other) {
        if (other.gameObject.layer == LayerMask.NameToLayer ("Enemy")) {

            if(!other.GetComponent<EnemyAI>().isSlowed){
            // The slow runs on GameManager, so it continues after this skill object is disabled.
            GameManager.instance.StartCoroutine (ApplySlow (other, slowAmount, slowDuration));
            }
            DealDamage (other);

            SoundManager.instance.PlaySoundAlways("IceSphereImpact");
        }
    }

    private void DealDamage (GameObject other) {
        other.GetComponent<EnemyAI> ().TakeDamage ((int) damage);
    }

    /// <summary>
    /// Multiplies NavMeshAgent speed by slowamout/100, then divides it back after slowduration
    /// real-time seconds. For example, 3.5 × 0.8 = 2.8, then 2.8 / 0.8 = 3.5.
    /// </summary>
    private IEnumerator ApplySlow (GameObject other, float slowamout, float slowduration) {

        NavMeshAgent navagent = other.GetComponent<NavMeshAgent> ();

        navagent.speed *= (slowamout / 100);
        other.GetComponent<EnemyAI> ().isSlowed = true;

        yield return new WaitForSecondsRealtime (slowduration);

        //in case the enemy died before the slow ended
        if (navagent != null) {
            navagent.speed /= (slowamout / 100);
            other.GetComponent<EnemyAI> ().isSlowed = false;
        }

        yield return null;

    }

    /// <summary>
    /// Unparenting lets the orb move in world space under its own Rigidbody.
    /// </summary>
    private void ConvertOrbToProjectile () {
        iceSphereRb.isKinematic = false;

        magicOrbRb.transform.SetParent (null);

        magicOrbRb.isKinematic = false;

    }

    /// <summary>
    /// Setting iceSphereDeployed stops FixedUpdate from calling this again and starts the color
    /// fade-back in Update.
    /// </summary>
    private void TurnOrbBackToPlayer () {
        iceSphereDeployed = true;

        magicOrbRb.isKinematic = true;
        iceSphereRb.isKinematic = true;

        magicOrbRb.transform.SetParent (lefthand.transform);

        magicOrbRb.transform.localPosition = magicOrbRbStartPos;

        magicOrbRb.transform.localRotation = magicOrbRbStartRot;

    }

    private void RotateToMouse () {
        RaycastHit hit;
        Ray ray = Camera.main.ScreenPointToRay (Input.mousePosition);
        if (Physics.Raycast (ray, out hit, Mathf.Infinity)) {
            // Stores the target flattened to the player's height. FixedUpdate later raises it by
            // targetOffsetY.
            targetPosition = new Vector3 (hit.point.x, playerTransform.position.y, hit.point.z);
            Quaternion rot = Quaternion.LookRotation (targetPosition - playerTransform.position);
            playerTransform.rotation = rot;
            rot.x = 0;
            rot.z = 0;
        }
    }

    private void OnDisable () {

        var shape = ps.shape;
        shape.arcMode = ParticleSystemShapeMultiModeValue.Loop;
        var emmisionModule = ps.emission;
        emmisionModule.rateOverTime = 15;

        // Parks the inactive sphere at height 200.
        transform.position = new Vector3 (0, 200, 0);

        damage = startDamage;
        damageOverTime = startDamageOverTime;
        skillDuration = startSkillDuration;
        animDuration = startAnimDuration;
        iceSphereDeployed = false;
        orbReachedTarget = false;

        iceSpherePosSet = false;

        // Clearing isIceSphere re-arms the release block in Update for the next cast.
        GameManager.instance.playerController.isIceSphere = false;
    }
}
