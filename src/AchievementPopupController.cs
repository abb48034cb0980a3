/*
 * Shows a short-lived achievement popup: Init fills and shows the card, fires the animator's
 * "Fade" trigger and destroys the popup object after destroyTime, 3 seconds.
 */
using UnityEngine;

public class AchievementPopupController : MonoBehaviour
{
    [SerializeField] private AchievementInfoController achievementInfo;
    [SerializeField] private Animator animator;

    private float destroyTime = 3f;
    
    public void Init(UserAchievementData userAchievementData, FullAchievementData fullAchievementData)
    {
        achievementInfo.Init(userAchievementData, fullAchievementData);
        achievementInfo.gameObject.SetActive(true);
        animator.SetTrigger("Fade");
        Destroy(gameObject, destroyTime);
    }
}
