/*
 * Fills one player row in a list with a user's name and click action, and optionally gives it UI
 * focus.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class PlayerObjectController : MonoBehaviour
{
    public Button button;
    public TextMeshProUGUI nameText;

    public void UpdateData(UserData userData, bool selected, UnityAction onClick)
    {
        nameText.text = userData.userName;
        // Clearing first keeps a reused row from also firing click handlers from an earlier call.
        button.onClick.RemoveAllListeners();
        button.onClick.AddListener(onClick);
        if (selected)
        {
            button.Select();
        }
    }
}
