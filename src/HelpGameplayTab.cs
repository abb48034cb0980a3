/*
 * Help tab whose IsHide setter shows a cover image and disables the tab's Button while hidden.
 * TabPanel exposes the content panel that the screen controller switches.
 */
using UnityEngine;
using UnityEngine.UI;

public class HelpGameplayTab : MonoBehaviour
{
    [SerializeField] private Image hideImage;
    [SerializeField] private TabPanelManager tabPanel;

    /// <summary>
    /// Starts true in code, but the cover image and button only change once IsHide is assigned.
    /// </summary>
    private bool isHide = true;
    public bool IsHide
    {
        get
        {
            return isHide;
        }
        set
        {
            ChangeVisibility(value);
            this.isHide = value;
        }
    }

    public TabPanelManager TabPanel
    {
        get
        {
            return this.tabPanel;
        }
    }

    public void ChangeVisibility(bool value)
    {
        // When no Button is attached, only the cover image changes.
        this.hideImage.enabled = value;
        var button = this.GetComponent<Button>();

        if(button != null)
        {
            button.enabled = !value;
        }
    }
}
