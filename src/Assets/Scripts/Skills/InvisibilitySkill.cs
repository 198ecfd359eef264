/*
 * An invisibility skill that swaps the player's body material for this object's dissolve material
 * while active. OnEnable sets the controller's isInvisible flag, hides the weapon and aura, and
 * starts sneaking if the player is moving. OnDisable restores the body material, the flags and the
 * timers. Update repeats a fade cycle on the shader's "_cutoff" value and plays the particles at
 * the start of each cycle. It deactivates the skill when lifeTimeTimer runs out.
 */
using UnityEngine;
using UnityEngine.Rendering;

public class InvisibilitySkill : MonoBehaviour
{
    [SerializeField] Renderer playerRenderer;
    [SerializeField] Material playerMaterial;
    Transform playerTransform;
    [SerializeField] private float lifeTimeTimer, animTimer, startTimer;
    [SerializeField] private AnimationCurve fadeIn;
    [SerializeField] private float spawnEffectTime = 2f, pause = 1f;
    [SerializeField] GameObject Weapon, Aura;
    [SerializeField] Material PlayerBody;

    Animator playerAnim;
    Renderer _renderer;
    ParticleSystem ps;
    float timer;
    int shaderProperty;

    void Awake()
    {
        ps = transform.GetChild(0).GetComponent<ParticleSystem>();
        playerTransform = GameManager.instance.playerGo.transform;
        // The player's renderer must be on its first child.
        playerRenderer = playerTransform.GetChild(0).GetComponent<Renderer>();
        playerMaterial = playerRenderer.material;
        _renderer = GetComponent<Renderer>();
        playerAnim = GameManager.instance.playerGo.GetComponent<Animator>();
        // Caches the property ID so Update does not look up the name every frame.
        shaderProperty = Shader.PropertyToID("_cutoff");
        ps = GetComponentInChildren<ParticleSystem>();
        ps.Play();
    }

    void Update()
    {
        lifeTimeTimer -= Time.deltaTime;
        if (lifeTimeTimer <= 0) Die();

        // One cycle lasts spawnEffectTime + pause seconds. With 2 and 1, timer 1 evaluates the
        // curve at 0.5, values from 2 to 3 hold the curve at 1, and timer 3 restarts the cycle.
        if (timer < spawnEffectTime + pause)
        {
            timer += Time.deltaTime;
            _renderer.material.SetFloat(shaderProperty, fadeIn.Evaluate(Mathf.InverseLerp(0f, spawnEffectTime, timer)));
        }
        else
        {
            ps.Play();
            timer = 0f;
        }
        animTimer -= Time.deltaTime;
        // Sneaking stops 2 s after activation.
        if (animTimer <= 0f)
        {
            playerAnim.SetBool("IsSneaking", false);
        }

    }

    void Die()
    {
        this.gameObject.SetActive(false);
    }

    void OnEnable()
    {
        GameManager.instance.playerController.isInvisible = true;
        SoundManager.instance.PlaySound("Invisibility");
        // The player receives this renderer's material instance, so the cutoff values set in
        // Update show on the player's body.
        playerRenderer.material = _renderer.material;
        if (playerAnim.GetBool("isMoving"))
        {
            // The sneak animation starts only if the player was already moving when the skill
            // began.
            playerAnim.SetBool("IsSneaking", true);
        }
        animTimer = 2f;
        startTimer = lifeTimeTimer;
        Weapon.SetActive(false);
        Aura.SetActive(false);
    }

    void OnDisable()
    {
        GameManager.instance.playerController.isInvisible = false;
        playerAnim.SetBool("IsSneaking", false);
        // Restores the serialized body material, not the material cached in Awake.
        playerRenderer.material = PlayerBody;
        lifeTimeTimer = startTimer;
        Weapon.SetActive(true);
        Aura.SetActive(true);
    }
}
