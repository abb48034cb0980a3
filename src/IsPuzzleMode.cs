/*
 * Condition asset that ignores its event and args and passes exactly when the global user data's
 * puzzle-mode flag is set.
 */
using StateMachine;
using UnityEngine;

[CreateAssetMenu(fileName = "IsPuzzleMode", menuName = "ScriptableObjects/SceneStateMachine/Conditions/IsPuzzleMode", order = 1)]
public class IsPuzzleMode : Condition
{
    public override bool IsSatisfied(StateSwitcherImplementation stateSwitcher, IStateMachineEvent stateMachineEvent,
        IStateArgsProvider defaultStateArgsProvider, IStateArgsProvider overrideArgsProvider)
    {
        return GlobalPlayerDataProvider.getInstance().globalUserData.isPuzzleMode;
    }
}
