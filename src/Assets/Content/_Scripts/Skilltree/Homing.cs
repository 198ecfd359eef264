/*
 * Steers a rigidbody toward the first Enemy-tagged collider found in a very large overlap sphere.
 * It keeps the body flying forward at flySpeed and turns it at most turnSpeed degrees per frame
 * toward that target.
 */
using UnityEngine;

public class Homing : MonoBehaviour
{
	[SerializeField]
	private GameObject Target;

	public float turnSpeed = 1;
	public float flySpeed = 10;

	public Rigidbody Rgb;
	Transform localTrans;

	void Awake()
	{
		localTrans = GetComponent<Transform>();
	}

	void Update()
	{
		if (!Target)
		{
			Collider[] hitSphere = Physics.OverlapSphere(gameObject.transform.position, 200000000f);
			foreach (Collider sphere in hitSphere)
			{
				GameObject other = sphere.gameObject;

				if (other.tag == "Enemy")
				{
					Target = other;
					// Returning here skips movement for the frame in which the target is picked.
					return;
				}
			}
		}

		Rgb.velocity = localTrans.forward * flySpeed;

		if (!Target) return;

		Quaternion _targetRotation = Quaternion.LookRotation(Target.transform.position - localTrans.position);

		Rgb.MoveRotation(Quaternion.RotateTowards(localTrans.rotation, _targetRotation, turnSpeed));
	}
}
