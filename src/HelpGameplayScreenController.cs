/*
 * Help screen tab bar. On Start it reads the player's current level, loads that level's goal help
 * into the first tab and hides or shows tabs two to four, then selects the current tab, index 0 at
 * first. ShowPrev and ShowNext step through the tabs. SelectTabById turns on one panel and moves
 * the highlight frame onto its tab.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class HelpGameplayScreenController : MonoBehaviour
{
    [SerializeField] private Image selectFrame;
    [SerializeField] private List<HelpGameplayTab> tabs;
    private int currentTabId;

    [SerializeField] private HelpGameplayLevelConfig helpLevelConfig;
    [SerializeField] private HelpGameplayLevelGoalConfig levelGoalConfig;

    private void Start()
    {
        var levelId = GlobalPlayerDataProvider.getInstance().globalUserData.CurrentLevelIndex;
        UpdateTabsByLevel(levelId);

        SelectTabById(currentTabId);
    }

    private void UpdateTabsByLevel(int id)
    {
        var levelData = helpLevelConfig.GetLevelData(id);
        var levelGoalData = levelGoalConfig.GetLevelGoalData(levelData.levelGoalId);

        // Only the first tab receives goal data, and it is always shown. The list needs at least
        // four tabs or these lines throw.
        tabs[0].TabPanel.UpdateData(levelGoalData);
        tabs[0].IsHide = false;
        tabs[1].IsHide = !levelData.isShowTab2;
        tabs[2].IsHide = !levelData.isShowTab3;
        tabs[3].IsHide = !levelData.isShowTab4;
    }

    public void ShowPrev()
    {
        // The clamp keeps the index in range; at tab 0, ShowPrev just reselects it.
        currentTabId = Mathf.Clamp(currentTabId - 1, 0, tabs.Count - 1);
        SelectTabById(currentTabId);
    }

    public void ShowNext()
    {
        var nextTabId = Mathf.Clamp(currentTabId + 1, 0, tabs.Count - 1);
        // Moving forward stops at a hidden tab, so tabs after the first hidden one are not
        // reachable this way.
        if(tabs[nextTabId].IsHide)
            return;
        
        currentTabId = nextTabId;
        SelectTabById(currentTabId);
    }

    public void SelectTabById(int id)
    {
        var tab = tabs[id];
        if (tab != null)
        {
            // Every panel is turned off first so only the chosen one stays active.
            tabs.Select(x => x.TabPanel).ToList().ForEach(x => x.gameObject.SetActive(false));

            tab.TabPanel.gameObject.SetActive(true);
            selectFrame.transform.position = tab.transform.position;
        }
    }
}
