/*
 * Runs a boss goal in which the boss's lives come from the level definition. A swap-made match of
 * the current goal colour counts as a hit, and so does a destroyed piece of one type when that
 * type is the goal. Each hit sends particles from the matched cells to the boss; when the first
 * one arrives, the camera shakes and the damage animation plays. After the animation the hit is
 * counted, the bar is redrawn and the goal moves on to the next id in goalIds. Moves are counted
 * separately, and once enough have passed, the next GridStateUpdateEvent makes the boss attack and
 * spawn extra elements.
 */
using System;
using UnityEngine;
using UnityEngine.Serialization;

public class BossLevelGoal : LevelGoalsController
{
    public LevelProgressController progressController;
    public GrayscaleLevelGoalImage levelGoalFrame;
    public BossAnimated bossAnimated;

    /// <summary>
    /// Hits already applied to the boss. It is the only value written to and read back from the
    /// saved parameters.
    /// </summary>
    int currentLivesCount;
    /// <summary>
    /// Hits registered whose damage animation has not yet raised currentLivesCount.
    /// </summary>
    int pendingHitsCount;
    int totalLivesCount;
    /// <summary>
    /// Moves since the last attack. It is reset to 0 each time it reaches
    /// targetMoveCountBetweenHit.
    /// </summary>
    int currentMoveCountBetweenHit;
    int targetMoveCountBetweenHit;
    int additionalElementId;
    int additionalElementsCount;
    /// <summary>
    /// Id that a hit must match. It starts at 0 and is moved along goalIds by UpdateGoal; it is not
    /// saved, so a restored level starts the cycle again.
    /// </summary>
    int currentGoalId;
    int[] goalIds;
    /// <summary>
    /// Set once enough moves have passed; the next GridStateUpdateEvent clears it and starts the
    /// attack.
    /// </summary>
    bool shouldSpawnPieces;
    
    /// <summary>
    /// Animator of the first camera found that has one; it is used only for the shake on each hit.
    /// </summary>
    Animator cameraAnimator;
    
    public override Transform GoalBarTransform => progressController.transform;

    protected override string[] SavedParameters
    {
        get
        {
            // Only the hit count is saved; the move count, goal id and pending hits start fresh
            // when a level is restored.
            return new string[] { $"{currentLivesCount}" };
        }
        set
        {
            SetLevelGoalParameters(value);
        }
    }

    public override void SetLevelGoalParameters(string[] value)
    {
        // Expects at least one entry that holds an integer, as int.Parse throws otherwise.
        currentLivesCount = int.Parse(value[0]);
    }

    public override void Init(LevelLoader.LevelDefinition levelDefinition, GameData savedGameData, bool isLiteAdventureMode)
    {
        base.Init(levelDefinition, savedGameData, isLiteAdventureMode);

        // Lives come from the first goal count. Parameters 0 to 3 give, in order, the moves
        // between attacks, the id of the spawned element, how many are spawned, and the ids the
        // goal cycles through.
        totalLivesCount = levelDefinition.levelGoalCounts[0];
        targetMoveCountBetweenHit = levelDefinition.levelGoalParameters[0].Value;
        additionalElementId = levelDefinition.levelGoalParameters[1].Value;
        additionalElementsCount = levelDefinition.levelGoalParameters[2].Value;
        goalIds = levelDefinition.levelGoalParameters[3].values;

        // Reset before the saved parameters are applied, so a fresh level starts at zero hits and
        // a restored one takes the saved count.
        currentLivesCount = 0;

        if (savedGameData != null)
        {
            UpdateLevelGoalParameters(savedGameData.levelGoalParameters);
        }

        InitGoalImage();
        // UpdateProgressBar also advances the goal from its starting id 0, so unless 0 is in
        // goalIds the first goal becomes goalIds[0]. Its icon replaces the one set by
        // InitGoalImage.
        UpdateProgressBar();

        // Takes the first camera that carries an Animator; if none does, cameraAnimator stays
        // null.
        foreach (var camera in GameObject.FindObjectsOfType<Camera>())
        {
            var animator = camera.GetComponent<Animator>();
            if (animator != null)
            {
                cameraAnimator = animator;
                break;
            }
        }
    }

    void InitGoalImage()
    {
        var imageSource = GetLevelGoalSprite(GlobalPlayerDataProvider.getInstance().globalUserData.levelIndex);
        if (imageSource != null)
        {
            levelGoalFrame.SetImage(imageSource.sprite, imageSource.transform);
        }

        // Requires goalIds to hold at least one id.
        var icon = GetPieceTypeSprite(goalIds[0]);
        progressController.SetTypeIcon(icon);

        progressController.SetGoalProgress(currentLivesCount, totalLivesCount);
        levelGoalFrame.SetGoalProgress(currentLivesCount, totalLivesCount);
    }

    void UpdateProgressBar()
    {
        progressController.SetGoalProgress(currentLivesCount, totalLivesCount);
        UpdateGoal();
        levelGoalFrame.SetGoalProgress(currentLivesCount, totalLivesCount);
    }

    void UpdateGoal()
    {
        // IndexOf returns -1 when currentGoalId is not in goalIds, which makes nextIndex 0.
        // Example: with goalIds {3, 5} and a start at 0, the goal becomes 3, then 5, then 3 again.
        // With {3, 5, 3} the lookup always finds the first 3, so the last entry is never reached.
        var currentIndex = Array.IndexOf(goalIds, currentGoalId);
        var nextIndex = (currentIndex + 1) % goalIds.Length;

        currentGoalId = goalIds[nextIndex];
        var icon = GetLevelGoalPieceSprite(currentGoalId);
        progressController.SetTypeIcon(icon);
    }

