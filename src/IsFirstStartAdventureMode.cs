/*
 * Scene state machine condition asset that ignores its event and args and passes exactly when the
 * global user data marks the first start of adventure mode.
 */
using StateMachine;
using UnityEngine;

[CreateAssetMenu(fileName = "IsFirstStartAdventureMode", menuName = "ScriptableObjects/SceneStateMachine/Conditions/IsFirstStartAdventureMode", order = 1)]
public class IsFirstStartAdventureMode : Condition
{
    public override bool IsSatisfied(StateSwitcherImplementation stateSwitcher, IStateMachineEvent stateMachineEvent, IStateArgsProvider defaultStateArgsProvider, IStateArgsProvider overrideArgsProvider)
    {
        return GlobalPlayerDataProvider.getInstance().globalUserData.isFirstStartAdventureMode;
    }
}
