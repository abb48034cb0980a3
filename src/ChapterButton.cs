/*
 * A chapter selector button that turns each MultistateButton state into the animator's "locked"
 * and "selected" flags and a text color for the number. Clicks are passed to ChapterManager only
 * while the button is Active.
 */
using TMPro;
using UnityEngine;

public class ChapterButton : MultistateButton
{

    [SerializeField]
    private ChapterManager chapterManager;

    [SerializeField]
    private Animator animator;
    [SerializeField]
    private TextMeshProUGUI number;



    Color normalColor = new Color(0.9f, 0.9f, 0.9f, 0.9f);
    Color selectedColor = Color.white;
    /// <summary>
    /// Never assigned, so it keeps its default of (0,0,0,0) and a locked chapter's number is drawn
    /// fully transparent.
    /// </summary>
    Color disabledColor;
    public override void SetState(States state)
    {
        this.state = state;
        if (state == States.Active)
        {

            animator.SetBool("locked", false);
            animator.SetBool("selected", false);
            number.color = normalColor;
        }
        if (state == States.Selected)
        {
            animator.SetBool("locked", false);
            animator.SetBool("selected", true);
            number.color = selectedColor;
        }
        if (state == States.Locked)
        {

            animator.SetBool("locked", true);
            animator.SetBool("selected", false);
            number.color = disabledColor;
        }
    }

    /// <summary>
    /// Clicks on Selected or Locked buttons do nothing, and a click on an Active button passes true
    /// as flipPage.
    /// </summary>
    public void OnClicked()
    {
        if (state == States.Active)
        {
            chapterManager.SelectNewChapter(levelId, true);
        }
    }

}
