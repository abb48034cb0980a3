/*
 * Fills a page spread for a level: the left paper's back gets the level's large icon, and the
 * right paper's front gets a description from the localized table that Awake preloads.
 */
using UnityEngine;
using UnityEngine.Localization.Settings;
using UnityEngine.ResourceManagement.AsyncOperations;

namespace BookCurlPro
{
    public class UpdatePages : MonoBehaviour
    {
        public void Awake() {
            LocalizationHelper.InitLocalization();
            LocalizationSettings.StringDatabase.PreloadTables("LevelDataDatabase");
        }
        
        public void PreparePageLayout(Paper leftPage, Paper rightPage, int chapterId, Level level)
        {
            // preparePage
            var leftLayout = leftPage.Back;
            
            leftLayout.largeIcon.sprite = level.largeIcon;
            
            // The key is Level followed by the id, for example Level7; if the string is not loaded
            // yet, the text is set in the completion callback.
            AsyncOperationHandle<string> operation = LocalizationSettings.StringDatabase.GetLocalizedStringAsync("LevelDataDatabase", 
                string.Format("{0}{1}", "Level", level.id));

            if (operation.IsDone) {
                rightPage.Front.descriptionLevel.text = operation.Result;
            } else {
                operation.Completed += str => rightPage.Front.descriptionLevel.text = str.Result;
            }
        }
    }
}
