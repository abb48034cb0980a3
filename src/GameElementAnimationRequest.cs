/*
 * Serializable state args that name an animation and a variation; both constructors default the
 * variation to -1, and the parameterless one uses GameElementAnimation.None.
 */
using StateMachine;
using System;
using UnityEngine;

[Serializable]
public class GameElementAnimationRequest : IStateArgs
{
    [HideInInspector] public string name = "Animation request";

    [SerializeField] GameElementAnimation animation;
    /// <summary>
    /// Used as the lookup key into GameElementVisualPaths variations and compared by
    /// AnimationCompleted.
    /// </summary>
    [SerializeField] int variation;

    public GameElementAnimationRequest()
    {
        animation = GameElementAnimation.None;
        variation = -1;
    }

    public GameElementAnimationRequest(GameElementAnimation animation, int variation = -1)
    {
        this.Animation = animation;
        this.Variation = variation;
    }

    public GameElementAnimation Animation { get { return animation; } set { animation = value; } }
    public int Variation { get { return variation; } set { variation = value; } }
}
