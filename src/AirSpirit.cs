/*
 * On tap, damages a random selection of colored pieces that share the grid's most frequent color,
 * after showing an effect at the grid center. Damage events are spaced out so they land one after
 * another, and the grid is locked until the last one is due.
 */
using System.Collections.Generic;
using System.Linq;

public class AirSpirit : Spirit
{
	private int effectObjectID = 9;

	public override void OnAvailableTap()
	{
		List<GridPosition> pieceCells = new List<GridPosition>();
		int? frequentColor = cellsGrid.FindFrequentColor();
		cellsGrid.FindAllCell(pieceCells, (Cell cell) => cell.AssignedPiece != null && piecesConfig.IsColoredPiece(cell.AssignedPiece.State.DefinitionData.DefintionId) && cell.PieceColor == frequentColor);
		ShowEffectEvent evt = new ShowEffectEvent(cellsGrid.CenterGridPos, effectObjectID);
		cellsGrid.ReceiveEvent(evt);
		float maxEffectDelayInSec = DamageEffect.damageSources.Select((LineDamageSourceDefinition source) => source.delayInSec).Max();
		int index = 0;
		// Ordering by random keys shuffles the matching cells, and Take keeps at most CellCount of
		// them, fewer if fewer match.
		pieceCells.ToArray().OrderBy((GridPosition n) => Random.Instance.Next()).Take(CellCount).ToList()
			.ForEach(delegate(GridPosition position)
			{
				ApplyDamageEffectEvent damageEvent = new ApplyDamageEffectEvent(position, DamageEffect, index++ * maxEffectDelayInSec);
				cellsGrid.ReceiveEvent(damageEvent);
			});
		// With CellCount 3 and a largest source delay of 0.2 s, the lock lasts 0.4 s, which is
		// when the third hit starts.
		cellsGrid.LockStateForTime((CellCount - 1) * maxEffectDelayInSec);
	}
}
