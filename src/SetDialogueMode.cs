/*
 * Sets the global dialogue mode to the value in DialogueModeArgs for every event it receives.
 */
using StateMachine;
using UnityEngine;

[CreateAssetMenu(fileName = "SetDialogueMode", menuName = "ScriptableObjects/SceneStateMachine/Operations/SetDialogueMode", order = 1)]
public class SetDialogueMode : Operation
{
    public override bool DoesAcceptEvent(IStateMachineEvent stateMachineEvent)
    {
        return true;
    }

    public override void Execute(StateSwitcherImplementation stateSwitcher, IStateMachineEvent stateMachineEvent, IStateArgsProvider defaultStateArgsProvider, IStateArgsProvider overrideStateArgsProvider = null)
    {
        // Both providers are handed to MaybeExtractArgsFromProviders, so the override provider can
        // take part in supplying the args.
        GlobalPlayerDataProvider.getInstance().DialogueMode = MaybeExtractArgsFromProviders<DialogueModeArgs>(defaultStateArgsProvider, overrideStateArgsProvider).dialogueMode;
    }

    public override System.Collections.Generic.HashSet<System.Type> GetRequiredArgTypes()
    {
        return new System.Collections.Generic.HashSet<System.Type>()
        {
            typeof(DialogueModeArgs),
        };
    }
}
/// <summary>
/// The dialogue mode to apply.
/// </summary>
public class DialogueModeArgs : IStateArgs
{
    public DialogueMode dialogueMode;
}
