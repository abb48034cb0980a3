/*
 * A level selector button. SetState turns the state into the animator's "locked" and "selected"
 * flags, and OnClicked passes levelId to LevelManager only while the button is Active.
 */
using UnityEngine;

public class LevelButton : MultistateButton
{
    [SerializeField]
    private LevelManager levelManager;
    [SerializeField]
    private Animator stateAnimator;

    public void OnClicked()
    {
        if (state == States.Active)
        {
            levelManager.SelectNewLevel(levelId);
        }
    }
    /// <summary>
    /// Each branch sets both flags, so moving between any two states leaves no flag from the old
    /// state.
    /// </summary>
    public override void SetState(States state)
    {
        this.state = state;
        if (state == States.Active)
        {

            stateAnimator.SetBool("locked", false);
            stateAnimator.SetBool("selected", false);
        }
        if (state == States.Selected)
        {
            stateAnimator.SetBool("locked", false);
            stateAnimator.SetBool("selected", true);
        }
        if (state == States.Locked)
        {

            stateAnimator.SetBool("locked", true);
            stateAnimator.SetBool("selected", false);
        }
    }

}
