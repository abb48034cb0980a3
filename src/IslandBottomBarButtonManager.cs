/*
 * Bottom-bar button for one island. It keeps an active flag, shows a freeze image while inactive,
 * toggles a selection outline, and lights stars by index.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class IslandBottomBarButtonManager : MonoBehaviour
{
    public Button islandMenuButton;
    public Image outlineImage;
    public bool isActive;
    [SerializeField] private ButtonStarsManager starsManager;

    [SerializeField] private Image freezeImage;
    public void SetActive(bool value)
    {
        isActive = value;
        freezeImage.enabled = !isActive;
    }

    public void SetLevelRank(int levelNum)
    {
        // The argument is passed straight through as a star image index, not as a level number.
        starsManager.SetActiveStarById(levelNum);
    }

    public void SetActiveOuline(bool value)
    {
        outlineImage.enabled = value;
    }

    /// <summary>
    /// Each call adds listeners on top of existing ones, and none are removed here.
    /// </summary>
    public void AddListeners(params UnityAction[] calls)
    {
        foreach(var call in calls)
        {
            islandMenuButton.onClick.AddListener(call);
        }
    }
}
