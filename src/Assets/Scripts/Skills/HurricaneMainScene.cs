/*
 * A continuous version of the kick for the main scene. Start hides the sword and starts the kick
 * animation, and nothing turns them back. Each frame it keeps the spell on the particle anchor and
 * slowly turns the "Directional Light". Enemies entering the trigger play the hit particles and
 * are knocked back. Enemies leaving it are made kinematic again.
 */
using UnityEngine;

public class HurricaneMainScene : MonoBehaviour
{
    [SerializeField] GameObject lightObject;
    [SerializeField] GameObject spellPrefab;
    [SerializeField] int throwForce;
    [SerializeField] GameObject Particle;
    [SerializeField] GameObject player;
    Animator playerAnim;
    [SerializeField] ParticleSystem ps;
    [SerializeField] GameObject sword;
    float addingNum;
    void Start()
    {
        sword.SetActive(false);
        playerAnim = player.GetComponent<Animator>();
        spellPrefab.transform.position = Particle.transform.position;
        playerAnim.SetBool("isUsingKick", true);
        // Looks up the light by name, replacing any inspector value. A light with that name must
        // exist.
        lightObject = GameObject.Find("Directional Light");
    }

    public virtual void Update()
    {
        spellPrefab.transform.position = Particle.transform.position;
        addingNum++;
        // addingNum grows by 1 per frame, so the target X angle rises by 1/30 degree each frame.
        // After 300 frames the target is 10 degrees.
        Quaternion rotationX = Quaternion.Euler(addingNum / 30, -30, 0);
        // Slerp by Time.deltaTime moves the light only part of the way each frame, so it trails
        // the target angle smoothly.
        lightObject.transform.rotation = Quaternion.Slerp(lightObject.transform.rotation, rotationX, Time.deltaTime);
    }

    public virtual void DoKnockback(Collider other)
    {
        if (other.GetComponent<Rigidbody>() != null)
        {
            // Physics forces affect only non-kinematic bodies, so kinematic is turned off before
            // pushing.
            other.GetComponent<Rigidbody>().isKinematic = false;
            // Points from the enemy collider's closest point to this object toward the enemy's
            // pivot, which pushes the enemy away.
            Vector3 direction = other.transform.position - other.GetComponent<Collider>().ClosestPoint(transform.position);
            // The Y value is replaced with 0.1 before normalizing, so the push is mostly
            // horizontal. With throwForce 5, the impulse magnitude is 100.
            other.GetComponent<Rigidbody>().AddForce((new Vector3(direction.x, 0.1f, direction.z)).normalized * throwForce * 20, ForceMode.Impulse);
        }
    }

    public void Undo(Collider other)
    {
        if (other.GetComponent<Rigidbody>() != null)
        {
            // Only bodies with a Rigidbody are reset, which matches the check in DoKnockback.
            other.GetComponent<Rigidbody>().isKinematic = true;
        }
    }

    void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.tag == "Enemy")
        {
            ps.transform.position = Particle.transform.position;
            ps.Play();
            DoKnockback(other);
        }
    }

    void OnTriggerExit(Collider other)
    {
        if (other.gameObject.tag == "Enemy")
        {
            Undo(other);
        }
    }
}
