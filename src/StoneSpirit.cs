/*
 * Damages up to CellCount cells, with obstacle cells first and colored cells added only when
 * obstacles run short. Cells in the same column as a drop piece, at a higher row index, are
 * damaged before the others. Hits are staggered so they land one after another.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class StoneSpirit : Spirit
{
    private int effectObjectID = 10;
    public override void OnAvailableTap()
    {
        List<GridPosition> obstacleResults = new List<GridPosition>();
        List<GridPosition> results = new List<GridPosition>();
      
        cellsGrid.FindAllCell(results, cell => 
            cell.AssignedPiece != null && piecesConfig.IsDropPiece(cell.AssignedPiece.State.DefinitionData.DefintionId));
       
        List<GridPosition> priorityPositions = new List<GridPosition>();
        foreach (GridPosition result in results)
        {
            // Marks every row after the drop piece's row, up to the grid's row count, in that
            // column.
            for (int j = result.Row+1; j < cellsGrid.CellsContainer.Size.Row; j++)
            {
                priorityPositions.Add(new GridPosition(result.Column, j));
            }
        }
        
        cellsGrid.FindAllCell(obstacleResults, cell => 
            cell.AssignedPiece != null && 
            !piecesConfig.IsDropPiece(cell.AssignedPiece.State.DefinitionData.DefintionId) && 
            piecesConfig.IsObstaclePiece(cell.AssignedPiece.State.DefinitionData.DefintionId));
        obstacleResults = obstacleResults.OrderBy(n => Random.Instance.Next()).ToList();
        
        // Colored cells go after the shuffled obstacles, so obstacles keep precedence within each
        // priority group.
        if (obstacleResults.Count < CellCount)
        {
            List<GridPosition> coloredResults = new List<GridPosition>();
            cellsGrid.FindAllCell(coloredResults, cell => 
                cell.AssignedPiece != null && piecesConfig.IsColoredPiece(cell.AssignedPiece.State.DefinitionData.DefintionId));
            coloredResults = coloredResults.OrderBy(n => Random.Instance.Next()).ToList();
            obstacleResults.AddRange(coloredResults);
        }

        // Filtering keeps the shuffled order while moving priority cells to the front.
        var endResults  = obstacleResults.Where(position => priorityPositions.Contains(position)).ToList();
        
        if (endResults.Count < CellCount)
        {
            endResults.AddRange(obstacleResults.Where(position => !priorityPositions.Contains(position)));
        } 
        
        int index = 0;
        endResults.Take(CellCount).ToList()
        .ForEach((position =>
        {
            // The delay starts at 0.5 s and adds 0.15 s per target; the third target (index 2)
            // lands at 0.8 s.
            ApplyDamageEffectEvent effectEvent = new ApplyDamageEffectEvent(position, DamageEffect, (0.5f + (index * 0.15f)), effectObjectID);
            cellsGrid.ReceiveEvent(effectEvent);
            index++;
        }));
    }
}
