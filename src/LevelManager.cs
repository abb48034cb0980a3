/*
 * Drives the row of level buttons for one chapter. SetLevelImagesForChapter gives the buttons
 * consecutive level ids and icons and resizes the row. SetLevelButtonStates and SelectNewLevel
 * match buttons by those ids, and SelectNewLevel asks BookManager to show the clicked level unless
 * a page flip is running.
 */
using BookCurlPro;
using System.Collections.Generic;
using UnityEngine;
using System;
using UnityEngine.U2D;
using TMPro;
using UnityEngine.UI;

public class LevelManager : MonoBehaviour
{
    public int buttonWidth = 60;
    public int overlap = 8;
    [SerializeField]
    private List<LevelButton> levelButtons;

    [SerializeField]
    BookManager bookManager;
    private int selectedIndex;
    public RectTransform edgeImage;
    /// <summary>
    /// lastUnlockedIndex is inclusive, and the selected id is marked Selected even if it is above
    /// that index.
    /// </summary>
    public void SetLevelButtonStates(int selectedIndex, int lastUnlockedIndex)
    {
        this.selectedIndex = selectedIndex;
        foreach (var button in levelButtons)
        {
            MultistateButton.States newState = MultistateButton.States.Locked;
            if (button.levelId == selectedIndex)
            {
                newState = MultistateButton.States.Selected;
            }
            else if (button.levelId <= lastUnlockedIndex)
            {
                newState = MultistateButton.States.Active;
            }
            button.SetState(newState);
        }
    }

    public void SetLevelImagesForChapter(Chapter chapter, int currentLevel)
    {

        // Buttons take the ids MinLevelId, MinLevelId+1 and so on in list order, and any button
        // past MaxLevelId is hidden.
        int levelId = chapter.MinLevelId;

        foreach (var button in levelButtons)
        {
            if (levelId > chapter.MaxLevelId)
            {
                // not enough levels in chapter to feed all level buttons
                button.gameObject.SetActive(false);
                continue;
            }
            button.gameObject.SetActive(true);
            button.levelId = levelId;
            button.stateImage.sprite = chapter.GetLevel(levelId).smallIcon;
            levelId++;
        }
        var rectTransform = transform as RectTransform;
        // The row is the buttons side by side, each neighbouring pair overlapping, plus the edge
        // image. With 5 levels, width 60, overlap 8 and an edge 20 wide, this gives 5*60 - 4*8 +
        // 20 = 288.
        rectTransform.sizeDelta = new Vector2(chapter.LevelsCount * buttonWidth - (chapter.LevelsCount - 1) * overlap + edgeImage.sizeDelta.x, rectTransform.sizeDelta.y);
    }

    public void SelectNewLevel(int clickedIndex)
    {
        if (!bookManager.flippingPage)
        {
            // Throws if either id is not on one of the current buttons.
            LevelButtonWithLevelId(selectedIndex).SetState(MultistateButton.States.Active);
            LevelButtonWithLevelId(clickedIndex).SetState(MultistateButton.States.Selected);
            selectedIndex = clickedIndex;
            bookManager.ShowLevelOnPage(clickedIndex);
        }
    }

    LevelButton LevelButtonWithLevelId(int levelId)
    {
        foreach (var button in levelButtons)
        {
            if (button.levelId == levelId)
            {
                return button;
            }
        }
        throw new Exception("Level button with id " + levelId + " not found");
    }
}
