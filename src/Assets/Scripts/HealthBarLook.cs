/*
 * Each frame, turns this object toward the camera tagged MainCamera, keeping it facing the view.
 */
using UnityEngine;

public class HealthBarLook : MonoBehaviour
{
    private Transform mainCamera;

    private void Awake()
    {
        mainCamera = GameObject.FindGameObjectWithTag("MainCamera").GetComponent<Transform>();
    }

    // Update is called once per frame
    void Update()
    {
        transform.LookAt(mainCamera);
    }
}
