/*
 * Scales and positions an object in proportion to an orthographic camera's size, using reference
 * values from a shared asset. When another main camera takes over, it retargets to that camera.
 * OnEnable picks a camera and applies the transform. Update switches cameras only when the new
 * main camera can see the object.
 */
using UnityEngine;

public class CameraIndependentScaler : MonoBehaviour
{
    public SharedTransformData sharedTransformData;
    public Camera targetCamera;
    public bool saveTransformData;
    public bool updateTransform;

    public void ApplyPositionAndScale()
    {
        if (sharedTransformData != null)
        {
            // Example: camera size 10 over reference size 5 gives factor 2, so reference scale and
            // position are both doubled.
            var scaleFactor = targetCamera.orthographicSize / sharedTransformData.referenceCameraSize;
            var newScale = sharedTransformData.referenceScale * scaleFactor;
            var newPosition = sharedTransformData.referenceWorldPosition * scaleFactor;
            transform.position = newPosition;
            transform.localScale = newScale;
        }
    }

    private void OnEnable()
    {
        if (targetCamera == null)
        {
            targetCamera = Camera.main;
        }
        ApplyPositionAndScale();
    }

    private void Update()
    {
        if (Camera.main != targetCamera && Camera.main != null)
        {
            var viewportPoint = Camera.main.WorldToViewportPoint(transform.position);
            // Visible means in front of the camera and strictly inside the 0 to 1 viewport range
            // on both axes.
            bool isObjectOnScreen = viewportPoint.z > 0 && viewportPoint.x > 0 && viewportPoint.x < 1.0f && viewportPoint.y > 0 && viewportPoint.y < 1.0f;
            // OR-ing the layer bit leaves the mask unchanged only when the camera already renders
            // this object's layer.
            bool cameraOnThisLayer = Camera.main.cullingMask == (Camera.main.cullingMask | (1 << gameObject.layer));
            if (Camera.main.enabled & isObjectOnScreen & cameraOnThisLayer)
            {
                targetCamera = Camera.main;
                ApplyPositionAndScale();
            }
        }
    }
}
