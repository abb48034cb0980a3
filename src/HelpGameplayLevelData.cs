/*
 * Serializable per-level help settings: which goal help entry to show, and whether tabs two, three
 * and four are enabled.
 */
using System;

[Serializable]
public class HelpGameplayLevelData
{
    public int levelId;
    public int levelGoalId;

    public bool isShowTab2;
    public bool isShowTab3;
    public bool isShowTab4;
    
    public HelpGameplayLevelData() { }

    public HelpGameplayLevelData(int levelId, int levelGoalId, params bool[] showTabs)
    {
        this.levelId = levelId;
        this.levelGoalId = levelGoalId;
        this.isShowTab2 = true;
        this.isShowTab3 = true;
        this.isShowTab4 = true;
    }
}
