using StateMachine;
using UnityEngine;

[CreateAssetMenu(fileName = "ChangeDialogueModeAfterComplete", menuName = "ScriptableObjects/SceneStateMachine/Operations/ChangeDialogueModeAfterComplete", order = 1)]
public class ChangeDialogueModeAfterComplete : Operation
{
    public override bool DoesAcceptEvent(IStateMachineEvent stateMachineEvent)
    {
        return true;
    }

    /// <summary>
    /// Steps the global dialogue mode: PostLevel becomes PreLevel, and PreLevel or Gameplay becomes
    /// Gameplay. Any other value also falls back to Gameplay.
    /// </summary>
    public override void Execute(StateSwitcherImplementation stateSwitcher, IStateMachineEvent stateMachineEvent, IStateArgsProvider defaultStateArgsProvider, IStateArgsProvider overrideStateArgsProvider = null)
    {
        DialogueMode expDialogueMode = DialogueMode.Gameplay;
        switch(GlobalPlayerDataProvider.getInstance().DialogueMode)
        {
            case DialogueMode.PreLevel: expDialogueMode = DialogueMode.Gameplay; break;
            case DialogueMode.PostLevel: expDialogueMode = DialogueMode.PreLevel; break;
            case DialogueMode.Gameplay: break;
        }
        GlobalPlayerDataProvider.getInstance().DialogueMode = expDialogueMode;
    }

    public override System.Collections.Generic.HashSet<System.Type> GetRequiredArgTypes()
    {
        return new System.Collections.Generic.HashSet<System.Type>()
        {
        };
    }
}
