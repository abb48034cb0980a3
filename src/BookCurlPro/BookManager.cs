/*
 * Drives a level-selection book: it reads and writes the player's current and last unlocked level
 * in the global user data, derives the chapter from the level, and fills papers through
 * UpdatePages before AutoFlip animates a turn. Chapter changes come in through LoadLevels and
 * level changes through ShowLevelOnPage. After each animated turn the papers array is rotated so
 * the freshly prepared pair sits in slots 1 and 2. The play handler either loads a scene or shows
 * a saved-game screen.
 */
using EventSystem;
using UnityEngine;

namespace BookCurlPro {
    public enum FlipMode { RightToLeft, LeftToRight }

    public class BookManager : MonoBehaviour
    {
        [SerializeField] private AutoFlip autoFlip;
        [SerializeField] private BookPro bookPro;
        [SerializeField] private UpdatePages updatePages;
        [SerializeField] private LevelData levelData;
        [SerializeField] private LevelManager levelManager;
        [SerializeField] private ChapterManager chapterManager;
        [SerializeField] private SceneLoadEventSender playEventSender;

        private UserData UserData { get => GlobalPlayerDataProvider.getInstance().globalUserData; }
        /// <summary>
        /// Recomputed from the stored level on every read, so writing LevelIndex changes
        /// ChapterIndex at once.
        /// </summary>
        private int ChapterIndex { get => levelData.GetChapterIdForLevel(UserData.levelIndex); }
        private int LastActiveChapterIndex { get => levelData.GetChapterIdForLevel(UserData.lastUnlockedLevelIndex); }

        private int LevelIndex { get => UserData.levelIndex; set => UserData.levelIndex = value; }
        private int LastUnlockedLevelIndex { get => UserData.lastUnlockedLevelIndex; set => UserData.lastUnlockedLevelIndex = value; }

        /// <summary>
        /// One-shot flag set by LoadLevels when moving to a lower chapter; ShowLevelOnPage reads it
        /// to turn backward and then clears it.
        /// </summary>
        private bool previousChapter;
        /// <summary>
        /// True from the start of an animated turn until its completion callback runs.
        /// </summary>
        public bool flippingPage;

        private FlipMode flipDirection;

        void Start()
        {
            // Caps the stored level index at 72 before any chapter is derived from it.
            if (LevelIndex > 72)
            {
                LevelIndex = 72;
            }
            
            chapterManager.SetStates(ChapterIndex, LastActiveChapterIndex);
            chapterManager.SelectNewChapter(ChapterIndex, false);
            ShowLevelOnPage(LevelIndex);

            // The flag is set before the request is sent, so the hint is requested once per
            // player.
            if (!GlobalPlayerDataProvider.getInstance().globalUserData.didShowInfiniteHint)
            {
                GlobalPlayerDataProvider.getInstance().globalUserData.didShowInfiniteHint = true;
                HintsSpawner.Instance.ReceiveEvent(new RequestShowHintEvent(505, 0, Vector3.zero, false, 0f, null, Camera.main, default(Vector3), null, null));
            }
        }

        public void LoadLevels(int chapterIndex, bool flipPage)
        {
            // Must be computed before LevelIndex changes, since ChapterIndex derives from it.
            previousChapter = ChapterIndex > chapterIndex;

            var chapter = levelData.GetChapter(chapterIndex);
            // Keeps the level inside the target chapter; for example, a range of 10 to 19 with
            // level 25 gives 19.
            int newLevelIndex = Mathf.Clamp(LevelIndex, chapter.MinLevelId, chapter.MaxLevelId);
            
            // With a flip, ShowLevelOnPage stores the level; otherwise it is stored directly and
            // no page is refilled.
            if (flipPage)
            {
                ShowLevelOnPage(newLevelIndex);
            }
            else
            {
                LevelIndex = newLevelIndex;
            }

            levelManager.SetLevelImagesForChapter(chapter, LevelIndex);
            levelManager.SetLevelButtonStates(LevelIndex, LastUnlockedLevelIndex);
        }

