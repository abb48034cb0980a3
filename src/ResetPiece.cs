/*
 * On a ResetEvent, restores the owning grid element. Its health is reset first and then
 * overwritten with saved health from the event, but only when the saved entry matches the
 * element's definition id and is nonzero. Finally its visual is reset and enabled. Pieces read the
 * single pieceHealthData entry, while attachments look up their entry by id in attachmentDatas.
 * Owners that are not grid elements are ignored.
 */
using UnityEngine;
using System.Linq;

[CreateAssetMenu
(
    fileName = "ResetPiece",
    menuName = "ScriptableObjects/Operations/ResetPiece",
    order = 1
)]
public class ResetPiece : StateMachine.Operation {
    public override bool DoesAcceptEvent (StateMachine.IStateMachineEvent stateMachineEvent) {
        return stateMachineEvent is ResetEvent;
    }

    public override void Execute (
                                  StateMachine.StateSwitcherImplementation         stateSwitcher,
                                  StateMachine.IStateMachineEvent                  stateMachineEvent,
                                  StateMachine.IStateArgsProvider                  defaultStateArgsProvider,
                                  StateMachine.IStateArgsProvider overrideStateArgsProvider = null
                                 ) {
        
        var resetEvent = MaybeCastEventToType<ResetEvent>(stateMachineEvent);

        if (!(stateSwitcher.Owner is IGridElement gridElement))
        {
            return;
        }

        ResetGridElement(stateMachineEvent, gridElement);
    }

    private void ResetGridElement(StateMachine.IStateMachineEvent stateMachineEvent, IGridElement gridElement)
    {
        IDamageable damageable = gridElement.GetDamageableComponent();
        if (damageable != null)
        {
            // Health always goes back through ResetHealth first, so with no matching saved data
            // the element keeps whatever that call set.
            damageable.ResetHealth();

            var resetEvent = (stateMachineEvent as ResetEvent);

            if (gridElement is Piece piece)
            {
                var pieceData = resetEvent.pieceHealthData;
                // A saved value of 0 counts as no data, and an entry for another definition is
                // ignored. For example, a matching id with remainingHealth 2 sets health to 2.
                // Only a DamageableGridElement component can be set.
                if (pieceData.remainingHealth != 0 && gridElement.GetDefinitionData().DefintionId == pieceData.id)
                {
                    if (damageable is DamageableGridElement damageableElement)
                    {
                        damageableElement.SetHealth(pieceData.remainingHealth);
                    }
                }
            }
            if (gridElement is GridElementAttachment)
            {
                // find matching attachment data
                if (resetEvent.attachmentDatas.Length > 0)
                {
                    // Takes the first entry whose id equals this element's definition id, ignoring
                    // any later duplicates; the result is null when nothing matches.
                    var attachmentData = resetEvent.attachmentDatas.FirstOrDefault(x => x.id == gridElement.GetDefinitionData().DefintionId);
                    // Logs the looked-up health only for the GRID_BLOCKER_COIN definition. The
                    // null-conditional prints an empty value when no entry matched.
                    if (gridElement.GetDefinitionData().DefintionId == GridElement.GRID_BLOCKER_COIN)
                    {
                        Debug.Log("id/" + gridElement.GetDefinitionData().DefintionId  + "/" + attachmentData?.remainingHealth);
                    }

                    if (attachmentData != null && attachmentData.remainingHealth != 0)
                    {
                        if (damageable is DamageableGridElement damageableElement)
                        {
                            damageableElement.SetHealth(attachmentData.remainingHealth);
                        }
                    }
                }
            }
            
        }
        
        // The visual is reset and re-enabled even when the element has no damageable component.
        var visual = gridElement.GetVisualComponent();
        visual?.ResetVisual();
        visual?.SetEnabled(true);
    }
}
