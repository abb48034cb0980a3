/*
 * A ScriptableObject scene state whose serialized interactions, transitions and typed args
 * container are handed to a lazily created StateImplementation, which processes events. In the
 * editor, OnValidate checks the transitions and interactions and reshapes the args container to
 * the types returned by GetRequiredArgTypes.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using StateMachine;
using UnityEngine.SceneManagement;

[CreateAssetMenu(fileName = "SceneState", menuName = "ScriptableObjects/SceneStateMachine/SceneState", order = 1)]
public class SceneState : ScriptableObject, IState, IStateInteractionsProvider, IStateTransitionsProvider, IStateArgsProvider
{
    [SerializeField]
    private List<Interaction> interactions;

    [SerializeField]
    private List<Transition> transitions;
    
    public StateArgsContainer argsContainer = new StateArgsContainer();

    public List<Interaction> Interactions => interactions;

    public List<Transition> Transitions => transitions;

    public T GetArgsOfType<T>() where T : IStateArgs
    {
        return argsContainer.GetArgsOfType<T>();
    }

    public void AddArgsOfType<T>(T args) where T : IStateArgs 
    {
        argsContainer.AddArgsOfType(args);
    }

    public void RemoveArgsOfType<T>() where T : IStateArgs
    {
        argsContainer.RemoveArgsOfType<T>();
    }

    private StateImplementation implementation;

    private StateImplementation Implementation
    {
        get
        {
            if (implementation == null)
            {
                // This object is the interactions, transitions and args provider all at once, so
                // the implementation reads the lists and the container above.
                implementation = new StateImplementation(this, this, this);
            }

            return implementation;
        }
    }

    public void ProcessEvent(EventTrigger trigger, StateSwitcherImplementation stateSwitcher, IStateMachineEvent stateMachineEvent)
    {
        Implementation.ProcessEvent(trigger, stateSwitcher, stateMachineEvent);
    }

    void OnValidate()
    {
        Implementation.ValidateTransitions();
        
        foreach (var interaction in interactions)
        {
            interaction.Validate();
        }

        foreach (var transition in transitions)
        {
            transition.ValidateStateArgs();
        }

        argsContainer.UpdateArgsList(GetRequiredArgTypes());
    }

    public int GetPriority()
    {
        // This reads the backing field rather than the lazy property, so it needs the
        // implementation to have been created first by ProcessEvent or OnValidate.
        return implementation.GetPriority();
    }

    /// <summary>
    /// Subclasses can override this to require more arg types; the base requires only
    /// SceneStateArgs.
    /// </summary>
    public virtual HashSet<Type> GetRequiredArgTypes()
    {
        var argsTypes = new HashSet<Type>();
        argsTypes.Add(typeof(SceneStateArgs));
        return argsTypes;
    }

}
