/*
 * Recolors up to CellCount random colored pieces that are not already blueColorID. A center
 * effect, one recolor event per piece and a delayed match check are bundled into one
 * RecolorPiecesEvent. The grid stays locked until just before the check.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public class WaterSpirit : Spirit
{
    [UnityEngine.SerializeField] private float nextCallDelaySec = 1;
    [UnityEngine.SerializeField] private float actionDelaySec = 0.1f;

    private float checkMatchesDelay = 2.9f;
    private int blueColorID = 2;
    public override void OnAvailableTap()
    {
        List<GridPosition> results = new List<GridPosition>();
        cellsGrid.FindAllCell(results, cell => cell.AssignedPiece != null && 
                                               piecesConfig.IsColoredPiece(cell.AssignedPiece.State.DefinitionData.DefintionId) && cell.PieceColor != blueColorID);
        var endResults = results.OrderBy(n => Random.Instance.Next()).ToArray().Take(CellCount).ToList();

        // Scales with the number of pieces. Example: 4 targets with nextCallDelaySec 1 give 4 s.
        float spawnEffectDelaySec = nextCallDelaySec * endResults.Count;
        int effectId = 2;
        ShowEffectEvent showEffectEvent = new ShowEffectEvent(cellsGrid.CenterGridPos, effectId, spawnEffectDelaySec);
        RecolorPieceEvent[] recolorPieceEvents = new RecolorPieceEvent[endResults.Count];
        endResults.ForEach(position =>
        {
            // Slots each event by its position in endResults, so the array order follows the
            // shuffled order.
            int index = endResults.IndexOf(position);
            int particleId = 1;
            RecolorPieceEvent recolorPieceEvent = new RecolorPieceEvent(position, blueColorID, nextCallDelaySec, actionDelaySec, particleId);
            recolorPieceEvents[index] = recolorPieceEvent;
        });
        
        DelayedCheckMatchesEvent delayedCheckMatchesEvent = new DelayedCheckMatchesEvent(checkMatchesDelay);
        RecolorPiecesEvent recolorPiecesEvent = new RecolorPiecesEvent(showEffectEvent, recolorPieceEvents, delayedCheckMatchesEvent);
        // The lock ends 0.05 s before the 2.9 s check, at 2.85 s.
        cellsGrid.LockStateForTime(checkMatchesDelay - 0.05f);
        cellsGrid.ReceiveEvent(recolorPiecesEvent);
    }
}
