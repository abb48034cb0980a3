/*
 * Advances the global dialogue mode after a dialogue ends: PostLevel becomes PreLevel, PreLevel
 * becomes Gameplay, and Gameplay stays Gameplay. It accepts every event and needs no state args.
 */
using StateMachine;
using UnityEngine;

[CreateAssetMenu(fileName = "ChangeDialogueModeAfterComplete", menuName = "ScriptableObjects/SceneStateMachine/Operations/ChangeDialogueModeAfterComplete", order = 1)]
public class ChangeDialogueModeAfterComplete : Operation
{
    public override bool DoesAcceptEvent(IStateMachineEvent stateMachineEvent)
    {
        return true;
    }

    public override void Execute(StateSwitcherImplementation stateSwitcher, IStateMachineEvent stateMachineEvent, IStateArgsProvider defaultStateArgsProvider, IStateArgsProvider overrideStateArgsProvider = null)
    {
        // Gameplay is the starting value, so any mode the switch does not list is also written
        // back as Gameplay.
        DialogueMode nextDialogueMode = DialogueMode.Gameplay;
        switch(GlobalPlayerDataProvider.getInstance().DialogueMode)
        {
            case DialogueMode.PreLevel: nextDialogueMode = DialogueMode.Gameplay; break;
            case DialogueMode.PostLevel: nextDialogueMode = DialogueMode.PreLevel; break;
            case DialogueMode.Gameplay: break;
        }
        GlobalPlayerDataProvider.getInstance().DialogueMode = nextDialogueMode;
    }

    public override System.Collections.Generic.HashSet<System.Type> GetRequiredArgTypes()
    {
        return new System.Collections.Generic.HashSet<System.Type>()
        {
        };
    }
}
