/*
 * Shows one help tab by setting its image and pointing the description's LocalizeStringEvent at
 * the entry from the help table that the data names.
 */
using TMPro;
using UnityEngine;
using UnityEngine.Localization.Components;
using UnityEngine.UI;

public class TabPanelManager : MonoBehaviour
{
    public Image mainImage;
    public TextMeshProUGUI mainDescription;
    private string tableReference = "HelpScreenDatabase";

    public void UpdateData(HelpGameplayLevelGoalData data)
    {
        mainImage.sprite = data.sprite;
        // Assigning a new LocalizedString lets the localization component supply the text, and it
        // can update it when the locale changes.
        mainDescription.GetComponent<LocalizeStringEvent>().StringReference = new UnityEngine.Localization.LocalizedString(tableReference, data.descriptionKey);
    }
}
