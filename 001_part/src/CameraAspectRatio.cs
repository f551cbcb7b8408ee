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
        var targetAspectRatio = referenceWidth * (targetAspectHeight / targetAspectWidth);
        var screenCameraWidth = 1.0f;
        var screenCameraHeight = 1.0f;
        var screenCameraX = 0.0f;
        var screenCameraY = 0.0f;
        var adjustCamX = 0.0f;
        var adjustCamY = 0.0f;

        // Scale and center in the y direction
        screenCameraHeight = targetAspectRatio / referenceHeight;
        if (screenCameraHeight <= 1.0f)
        {
            // Scale height to fit target
            adjustCamY = (1.0f - screenCameraHeight) / 2.0f;
            screenCameraY = adjustCamY;
        }
        else
        {
            // Scale and center in the x direction
            screenCameraHeight = 1.0f;
            var targetAspectRatioW = referenceHeight * (targetAspectWidth / targetAspectHeight);
            screenCameraWidth = targetAspectRatioW / referenceWidth;
            adjustCamX = (1.0f - screenCameraWidth) / 2.0f;
            screenCameraX = adjustCamX;
        }
        var r = new Rect();
        r.x = screenCameraX;
        r.y = screenCameraY;
        r.width = screenCameraWidth;
        r.height = screenCameraHeight;
        GetComponent<Camera>().rect = r;
    }
}
