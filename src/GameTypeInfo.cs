/*
 * Ties one game type to a button; SetActive makes the button clickable and hides its overlay
 * image, or does the reverse.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameTypeInfo : MonoBehaviour
{
    public UserData.GameType gameType;
    [SerializeField] private Button button;
    [SerializeField] private Image disableImage;

    public void SetActive(bool value)
    {
        button.interactable = value;
        disableImage.enabled = !value;
    }
}
