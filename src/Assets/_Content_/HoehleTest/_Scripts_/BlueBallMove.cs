using UnityEngine;

public class BlueBallMove : MonoBehaviour
{
    [SerializeField]
    // 0.1f seemed like a good number.
    private float speed = 0.1f;

    [SerializeField] public int blueBallDamage;
    
    void Update()
    {
        // Moves speed units per frame, not per second, so distance depends on frame rate.
        transform.Translate(Vector3.back * speed);
    }
}
