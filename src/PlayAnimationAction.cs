/*
 * Plays a PlayAnimationRequestedEvent by handing the request and its callback to the owner's
 * visual component. When the owner has no visual, the callback is answered at once with
 * VisualComponentMissing. A health-specific Idle request that no longer matches the element's
 * health is answered with Cancelled instead of being played. Owners that are not grid elements get
 * no answer at all.
 */
using UnityEngine;

[CreateAssetMenu
(
    fileName = "PlayAnimationAction",
    menuName = "ScriptableObjects/Operations/PlayAnimation",
    order = 1
)]
public class PlayAnimationAction : StateMachine.Operation {
    public override bool DoesAcceptEvent (StateMachine.IStateMachineEvent stateMachineEvent) {
        return stateMachineEvent is PlayAnimationRequestedEvent;
    }

    public override void Execute (
                                  StateMachine.StateSwitcherImplementation        stateSwitcher,
                                  StateMachine.IStateMachineEvent                 stateMachineEvent,
                                  StateMachine.IStateArgsProvider                 defaultStateArgsProvider,
                                  StateMachine.IStateArgsProvider overrideStateArgsProvider
                                 ) {
        var animationRequestedEvent = MaybeCastEventToType<PlayAnimationRequestedEvent>(stateMachineEvent);

        var gridElement = stateSwitcher.Owner as IGridElement;
        if (gridElement == null)
        {
            return;
        }
        
        if (gridElement.HasVisualComponent()) {
            GameElementVisual visual = gridElement.GetVisualComponent();
            // Only Idle requests with a positive Variation are checked against health. For
            // example, Variation 2 plays only while RemainingHealth is 2, while Variation 0 or -1
            // skips this check.
            if (animationRequestedEvent.Request.Animation == GameElementAnimation.Idle && animationRequestedEvent.Request.Variation > 0)
            {
                IDamageable damageable = gridElement.GetDamageableComponent();

                // Elements without a damageable component play the request unchecked.
                if (damageable != null)
                {
                    // A dropped request is answered with Cancelled, so waiting callers do not stall.
                    if (animationRequestedEvent.Request.Variation != damageable.RemainingHealth())
                    {
                        animationRequestedEvent.ResponseCallback?.Invoke(new GameElementAnimationResponse(animationRequestedEvent.Request,
                                                                                                          GameElementAnimationResult.Cancelled));
                        return;
                    }
                }
            }
            // The callback is passed on, so answering it becomes the visual's job.
            visual.PlayAnimation(animationRequestedEvent.Request, animationRequestedEvent.ResponseCallback);
        }
        else {
            animationRequestedEvent
               .ResponseCallback
               ?.Invoke(new GameElementAnimationResponse(animationRequestedEvent.Request,
                                                         GameElementAnimationResult.VisualComponentMissing));
        }
    }
}
