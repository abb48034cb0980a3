/*
 * Runs an animated puzzle as a level goal. Init sets up the goal frame, spawns the puzzle prefab
 * chosen by the level's first goal parameter under puzzlePosition, and wires the solved callback
 * to fill the frame's progress and complete the level. A match caused by a swap, whose color some
 * element takes, sends one particle per matched cell toward that element, and the puzzle steps
 * when the last cell's particle arrives. Steps are saved as one dash-joined string and restored
 * through ForceUpdateStep.
 */
using System.Linq;
using EventSystem;
using UnityEngine;

public class AnimatedPuzzleLevelGoal : LevelGoalsController
{
    [SerializeField]
    private AnimatedPuzzleLevelGoalConfig puzzlesConfig;

    [SerializeField]
    private Transform puzzlePosition;

    private AnimatedPuzzle puzzle;

    public GrayscaleLevelGoalImage levelGoalFrame;

    protected override string[] SavedParameters
    {
        get
        {
            // Writes the steps in element order, such as "3-0-7" for three elements.
            return new[] {string.Join<int>("-",puzzle.AnimatedPuzzleElements.Select(x => x.CurrentStep))};
        }

        set
        {
            SetLevelGoalParameters(value);
        }
    }

    public override void SetLevelGoalParameters(string[] value)
    {
        // Expects the format SavedParameters writes. Fewer parts than elements, or non-numeric
        // parts, make this throw, and extra parts are ignored.
        string[] stepsForAllPuzzleElements = value[0].Split('-');
        var puzzleElements = puzzle.AnimatedPuzzleElements;
        for (int i = 0; i < puzzleElements.Length; i++)
        {
            var puzzleElement = puzzleElements[i];
            int step = int.Parse(stepsForAllPuzzleElements[i]);
            puzzleElement.ForceUpdateStep(step);
        }
    }

    public override void Init(LevelLoader.LevelDefinition levelDefinition, GameData savedGameData, bool isLiteAdventureMode)
    {
        base.Init(levelDefinition, savedGameData, isLiteAdventureMode);    
        InitGoalImage();
        
        // An unknown id makes FindPrefabById throw; the exception is caught and logged, and puzzle
        // then stays null.
        try
        {
            puzzle = Instantiate(puzzlesConfig.FindPrefabById(levelDefinition.levelGoalParameters[0].Value));
            puzzle.transform.SetParent(puzzlePosition);
            puzzle.transform.localPosition = Vector3.zero;
            puzzle.transform.localRotation = Quaternion.identity;
            puzzle.Init(() =>
            {
                levelGoalFrame.SetGoalProgress(1,1);
                CompleteLevel();
            });
        }
        catch
        {
            Debug.LogError("Could not find animated puzzle with id " + levelDefinition.levelGoalParameters[0].Value);
        }

        // Saved parameters are handed over only after the puzzle exists and its Init has set the
        // start steps.
        if (savedGameData != null)
            UpdateLevelGoalParameters(savedGameData.levelGoalParameters);
    }

    public override void ReceiveEvent(IMultipurposeEvent multipurposeEvent)
    {
        if (multipurposeEvent is MatchMadeEvent)
        {
            var matchMadeEvent = multipurposeEvent as MatchMadeEvent;
            System.Action<GridPosition> callBack = (gridPos) => {
                // Only the particle for the final matched cell triggers the step, so a match steps
                // each element once rather than once per cell.
                if (gridPos == matchMadeEvent.MatchCells.Last())
                    puzzle.CheckCirclesRotation(matchMadeEvent.Color, matchMadeEvent.CausedBySwap);
            };
            // Reading Value throws if the event carries no color.
            var particlesDestination = puzzle.GetParticlesDestination(matchMadeEvent.Color.Value);
            // Matches not caused by a swap, or whose color no element takes, spawn nothing and so
            // never step the puzzle.
            if (particlesDestination != null && matchMadeEvent.CausedBySwap)
            {
                foreach (var gridPos in matchMadeEvent.MatchCells) {
                    Color particleColor = PieceUtils.ConvertIdToColor(matchMadeEvent.Color);
                    eventSender.SendEventToListeners(new RequestSpawnParticleEvent(gridPos, particlesDestination.Value, particleId, () =>
                        {
                            callBack(gridPos);
                        }, 0.25f, particleColor));
                }
            }
        }
    }
    
    private void InitGoalImage()
    {
        var levelGoalSprite = GetLevelGoalSprite(GlobalPlayerDataProvider.getInstance().globalUserData.levelIndex);
        if (levelGoalSprite != null)
            levelGoalFrame.SetImage(levelGoalSprite.sprite, levelGoalSprite.transform);
        
        levelGoalFrame.SetGoalProgress(0, 1);
    }
}
