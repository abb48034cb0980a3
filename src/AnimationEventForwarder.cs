/*
 * Forwards an animation event to a string UnityEvent, passing the name of the first clip playing
 * on layer 0 of the animator; OnValidate fills the animator from the same object when it is unset.
 */
using UnityEngine;
using UnityEngine.Events;

public class AnimationEventForwarder : MonoBehaviour
{
    public Animator animator;
    
    [System.Serializable]
    public class UnityEventString : UnityEvent<string>
    {
    }
    
    public UnityEventString callback;
        
    public void OnAnimationEvent()
    {
        if (callback != null)
        {
            AnimatorClipInfo[] animatorClipInfo = animator.GetCurrentAnimatorClipInfo(0);
            callback.Invoke(animatorClipInfo[0].clip.name);
        }
    }

    private void OnValidate()
    {
        if (animator == null)
        {
            animator = GetComponent<Animator>();
        }
    }
}
