/*
 * Drives a UI fill bar and an optional count label for one goal. SetGoalProgress and SetPercentage
 * only store a target. Update eases fillAmount toward that target each frame.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class LevelProgressController : MonoBehaviour
{
    public Image progressBar;
    public Image typeIconImage;

    public TextMeshProUGUI countLabel;
    public float fillSpeed = 1f;
    
    private float currentPercentage;
    /// <summary>
    /// ",2" right-aligns the max in two characters, so 3 of 5 shows "3/ 5".
    /// </summary>
    private const string goalFormat = "{0}/{1,2}";

    public void Reset()
    {
        SetPercentage(0);
        // Setting fillAmount directly makes the bar jump to empty instead of draining.
        progressBar.fillAmount = 0;
    }

    public void SetGoalProgress(int current, int max)
    {
        if (countLabel != null)
        {
            countLabel.text = string.Format(goalFormat, current, max);
        }
        SetPercentage(current * 1f / max);
    }

    public void SetPercentage(float percentage)
    {
        currentPercentage = percentage;
    }

    private void UpdatePercentage(float percentage)
    {
        // Lerp clamps its factor to 1, so a long frame snaps the bar to the target rather than
        // overshooting.
        progressBar.fillAmount = Mathf.Lerp(progressBar.fillAmount, percentage, (Time.deltaTime * fillSpeed));
    }

    private void Update()
    {
        UpdatePercentage(currentPercentage);
    }

    public void SetTypeIcon(Sprite icon)
    {
        typeIconImage.sprite = icon;
        this.typeIconImage.gameObject.SetActive(true);
    }
}
