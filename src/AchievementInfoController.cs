/*
 * Fills one achievement card from a player's progress record and the localized config entry. Init
 * writes the name and the description. While the achievement is not received, it adds a
 * current/target progress line. It then sets how the icon and frame look. With no sprite, icon and
 * frame are hidden. A staged achievement gets a colored icon, a frame and stars once its first
 * stage is reached. A single-target achievement gets them only once it is received.
 */
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class AchievementInfoController : MonoBehaviour
{
    [SerializeField] private Image desciptionBackplate;
    [SerializeField] private TextMeshProUGUI nameText;
    [SerializeField] private TextMeshProUGUI descriptionText;
    [SerializeField] private Image achievementIcon;
    [SerializeField] private Image achievementFrame;
    [SerializeField] private List<Sprite> completedFrameSprites = new List<Sprite>();
    [SerializeField] private ButtonStarsManager achievementStarsManager;

    public void Init(UserAchievementData userAchievementData, FullAchievementData fullAchievementData)
    {
        nameText.text = fullAchievementData.name;

        string descriptionString = fullAchievementData.description;
        if (!userAchievementData.IsReceived)
            descriptionString += $"\n{userAchievementData.currentCount}/{userAchievementData.targetCounts[userAchievementData.CurrentStage]}";
        descriptionText.text = descriptionString;

        if (fullAchievementData.Sprite != null)
            achievementIcon.sprite = fullAchievementData.Sprite;
        else
        {
            achievementIcon.enabled = false;
            achievementFrame.enabled = false;
            // Moves the description's left edge to 50 to take the room of the hidden icon; the
            // return skips all frame and star handling.
            descriptionText.rectTransform.offsetMin = new Vector2(50, descriptionText.rectTransform.offsetMin.y);
            return;
        }

        if (userAchievementData.WithStages)
        {
            if (userAchievementData.CurrentStage != 0)
            {
                SetColorizeImage();
                // completedFrameSprites holds a frame for each stage reached, from the first
                // (CurrentStage 1) to the last (targetCounts.Length).
                achievementFrame.sprite = completedFrameSprites[userAchievementData.CurrentStage - 1];
                achievementStarsManager.ShowBackplate();
                achievementStarsManager.SetStarsRank(userAchievementData.IsReceived ? userAchievementData.CurrentStage + 1 : userAchievementData.CurrentStage);
                achievementFrame.enabled = true;
            }
        }
        else
            if (userAchievementData.IsReceived)
            {
                SetColorizeImage();
                achievementFrame.sprite = completedFrameSprites.Last();
                achievementFrame.enabled = true;
            }
    }

    private void SetColorizeImage()
    {
        // Runs MaterialInstance.InstantiateMaterial only when that component is on the icon, and
        // always sets _EffectAmount to 0 on the icon's material afterwards.
        achievementIcon.GetComponent<MaterialInstance>()?.InstantiateMaterial();
        achievementIcon.material.SetFloat("_EffectAmount", 0);
    }
}
