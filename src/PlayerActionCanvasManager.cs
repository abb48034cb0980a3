/*
 * Exposes the Canvas on its own GameObject, fetched with GetComponent on every access, plus a
 * title text and a button.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlayerActionCanvasManager : MonoBehaviour
{
    public Canvas Canvas => GetComponent<Canvas>();
    public Text Title;
    public Button NextActionButton;

    public void SetActive()
    {
        Canvas.enabled = false;
    }
}
