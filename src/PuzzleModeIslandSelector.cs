/*
 * Drives the puzzle island map, with currentIslandId as the state every navigation call reads and
 * updates. Start selects the island holding the player's current puzzle level and refreshes all
 * islands. Each unlocked level button gets a star count from its score against the level's goal
 * thresholds. Islands with any unlocked level get an enabled bottom-bar button that calls
 * ShowById. All navigation goes through MaybeShowIslandWithId, which ignores missing or inactive
 * islands, swaps the panels and moves the selection outline.
 */
using System.Linq;
using UnityEngine;

public class PuzzleModeIslandSelector : MonoBehaviour
{
    public LevelLoader levelLoader;
    /// <summary>
    /// Id of the island currently shown; it is compared against PuzzleModeIsland.id values, which
    /// start at 1 by this default.
    /// </summary>
    int currentIslandId = 1;
    [SerializeField]
    [Range(0, 80)]
    private int buttonOutlineWidth = 50;
    public IslandObject[] islands;

    void Start()
    {
        // Eight levels per island by this division: index 1001 gives 0 and island 1, index 1008
        // gives 7 and still island 1, and index 1009 gives 8 and island 2.
        var levelNumber = GlobalPlayerDataProvider.getInstance().globalUserData.puzzleLevelIndex - 1001;
        currentIslandId = (levelNumber / 8) + 1;

        UpdateIslandsVisibility();
        // At start the target equals the current id, so the same island gets Hide and then Show.
        // Show runs last and clears Hide, so the island ends up shown and outlined.
        MaybeShowIslandWithId(currentIslandId);
    }

    public void UpdateIslandsVisibility()
    {
        var userData = GlobalPlayerDataProvider.getInstance().globalUserData;
        var unlockedLevels = userData.unlockedPuzzleLevelIndex;

        foreach (var island in islands)
        {
            var islandObject = island.puzzleModeIsland;
            var puzzleButtons = islandObject.PuzzleModeButtons;
            bool setActiveMenuButton = false;

            foreach (var button in puzzleButtons)
            {
                var levelIsUnlocked = unlockedLevels.Contains(button.levelId);
                if (levelIsUnlocked)
                {
                    var statisticData = userData.levelsStatisticData.FindStatisticById(button.levelId);
                    // With no statistic record, scores is null, and every comparison against null
                    // is false, so the level gets 0 stars.
                    var scores = statisticData?.scoreCount;

                    var levelDefinition = levelLoader.GetLevelDefinition(button.levelId);
                    // Stars are the number of goal thresholds the score reaches: goals 100, 200
                    // and 300 with a score of 250 give 2.
                    var starsCount = levelDefinition.IndicatorGoalCount
                        .Where(x => x <= scores)
                        .Count();

                    button.Init(islandObject, starsCount);
                    if (starsCount >= 1)
                    {
                        // The star index is the button's position among the island's buttons, so
                        // the third button lights the bar button's third star.
                        island.islandMenuButton
                            .SetLevelRank(System.Array.IndexOf(puzzleButtons, button));
                    }
                    // levelIsUnlocked is always true in this branch.
                    button.SetActive(levelIsUnlocked);

                    setActiveMenuButton = true;
                }
                else
                {
                    button.SetActive(false);
                }
            }

            // An island's bar button is active exactly when at least one of its levels is
            // unlocked.
            island.islandMenuButton.SetActive(setActiveMenuButton);
            if (setActiveMenuButton)
            {
                // Each run of UpdateIslandsVisibility adds another listener for the same island.
                island.islandMenuButton.AddListeners
                (
                    () => ShowById(islandObject.id)
                );
            }
        }
    }

    public void ShowById(int id)
    {
        // Choosing the island already shown does nothing.
        if (id == currentIslandId)
        {
            return;
        }

        // Moving to a lower id plays the back animation.
        MaybeShowIslandWithId(id, id < currentIslandId);
    }

    public void ShowNext()
    {
        // Steps to the neighbouring id. A missing or inactive neighbour leaves the current island
        // in place.
        MaybeShowIslandWithId(currentIslandId + 1);
    }

    public void ShowPrevious()
    {
        MaybeShowIslandWithId(currentIslandId - 1, true);
    }

    private void MaybeShowIslandWithId(int id, bool back = false)
    {
        var nextIsland = FindPuzzleIslandObjectWithId(id);
        if (nextIsland != null)
        {
            if(!nextIsland.islandMenuButton.isActive)
            {
                return;
            }
            ChangeSelectedIslandButtonState(currentIslandId, false);

            var currentIslandObject = FindPuzzleIslandObjectWithId(currentIslandId);
            var currentPuzzleIsland = currentIslandObject.puzzleModeIsland;
            var nextPuzzleIsland = nextIsland.puzzleModeIsland;
            currentPuzzleIsland.Hide(back);
            nextPuzzleIsland.Show(back);

            currentIslandId = id;
            ChangeSelectedIslandButtonState(currentIslandId, true);
        }
    }

    private void ChangeSelectedIslandButtonState(int islandId, bool selected)
    {
        var selectedIsland = islands.FirstOrDefault(x => x.puzzleModeIsland.id == islandId);
        selectedIsland?.islandMenuButton.SetActiveOuline(selected);
    }

    private IslandObject FindPuzzleIslandObjectWithId(int id)
    {
        foreach (var islandObject in islands)
        {
            if (islandObject.puzzleModeIsland.id == id)
            {
                return islandObject;
            }
        }

        return null;
    }
}

/// <summary>
/// Pairs an island panel with its bottom-bar button. The selector finds pairs by the panel's id.
/// </summary>
[System.Serializable]
public class IslandObject
{
    public PuzzleModeIsland puzzleModeIsland;
    public IslandBottomBarButtonManager islandMenuButton;
}
