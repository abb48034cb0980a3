/*
 * Shows a greeting followed by the current user's name. It checks every frame for a name change
 * and also rebuilds the caption when WelcomeText is set.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Button))]
public class PlayerNameHandler : MonoBehaviour
{
    private string welcomeText = "";

    private string userName = "";

    [SerializeField]
    private TextMeshProUGUI text;

    private UserDataConfig userDataConfig { get => GlobalPlayerDataProvider.getInstance().UserDataConfig; }

    /// <summary>
    /// Update the text, in case of language change.
    /// </summary>
    public string WelcomeText
    {
        get => welcomeText;
        set
        {
            welcomeText = value;
            // Skips the rebuild when there is no current user; Update fills in the caption once
            // one appears.
            var newName = userDataConfig.CurrentUserData?.userName;
            if (newName != null)
                UpdateCaption(newName);
        }
    }

    private void Update()
    {
        // update if user name was changed
        if (userDataConfig?.CurrentUserData != null && userName != userDataConfig.CurrentUserData.userName)
        {
            UpdateCaption(userDataConfig.CurrentUserData.userName);
        }
    }

    private void UpdateCaption(string userName)
    {
        this.userName = userName;
        text.text = welcomeText + userName;
    }
}
