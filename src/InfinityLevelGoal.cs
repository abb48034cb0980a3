/*
 * Runs an endless goal in which every destroyed grid element of any type counts toward a target.
 * When the count reaches the target, LevelUp resets it. It also raises the target and a cart total
 * by amounts from InfinityLevelGoalConfig, then spawns random additional elements whose prices add
 * up to at least that total. The count, the target and the cart total are all saved.
 */
using System.Linq;
using UnityEngine;

public class InfinityLevelGoal : LevelGoalsController
{
    public LevelProgressController progressController;
    public InfinityLevelGoalConfig infinityLevelGoalConfig;
    public AdditionalGameElementsConfig additionalGameElementsConfig;

    int currentDestroyCount;
    /// <summary>
    /// These are the starting values when there is no saved data. Example with config increments of
    /// 15 and 6: after 30 destroys the target becomes 45 and the cart total 16. The first spawn is
    /// therefore priced from 16, not 10.
    /// </summary>
    int requiredDestroyCount = 30;
    int currentCartTotal = 10;

    int increaseRequiredDestroyCount => infinityLevelGoalConfig.increaseRequiredDestroyCount;
    int increaseCartTotal => infinityLevelGoalConfig.increaseCartTotal;




    public override Transform GoalBarTransform => progressController.transform;


    protected override string[] SavedParameters
    {
        get
        {
            return new string[] {
                $"{currentDestroyCount}",
                $"{requiredDestroyCount}",
                $"{currentCartTotal}"
            };
        }
        set
        {
            SetLevelGoalParameters(value);
        }
    }

    public override void SetLevelGoalParameters(string[] value)
    {
        // The indices must match the order the getter writes: count, then target, then cart total.
        currentDestroyCount = int.Parse(value[0]);
        requiredDestroyCount = int.Parse(value[1]);
        currentCartTotal = int.Parse(value[2]);
    }

    public override void Init(LevelLoader.LevelDefinition levelDefinition, GameData savedGameData, bool isLiteAdventureMode)
    {
        base.Init(levelDefinition, savedGameData, isLiteAdventureMode);
        // Reset first, so a fresh level starts at zero; any saved parameters are then passed to
        // UpdateLevelGoalParameters.
        currentDestroyCount = 0;

        if (savedGameData != null)
        {
            UpdateLevelGoalParameters(savedGameData.levelGoalParameters);
        }

        progressController.SetGoalProgress(currentDestroyCount, requiredDestroyCount);
    }

    public override void ReceiveEvent(EventSystem.IMultipurposeEvent multipurposeEvent)
    {
        if (multipurposeEvent is GridElementDestroyedEvent)
        {
            // Any GridElementDestroyedEvent counts, whatever piece it reports.
            currentDestroyCount++;
            progressController.SetGoalProgress(currentDestroyCount, requiredDestroyCount);

            // Using >= also covers a restored count that is already above the target.
            if (currentDestroyCount >= requiredDestroyCount)
            {
                LevelUp();
            }
        }
    }

    void LevelUp()
    {
        // The bar is reset, and drawn with the target once it is raised.
        currentDestroyCount = 0;
        progressController.Reset();

        requiredDestroyCount += increaseRequiredDestroyCount;
        currentCartTotal += increaseCartTotal;
        progressController.SetGoalProgress(currentDestroyCount, requiredDestroyCount);

        SpawnAdditionalGameElements();
    }

    void SpawnAdditionalGameElements()
    {
        // Ids come from GetRandomArrayByCartTotal, so their prices sum to at least
        // currentCartTotal. The particles start at the progress bar's position.
        var ids = additionalGameElementsConfig.GetRandomArrayByCartTotal(currentCartTotal).Select(x => x.id).ToArray();

        eventSender.SendEventToListeners(new GridElementSpawnDelayed(particleId, GoalBarTransform.position, ids, cell =>
        {
            // This is the same rule the boss goal uses: a cell that exists, is not a hole and
            // holds a piece with a definition id from 2 to 8 and no attachments.
            if (cell != null && cell.AssignedPiece != null && !cell.IsHole)
            {
                var piecesDefinitionId = cell.AssignedPiece.State.DefinitionData.DefintionId;
                if (piecesDefinitionId >= 2 &&
                    piecesDefinitionId <= 8 &&
                    cell.AssignedPiece.GetAttachments().Count == 0)
                {
                    return true;
                }
            }

            return false;
        }, 0.25f));
    }
}
