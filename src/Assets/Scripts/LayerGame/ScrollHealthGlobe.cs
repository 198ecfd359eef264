using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Scrolls the RawImage texture offset to animate the globe.
/// </summary>
public class ScrollHealthGlobe : MonoBehaviour
{
    private RawImage myRawImage;
        

    public float horizontalSpeed;
    public float verticalSpeed;
    // Start is called before the first frame update

    public void Start()
    {
        myRawImage = GetComponent<RawImage>();
    }

    // Update is called once per frame
    public void Update()
    {
        Rect rect = myRawImage.uvRect;
        rect.x -= Time.deltaTime * horizontalSpeed;
        rect.y -= Time.deltaTime * verticalSpeed;

        // Wraps the offset back to 0 after one full tile, which keeps the values small.
        if (rect.x >= 1 || rect.x <= -1)
        {
            rect.x = 0;
        }
        
        if (rect.y >= 1 || rect.y <= -1)
        {
            rect.y = 0;
        }

        myRawImage.uvRect = rect;
    }
}
