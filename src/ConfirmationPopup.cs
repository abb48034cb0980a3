/*
 * A reusable modal with an OK button and an optional Cancel button. Init sets the localization
 * key, extra text, callbacks and background, then shows the popup. Each button hides the popup and
 * then runs its callback, if one was given.
 */
using System;
using UnityEngine;
using UnityEngine.Localization.Components;
using UnityEngine.Localization.Tables;
using UnityEngine.UI;

public class ConfirmationPopup : MonoBehaviour
{
    public Button okButton;
    public Button cancelButton;
    public Image popupBackground;
    public Sprite twoButtonsImage;
    public Sprite oneButtonImage;
    public TMPro.TextMeshProUGUI text;

    Action okButtonCallback;
    Action cancelButtonCallback;
    public LocalizeStringEvent localizeTextEvent;

    private string localizedText = "";
    private string additionalText = "";

    /// <summary>
    /// Setting it rebuilds the caption, so additionalText stays after the localized part.
    /// </summary>
    public string LocalizedText
    {
        get => localizedText;
        set
        {
            localizedText = value;
            UpdateCaption();
        }
    }

    private void UpdateCaption()
    {
        text.text = localizedText + additionalText;
    }

    public void Init(string textKey, string extraText, Action okButtonCallback, bool cancelButton, Action cancelButtonCallback)
    {
        additionalText = extraText;
        localizeTextEvent.StringReference.TableEntryReference = textKey;
        // Uses whatever localizedText holds at this moment, which may be the text from the
        // previous Init until the new localized string is set.
        UpdateCaption();
        this.okButtonCallback = okButtonCallback;
        this.cancelButtonCallback = cancelButtonCallback;
        this.cancelButton.gameObject.SetActive(cancelButton);
        // The background sprite matches the number of visible buttons.
        popupBackground.sprite = cancelButton ? twoButtonsImage : oneButtonImage;
        gameObject.SetActive(true);
    }

    public void OnOkPressed()
    {

        // Hiding before the callback lets the callback call Init and show the next popup, as
        // CorruptedDataDetector does. Otherwise this SetActive(false) would cancel that Init's
        // SetActive(true).
        gameObject.SetActive(false);
        if (okButtonCallback != null)
        {
            okButtonCallback();
        }
    }

    public void OnCancelPressed()
    {

        gameObject.SetActive(false);

        if (cancelButtonCallback != null)
        {
            cancelButtonCallback();
        }
    }
}
