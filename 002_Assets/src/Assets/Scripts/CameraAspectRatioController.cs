using UnityEngine;

[RequireComponent(typeof(Camera))]
public class CameraAspectRatioController : MonoBehaviour
{
    private float targetAspectWidth = 16;
    private float targetAspectHeight = 9;

    void Awake()
    {

    }

    //// Update is called once per frame
    void Update()
    {
        // determine the game window's current aspect ration
        float windowWidth = Screen.width;
        float windowHeight = Screen.height;

        // current viewport height should be scale by this amount
        float scaleWidth = 1.0f;
        float scaleHeight = 1.0f;
        float x = 0f, y = 0f;

        // Fit a 16:9 viewport. For example, a 1920x1200 window gives a scaled height of 1080, so
        // scaleHeight is 0.9 and y is 0.05, leaving bars top and bottom.
        float scaledWindowHeight = windowWidth * (targetAspectHeight / targetAspectWidth);
        scaleHeight = scaledWindowHeight / windowHeight;

        // The window is wider than 16:9. For example, 2560x1080 gives scaleWidth 1920/2560 = 0.75
        // and x = 0.125 on each side.
        if (scaleHeight > 1.0)
        {
            float scaledWindowWidth = windowHeight * (targetAspectWidth/ targetAspectHeight);
            scaleWidth = scaledWindowWidth / windowWidth;
            scaleHeight = 1.0f;

            // Widen
            x = (1.0f - scaleWidth) / 2.0f;
            y = 0;
        }
        else
        {
            // Empty space on top and bottom
            y = (1.0f - scaleHeight) / 2.0f;
            x = 0;
        }
        
        // adjust the camera's viewport with this difference
        Rect rect = new Rect();
        rect.x = x;
        rect.y = y;
        rect.width = scaleWidth;
        rect.height = scaleHeight;

        GetComponent<Camera>().rect = rect;
    }
}
