/*
 * Sets a CanvasScaler's width/height match from the screen's aspect ratio. It runs at start and
 * again whenever the reported resolution width changes; a change in height alone does not trigger
 * it.
 */
using UnityEngine;
using UnityEngine.UI;
public class CanvasRatioUpdater : MonoBehaviour
{
    float width = -1;
    public CanvasScaler scaler;

    void Start()
    {
        UpdateCanvasScale();
        width = Screen.currentResolution.width;
    }
    void Update()
    {
        if (Screen.currentResolution.width != width)
        {
            UpdateCanvasScale();
            width = Screen.currentResolution.width;
        }
    }

    void UpdateCanvasScale()
    {
        float ratio = (float)Screen.currentResolution.width / Screen.currentResolution.height;
        Debug.Log(ratio);
        // A 4:3 screen gives 1.33 and gets a match of 0.85, while 16:9 gives 1.78 and gets 1.
        if (ratio < 1.5f)
        {
            scaler.matchWidthOrHeight = 0.85f;
        } else {

            scaler.matchWidthOrHeight = 1f;
        }
    }
}
