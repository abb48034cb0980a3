/*
 * Goal counter text such as 2/5. Init sets both counts and optionally an icon, and
 * UpdateCurrentCount adds one and redraws the text.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class TextGoalCounterController : MonoBehaviour
{
    [SerializeField] private TextMeshProUGUI text;
    [SerializeField] private Image iconImage;

    private int currentCount;
    private int targetCount;

    public void Init(int collectedCount, int targetCount, Sprite icon = null)
    {
        currentCount = collectedCount;
        this.targetCount = targetCount;
        UpdateText();

        // With no icon, the image keeps its current sprite and active state.
        if(icon != null)
        {
            UpdateIcon(icon);
        }
    }

    public void UpdateCurrentCount()
    {
        // Adds exactly one per call with no cap, so the text can go past the target, such as 6/5.
        currentCount++;
        UpdateText();
    }

    private void UpdateText()
    {
        text.text = string.Format("{0}/{1}", currentCount, targetCount);
    }

    private void UpdateIcon(Sprite icon)
    {
        // The icon object is switched on the first time a sprite is given.
        if(!iconImage.gameObject.activeSelf)
        {
            iconImage.gameObject.SetActive(true);
        }
        iconImage.sprite = icon;
    }
}