        public void ShowLevelOnPage(int levelIndex)
        {
            // Asking for the current level refreshes the middle papers in place without animation.
            bool flipPage = LevelIndex != levelIndex;

            flipDirection = FlipMode.RightToLeft;
            // Going to a lower level or chapter turns left to right, for example level 6 to 5;
            // going up, 5 to 6, turns right to left.
            if (previousChapter || LevelIndex > levelIndex)
            {
                flipDirection = FlipMode.LeftToRight;
                previousChapter = false;
            }

            int leftIndex, rightIndex;
            // Forward turns fill papers 2 and 3 and backward turns fill 0 and 1; ShiftPaperIndexes
            // then rotates either pair into slots 1 and 2, the pair used when there is no flip.
            if (flipPage)
            {
                if (flipDirection == FlipMode.RightToLeft)
                {
                    leftIndex = 2;
                    rightIndex = 3;
                }
                else
                {
                    leftIndex = 0;
                    rightIndex = 1;
                }
            }
            else
            {
                leftIndex = 1; rightIndex = 2;
            }

            // Stored before the lookup so ChapterIndex below already reflects the new level.
            LevelIndex = levelIndex;
            updatePages.PreparePageLayout(bookPro.papers[leftIndex], bookPro.papers[rightIndex], ChapterIndex, levelData.GetChapter(ChapterIndex).GetLevel(levelIndex));

            if (flipPage)
            {
                AutoFlipPage();
            }
        }

        public void AutoFlipPage()
        {
            flippingPage = true;
            // Paper indexes are shifted only in the completion callback, after the flip animation
            // ends; then the book takes the next choice.
            autoFlip.FlipPage(flipDirection, delegate {
                ShiftPaperIndexes(flipDirection);
                flippingPage = false;
            });
        }

        /// <summary>
        /// Rotates the papers one step and moves currentPaper against the step; A,B,C,D becomes
        /// B,C,D,A with currentPaper minus 1 for right to left, or D,A,B,C with plus 1 for left to
        /// right.
        /// </summary>
        void ShiftPaperIndexes(FlipMode flipMode)
        {
            int firstIndex, lastIndex, jumpInt;
            if (flipMode == FlipMode.RightToLeft)
            {
                firstIndex = 0;
                lastIndex = bookPro.papers.Length - 1;
                jumpInt = 1;
            }
            else
            {
                firstIndex = bookPro.papers.Length - 1;
                lastIndex = 0;
                jumpInt = -1;
            }

            Paper tmpPage = bookPro.papers[firstIndex];
            for (int i = firstIndex; i != lastIndex; i += jumpInt)
            {
                bookPro.papers[i] = bookPro.papers[i + jumpInt];
            }

            bookPro.papers[lastIndex] = tmpPage;
            bookPro.currentPaper -= jumpInt;
        }
        
        private SavedLevelData SavedLevelData => SavedLevelDataProvider.Instance.SavedLevelData;

        [SerializeField]
        private RectTransform loadSavedGameScreen;
        
        public void OnPlayButtonClicked()
        {
            // The game type is set before either branch, so both paths see adventure mode.
            GlobalPlayerDataProvider.getInstance().globalUserData.gameType = UserData.GameType.Adventure;
            
            // With no saved level data the scene loads directly; otherwise the saved-game screen
            // is shown instead.
            if (SavedLevelData == null )
            {
                playEventSender.LoadScene();
            }
            else
            {
                loadSavedGameScreen.gameObject.SetActive(true);
            }
        }

        /// <summary>
        /// At the level just below the chapter maximum it switches to the last active chapter;
        /// otherwise it advances one level and selects it.
        /// </summary>
        void UnlockLevel()
        {
            if (LevelIndex == levelData.GetChapter(ChapterIndex).MaxLevelId - 1)
            {
                chapterManager.SelectNewChapter(LastActiveChapterIndex, true);
            }
            else
            {
                LevelIndex += 1;
                levelManager.SelectNewLevel(LevelIndex);
            }
        }

        public void OnRightButtonClicked()
        {
            // Stops when the next level is past the last unlocked one.
            if (LevelIndex + 1 > LastUnlockedLevelIndex)
            {
                return;
            }

            // Inside the chapter the level manager handles the move; LevelIndex is not changed
            // here.
            if (LevelIndex < levelData.GetChapter(ChapterIndex).MaxLevelId)
            {
                
                levelManager.SelectNewLevel(LevelIndex + 1);
            }
            else if (ChapterIndex < LastActiveChapterIndex)
            {
                LevelIndex += 1;

                int previousChapterIndex = ChapterIndex;
                LevelIndex -= 1;
                chapterManager.SelectNewChapter(previousChapterIndex, true);
            }
        }

        public void OnLeftButtonClicked()
        {
            // Above the chapter minimum the level manager selects the previous level; otherwise a
            // chapter change is requested only when ChapterIndex is above 1.
            if (LevelIndex > levelData.GetChapter(ChapterIndex).MinLevelId)
            {
                
                levelManager.SelectNewLevel(LevelIndex - 1);
            }
            else if (ChapterIndex > 1)
            {
                LevelIndex -= 1;

                int previousChapterIndex = ChapterIndex;
                LevelIndex += 1;
                chapterManager.SelectNewChapter(previousChapterIndex, true);
            }
        }
    }
}
