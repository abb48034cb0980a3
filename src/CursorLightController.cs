/*
 * Moves this object to the mouse's world position each frame, keeping its own z when fixPosZ is
 * set.
 */
using UnityEngine;

public class CursorLightController : MonoBehaviour
{
    [SerializeField] private bool fixPosZ = true;

    [SerializeField] private Camera gameplayCamera;

    public void Update()
    {
        Vector3 mousePos = gameplayCamera.ScreenToWorldPoint(Input.mousePosition);
        if (fixPosZ)
        {
            mousePos.z = transform.position.z;
        }
        this.transform.position = mousePos;
    }
}
