/*
 * Turns gameplay events into achievement requests. Score events pass their score as the count.
 * Destroyed bonus and obstacle pieces, clicked spirits and finished levels each add one to an
 * achievement. That achievement is picked by piece definition id, spirit id or level index.
 * Chapter and puzzle-set completions need a win. The level milestones that unlock modes and puzzle
 * levels in AchievementsReceiver are sent on every LevelCompleteEvent.
 */
using EventSystem;
using UnityEngine;

public class GameplayAchievementEventHandler : AchievementEventHandler
{
    [SerializeField] private LevelData levelData; 

    private UserData userData;

    /// <summary>
    /// Finds the chapter holding the current adventure level index and reports whether that index
    /// is the chapter's highest level, returning the chapter as well.
    /// </summary>
    private (bool, Chapter) IsLastChapterLevel
    {
        get
        {
            var chapterId = levelData.GetChapterIdForLevel(userData.levelIndex);
            var chapter = levelData.GetChapter(chapterId);
            
            return (userData.levelIndex == chapter.MaxLevelId, chapter);
        }
    }

    private void Awake()
    {
        // The player record is cached once on Awake; its level indexes are read fresh at each
        // event.
        userData = GlobalPlayerDataProvider.getInstance().globalUserData;
    }
    
    public override void ReceiveEvent(IMultipurposeEvent multipurposeEvent)
    {
        if (multipurposeEvent is CollectScoreEvent)
        {
            var collectScoreEvent = multipurposeEvent as CollectScoreEvent;
            ReceiveAchievement((int) AchievementType.CollectScore, collectScoreEvent.score);
            return;
        }

        if (multipurposeEvent is GridElementDestroyedEvent)
        {
            var destroyedEvent = multipurposeEvent as GridElementDestroyedEvent;
            var id = destroyedEvent.PieceDefinitionData.DefintionId;

            // A piece flagged as both bonus and obstacle is checked by both switches.
            if (destroyedEvent.PieceDefinitionData.IsBonus)
                switch (id)
                {
                    // Bonus id 10 counts toward the all-shape bonus, 11 and 12 both toward the
                    // area bonus and 13 toward the line bonus; other bonus ids count for nothing.
                    case 10:
                        ReceiveAchievement((int) AchievementType.DestroyAllShapeBonus);
                        break;
                    case 11:
                    case 12:
                        ReceiveAchievement((int) AchievementType.DestroyAreaBonus);
                        break;
                    case 13:
                        ReceiveAchievement((int) AchievementType.DestroyLineBonus);
                        break;
                }

            // 98 - ink stains
            // default obstacles 20 21 22
            // default glasses 23 24 25 26
            if (destroyedEvent.PieceDefinitionData.IsObstacle)
                switch (id)
                {
                    case >= 20 and <= 22:
                        ReceiveAchievement((int) AchievementType.DestroyBreeds);
                        break;
                    case >= 23 and <= 26:
                        ReceiveAchievement((int) AchievementType.DestroyGlass); 
                        break;
                    case 98:
                        ReceiveAchievement((int) AchievementType.DestroyInk); 
                        break;
                }
        }
        
        if (multipurposeEvent is ClickSpiritData)
        {
            var clickSpiritData = multipurposeEvent as ClickSpiritData;
            // Spirit ids 0 to 3 each map to one click achievement; any other id is ignored.
            switch (clickSpiritData.spiritId)
            {
                case 0:
                    ReceiveAchievement((int) AchievementType.ClickCheburashka);
                    break;
                case 1:
                    ReceiveAchievement((int) AchievementType.ClickWater);
                    break;
                case 2:
                    ReceiveAchievement((int) AchievementType.ClickHedgehog);
                    break;
                case 3:
                    ReceiveAchievement((int) AchievementType.ClickHusband);
                    break;
            }
        }

        if (multipurposeEvent is LevelCompleteEvent)
        {
            var levelCompleteEvent = multipurposeEvent as LevelCompleteEvent;

            if (levelCompleteEvent.IsPlayerWin)
                switch (userData.gameType)
                {
                    case UserData.GameType.Adventure:
                        // The property is evaluated again for the chapter, repeating both chapter
                        // lookups.
                        if (IsLastChapterLevel.Item1)
                            ReceiveAchievement(IsLastChapterLevel.Item2.id + 4);
                        break;
                    case UserData.GameType.Puzzle:
                        // Puzzle sets end at levels spaced eight apart: winning 1008, 1016, 1024
                        // and 1032 completes sets 1 to 4.
                        switch (userData.puzzleLevelIndex)
                        {
                            case 1008:
                                ReceiveAchievement((int) AchievementType.CompletePuzzle1);
                                break;
                            case 1016:
                                ReceiveAchievement((int) AchievementType.CompletePuzzle2);
                                break;
                            case 1024:
                                ReceiveAchievement((int) AchievementType.CompletePuzzle3);
                                break;
                            case 1032:
                                ReceiveAchievement((int) AchievementType.CompletePuzzle4);
                                break;
                        }
                        break;
                }

            // Sits outside the win check, so these milestones are requested on a loss too.
            switch (userData.gameType)
            {
                case UserData.GameType.Adventure:
                    // Adventure levels 5 and 10 trigger the achievements whose receipt unlocks
                    // puzzle mode and infinity mode.
                    if(userData.levelIndex == 5)
                        ReceiveAchievement((int) AchievementType.CompleteAdventureLevel5);

                    if(userData.levelIndex == 10)
                        ReceiveAchievement((int) AchievementType.CompleteAdventureLevel10);
                    break;
                case UserData.GameType.Puzzle:
                    switch (userData.puzzleLevelIndex)
                    {
                        // Puzzle levels 1003, 1011 and 1019 lead the receiver to unlock puzzle
                        // levels 1009, 1017 and 1025, six levels ahead of each.
                        case 1003:
                            ReceiveAchievement((int) AchievementType.CompletePuzzleLevel3);
                            break;
                        case 1011:
                            ReceiveAchievement((int) AchievementType.CompletePuzzleLevel11);
                            break;
                        case 1019:
                            ReceiveAchievement((int) AchievementType.CompletePuzzleLevel19);
                            break;
                    }
                    break;
            }
        }
    }
}