    void TakeDamage(int id, GridPosition[] origins)
    {
        var color = piecesConfig.GetRgbColorForId(id);
        
        // The level-complete check runs before the counter is raised, which happens only after the
        // animations, so it counts the hits still animating and fires on the hit that takes the
        // last life.
        if (currentLivesCount + pendingHitsCount == totalLivesCount - 1)
        {
            eventSender.SendEventToListeners(new LevelCompleteEvent(true));
            this.MoveCounterController.ReceiveEvent(new MoveMadeEvent(MoveMadeEvent.MoveType.SwapAndMatch));
        }

        // Example: with 5 lives, 3 counted and 1 still animating, a new hit sees 3 + 1 == 4 and
        // completes the level. It is then counted as pending, so a later hit does not meet the
        // equality again.
        pendingHitsCount++;
        // Only the particle from the first origin carries the callback, so the shake, the damage
        // animation and the count happen once per hit however many cells matched. This is why
        // origins must hold at least one position.
        eventSender.SendEventToListeners(new RequestSpawnParticleEvent(origins[0], bossAnimated.damageOriginTransform.position, 2, () =>
        {
            cameraAnimator.Play("ShakeGridCam");
            
            bossAnimated.PlayTakeDamageAnimation(() =>
            {
                // Runs after the damage animation. The pending hit becomes a counted one, the move
                // count is checked again, and UpdateProgressBar redraws the bar and moves the goal
                // to the next id.
                pendingHitsCount--;
                currentLivesCount++;
                UpdateGameState();
                UpdateProgressBar();
            });
        }, 0.25f, color));


        // The other origins only send particles, each with an empty callback.
        for (int i = 1; i < origins.Length; i++)
        {
            eventSender.SendEventToListeners(new RequestSpawnParticleEvent(origins[i], bossAnimated.damageOriginTransform.position, 2, () =>
            {
            }, 0.25f, color));
        }
    }

    public override void ReceiveEvent(EventSystem.IMultipurposeEvent multipurposeEvent)
    {
        if (multipurposeEvent is MatchMadeEvent)
        {            
            MatchMadeEvent matchEvent = multipurposeEvent as MatchMadeEvent;

            // Only matches flagged CausedBySwap whose colour equals the current goal are hits. A
            // null Color never equals the goal, so .Value is read only when it is set.
            if (matchEvent.CausedBySwap && matchEvent.Color == currentGoalId)
            {
                TakeDamage(matchEvent.Color.Value, matchEvent.MatchCells);
            }
        }

        if (multipurposeEvent is GridElementDestroyedEvent)
        {            
            var pieceDestroyEvent = multipurposeEvent as GridElementDestroyedEvent;

            if (pieceDestroyEvent.PieceType == 98 && pieceDestroyEvent.PieceType == currentGoalId)
            {
                TakeDamage(pieceDestroyEvent.PieceType, new GridPosition[1] { pieceDestroyEvent.GridPosition });
            }
        }

        if (multipurposeEvent is MoveMadeEvent)
        {
            // Each move event is counted and may set the attack flag through UpdateGameState.
            currentMoveCountBetweenHit++;
            UpdateGameState();
        }

        if (multipurposeEvent is GridStateUpdateEvent && shouldSpawnPieces)
        {
            // The flag is cleared before spawning, so one setting of the flag gives exactly one
            // attack.
            shouldSpawnPieces = false;
            SpawnAdditionalGameElements();
        }
    }

    void UpdateGameState()
    {
        // Example: with a target of 3, the third move resets the count to 0 and sets the flag. A
        // target of 0 or less sets it on every check.
        if (currentMoveCountBetweenHit >= targetMoveCountBetweenHit)
        {
            currentMoveCountBetweenHit = 0;
            shouldSpawnPieces = true;
        }
    }

    GridPosition forcedPosition = null;
    public void ForceSpawnElement(int x, int y)
    {
        // SpawnAdditionalGameElements copies the count and the position into locals before the
        // attack animation starts. Restoring both fields right after the call therefore leaves
        // what the delayed callback spawns unchanged. x is used as the column and y as the row.
        var spawnCount = additionalElementsCount;
        additionalElementsCount = 1;
        forcedPosition = new GridPosition(x, y);
        SpawnAdditionalGameElements();
        additionalElementsCount = spawnCount;
        forcedPosition = null;
    }

    void SpawnAdditionalGameElements()
    {
        var elementsCount = additionalElementsCount;
        GridPosition[] positions = null;
        // A copy of the forced position is used. Otherwise positions stays null and the event
        // carries no positions.
        if (forcedPosition != null)
        {
            positions = new GridPosition[1] { new GridPosition(forcedPosition.Column, forcedPosition.Row) };
        }
        
        // The spawn event is sent only when the attack animation calls back, using the count
        // captured above.
        bossAnimated.PlayAttackAnimation(() =>
        {
            var elementIds = new System.Collections.Generic.List<int>();
            for (int i = 0; i < elementsCount; i++)
            {
                elementIds.Add(additionalElementId);
            }

            eventSender.SendEventToListeners(new GridElementSpawnDelayed(particleId, bossAnimated.attackOriginTransform.position, elementIds.ToArray(),
                cell =>
                {
                    // A cell qualifies only if it exists, holds a piece and is not a hole, and
                    // that piece has a definition id from 2 to 8 inclusive and no attachments.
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
                }, 0.35f,positions));
        });
    }
}
