/*
 * Asset holding the reference camera size, world position and scale that CameraIndependentScaler
 * multiplies by a camera size ratio.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "SharedTransformData", menuName = "ScriptableObjects/SharedTransformData", order = 1)]
public class SharedTransformData : ScriptableObject
{
    public float referenceCameraSize = 5f;
    public Vector3 referenceWorldPosition = Vector3.zero;
    public Vector3 referenceScale = Vector3.one;
}
