/*
 * Runs the fire spirit's effect by choosing target cells and sending one fireball along a route
 * through them. Colored cells are picked first, skipping any cell that touches an already picked
 * cell. If that gives fewer than CellCount cells, random occupied cells make up the difference.
 * Each route section damages its cell when the fireball reaches it. The grid is locked while the
 * fireball flies and is unlocked by the last section. The launch itself waits fireballDelay
 * seconds in a coroutine.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class FireSpirit : Spirit
{
    public float fireballDelay = 1;

    public RouteMovementLogic fireball;
    
    public override void OnAvailableTap()
    {
        List<GridPosition> results = new List<GridPosition>();
        // The predicate reads results, so the spacing rule only works if FindAllCell appends each
        // matching cell before it tests the next one.
        cellsGrid.FindAllCell(results, cell =>
        {
            // With whole-number coordinates the strict bounds admit only the same row or column,
            // so only the four edge neighbours block a cell, not the diagonals. FirstOrDefault
            // yields null when no picked cell is adjacent.
            GridPosition pickedNeighbour =
                results.FirstOrDefault((position => 
                    (position.Column == cell.Position.Column - 1 && cell.Position.Row - 1 < position.Row && position.Row < cell.Position.Row + 1) ||
                    (position.Column == cell.Position.Column + 1 && cell.Position.Row - 1 < position.Row && position.Row < cell.Position.Row + 1) ||
                    (position.Row == cell.Position.Row - 1 && cell.Position.Column - 1 < position.Column && position.Column < cell.Position.Column + 1) ||
                    (position.Row == cell.Position.Row + 1 && cell.Position.Column - 1 < position.Column && position.Column < cell.Position.Column + 1)));
            bool hasNoPickedNeighbour = pickedNeighbour == null;
            bool isColored = piecesConfig.IsColoredPiece(cell.AssignedPiece?.State.DefinitionData.DefintionId);
            return hasNoPickedNeighbour && isColored;
        });

        // This is the top-up step. Example: CellCount 5 with 3 spaced colored cells adds 2 random
        // occupied cells not already chosen.
        if (results.Count < CellCount)
        {
            List<GridPosition> otherCells = new List<GridPosition>();
            cellsGrid.FindAllCell(otherCells, cell =>
            {
                return cell.AssignedPiece != null && !results.Contains(cell.Position);
            });
            otherCells =
                otherCells.OrderBy(n => Random.Instance.Next()).Take(CellCount - results.Count).ToList();
            results.AddRange(otherCells);
        }
        
        var max = DamageEffect.damageSources.Select(source => source.delayInSec).Max();
        
        int index = 0;
        List<RouteSection> sections = new List<RouteSection>();
        // The shuffle sets the order the fireball visits the targets. Take caps the list at
        // CellCount.
        var targets = results.OrderBy(n => Random.Instance.Next()).ToArray().Take(CellCount).ToList();
        targets.ForEach(position =>
            {
                int effectObjectID = 12;

                RouteSection routeSection = new RouteSection(cellsGrid.CellsContainer.CellToWorldPosition(position));
                // Every section except the last resets the fireball's speed and damages its cell
                // when it ends.
                if (index < targets.Count - 1)
                {
                    routeSection.OnSectionEnded = () =>
                    {
                        fireball.ResetSpeed();
                        ApplyDamageEffectEvent effectEvent = new ApplyDamageEffectEvent(position, DamageEffect, 0,
                            effectObjectID);
                        cellsGrid.ReceiveEvent(effectEvent);
                    };
                }
                else
                {
                    // The last section also releases the lock set before launch, and it does this
                    // before applying its own damage.
                    routeSection.OnSectionEnded = () =>
                    {
                        cellsGrid.ReceiveEvent(new ChangeLockedStateEvent(false));
                        ApplyDamageEffectEvent effectEvent = new ApplyDamageEffectEvent(position, DamageEffect, 0,
                            effectObjectID);
                        cellsGrid.ReceiveEvent(effectEvent);
                    };
                }
                
                sections.Add(routeSection);
                index++;
            });
        Route newRoute = new Route(sections);
        fireball.SetRoute(newRoute);
        // Returns the fireball to its parent's origin so each route starts from the same point.
        fireball.transform.localPosition = Vector3.zero;
        cellsGrid.ReceiveEvent(new ChangeLockedStateEvent(true));
        StartCoroutine(LaunchFireball(fireballDelay));
    }

    /// <summary>
    /// Shows the fireball only after the delay. It is hidden again when it finishes the route.
    /// </summary>
    private IEnumerator LaunchFireball(float delay)
    {
        yield return new WaitForSeconds(delay);
        fireball.gameObject.SetActive(true);
        fireball.StartMoving(() => fireball.gameObject.SetActive(false), RouteMovementDefintion.RouteMovementType.Fireball);
    }
}
