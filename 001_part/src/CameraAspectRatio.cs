/*
 * Fits the attached camera's viewport to the target aspect ratio once, at Awake, using the current
 * screen size in normalized viewport units, and centres it so bars appear on either the top and
 * bottom or the sides.
 */
using System;
using UnityEngine;

[RequireComponent(typeof(Camera))]
[Serializable]
public class CameraAspectRatio : MonoBehaviour
{
    public float targetAspectWidth;
    public float targetAspectHeight;

    public CameraAspectRatio()
    {
        targetAspectWidth = 16.0f;
        targetAspectHeight = 9.0f;
    }

    public virtual void Awake()
    {
        float referenceWidth = Screen.width;
        float referenceHeight = Screen.height;
        // This is the height the full screen width needs at the target ratio; 1920 wide at 16:9
        // gives 1080.
        var scaledWindowHeight = referenceWidth * (targetAspectHeight / targetAspectWidth);
        var screenCameraWidth = 1.0f;
        var screenCameraHeight = 1.0f;
        var screenCameraX = 0.0f;
        var screenCameraY = 0.0f;

        // Scale and center in the y direction
        screenCameraHeight = scaledWindowHeight / referenceHeight;
        // A fraction at or below one means the screen is tall enough: 1080 of 1200 gives height
        // 0.9 and Y 0.05. Above one, full height is kept and width shrinks instead.
        if (screenCameraHeight <= 1.0f)
        {
            // Scale height to fit target
            screenCameraY = (1.0f - screenCameraHeight) / 2.0f;
        }
        else
        {
            // Scale and center in the x direction
            screenCameraHeight = 1.0f;
            var scaledWindowWidth = referenceHeight * (targetAspectWidth / targetAspectHeight);
            screenCameraWidth = scaledWindowWidth / referenceWidth;
            screenCameraX = (1.0f - screenCameraWidth) / 2.0f;
        }
        var r = new Rect();
        r.x = screenCameraX;
        r.y = screenCameraY;
        r.width = screenCameraWidth;
        r.height = screenCameraHeight;
        // The rect is set only here, so later resolution changes are not followed.
        GetComponent<Camera>().rect = r;
    }
}
