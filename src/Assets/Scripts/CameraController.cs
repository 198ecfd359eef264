/*
 * Keeps the camera at a fixed offset from its target, measured once in Start. While the static
 * bossCinematicSceneEnabled flag is set, it follows the object named InfernalisBoss at that same
 * offset for bossCinematicDuration seconds, then clears the flag and resets the timer.
 */
using UnityEngine;

public class CameraController : MonoBehaviour
{
    public static bool cinematicSceneEnabled;
    public static bool bossCinematicSceneEnabled;

    public Transform target;

    [SerializeField]
    private float bossCinematicDuration = 5f;
    private float bossCinematicTimer;
    private Vector3 offset;

    private void Awake()
    {
        // Static flags outlive a scene, so Awake clears them and a newly loaded scene starts with
        // no cinematic running.
        cinematicSceneEnabled = false;
        bossCinematicSceneEnabled = false;
        bossCinematicTimer = bossCinematicDuration;
    }

    private void Start()
    {
        offset = transform.position - target.position;
    }

    private void LateUpdate()
    {
        //Boss cinematic: show the boss for a few seconds, then back to the target
        if (bossCinematicSceneEnabled)
        {
            transform.position = GameObject.Find("InfernalisBoss").transform.position + offset;
            bossCinematicTimer -= Time.deltaTime;

            if (bossCinematicTimer <= 0)
            {
                bossCinematicSceneEnabled = false;
                bossCinematicTimer = bossCinematicDuration;
            }
            return;
        }

        transform.position = target.position + offset;
    }
}
