/*
 * Keeps the chapter buttons' states in step with the chosen chapter. SetStates assigns every
 * button its state from two indices, and SelectNewChapter moves the selection and asks BookManager
 * to load the clicked chapter's levels. Clicks are ignored while a page flip is in progress.
 */
using BookCurlPro;
using System;
using System.Collections.Generic;
using UnityEngine;

public class ChapterManager : MonoBehaviour
{
    [SerializeField]
    private List<ChapterButton> chapters;

    [SerializeField]
    BookManager bookManager;


    private int selectedIndex;

    /// <summary>
    /// The Selected test comes before the unlock test, so with selected 2 and lastActive 3, ids 1
    /// and 3 become Active, 2 becomes Selected, and 4 and above stay Locked.
    /// </summary>
    public void SetStates(int selectedIndex, int lastActiveIndex)
    {
        this.selectedIndex = selectedIndex;
        foreach (var chapter in chapters)
        {
            MultistateButton.States state = MultistateButton.States.Locked;
            if (chapter.levelId == selectedIndex)
            {
                state = MultistateButton.States.Selected;
            }
            else if (chapter.levelId <= lastActiveIndex)
            {
                state = MultistateButton.States.Active;
            }
            chapter.SetState(state);
        }
    }
    public void SelectNewChapter(int clickedIndex, bool flipPage)
    {
        if (!bookManager.flippingPage)
        {
            // Both lookups throw if no button has the id, so selectedIndex must already name an
            // existing chapter.
            ChapterButtonWithId(selectedIndex).SetState(MultistateButton.States.Active);
            ChapterButtonWithId(clickedIndex).SetState(MultistateButton.States.Selected);
            selectedIndex = clickedIndex;
            bookManager.LoadLevels(clickedIndex, flipPage);

        }
    }

    private ChapterButton ChapterButtonWithId(int id)
    {
        foreach (var chapter in chapters)
        {
            if (chapter.levelId == id)
            {
                return chapter;
            }
        }
        throw new Exception("Chapter button with id " + id + " not found");
    }
}
