using UnityEngine;

public class TestRotation : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        // Rotating by zero degrees leaves the transform unchanged.
        transform.Rotate(0, 0, 0, Space.Self);
    }
}
