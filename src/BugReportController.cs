/*
 * Collects a bug report and saves it as a text file. SendBugReportMail first refreshes the shared
 * ReportData with the random seed, the level index and, when flagged, the saved level data. It
 * then writes the input field's text, the report as JSON and the level definition as JSON into a
 * file whose location the user picks in a save dialog. Despite the method name, no mail is sent.
 * SetGameFlags sets the flag that decides whether saved level data is included.
 */
using System;
using SFB;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Serialization;
using TMPro;

public class BugReportController : MonoBehaviour
{
    /// <summary>
    /// Instance fills this on first access with FindObjectOfType. It searches again once the cached
    /// object is destroyed, because Unity's null check treats a destroyed object as null.
    /// </summary>
    private static BugReportController instance;

    [SerializeField] private LevelController levelController;
    [SerializeField] private SMTPSender smtpSender;

    /// <summary>
    /// Nothing in this class clears the action list, so recorded actions build up across reports.
    /// </summary>
    private ReportData reportData = new ReportData();

    public static BugReportController Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType<BugReportController>();
            }

            return instance;
        }
    }

    public ReportData ReportData => reportData;

    public void SendBugReportMail(TMP_InputField inputField)
    {
        // Runs before serialization, so the JSON carries the current seed, level and saved data.
        PrepareReportDataBeforeSending();

        try
        {
            var header = inputField.text;
            var levelJson = JsonUtility.ToJson(levelController.LevelDefinition);
            var reportDataJson = JsonUtility.ToJson(reportData);

            // Example: Adventure at level 12 gives "Level Adventure 12". A game type that is not
            // listed leaves just "Level ".
            var mode = "Level ";
            switch (GlobalPlayerDataProvider.getInstance().globalUserData.gameType)
            {
                case UserData.GameType.Adventure:
                    mode += "Adventure " + GlobalPlayerDataProvider.getInstance().globalUserData.CurrentLevelIndex;
                    break;
                case UserData.GameType.Puzzle:
                    mode += "Puzzle " + GlobalPlayerDataProvider.getInstance().globalUserData.puzzleLevelIndex;
                    break;
                case UserData.GameType.InfinityMode:
                    mode += "Infinite";
                    break;
            }

            var allText = header + "\n" + reportDataJson + "\n" + levelJson;
            // The time uses dashes rather than colons or slashes, so it can be part of a file
            // name.
            var name = $"Bug report {mode} {DateTime.Now:dd-MM-yyyy hh-mm-ss}";
            
            StandaloneFileBrowser.SaveFilePanelAsync("Save File", "", name, "txt", path =>
            {
                // A null or empty path writes nothing.
                if (string.IsNullOrEmpty(path))
                {
                    return;
                }

                System.IO.File.WriteAllText(path, allText);
            });
        }
        catch (Exception e)
        {
            // Errors raised while the report is built are shown in red in the input field,
            // replacing the text the user typed.
            Debug.LogError(e);

            inputField.text = $"Sending error: {e}";
            inputField.textComponent.color = Color.red;
            return;
        }
    }

    public void SetGameFlags(bool loadLevelWithSavedData)
    {
        var savedLevelData = SavedLevelDataProvider.Instance.SavedLevelData;
        // The value is read, changed and assigned back through the SavedLevelData property.
        savedLevelData.loadLevelWithSavedData = loadLevelWithSavedData;
        SavedLevelDataProvider.Instance.SavedLevelData = savedLevelData;
    }

    void PrepareReportDataBeforeSending()
    {
        reportData.seed = Random.Seed;
        reportData.levelId = GlobalPlayerDataProvider.getInstance().globalUserData.CurrentLevelIndex;

        var savedLevelData = SavedLevelDataProvider.Instance.SavedLevelData;
        if (savedLevelData != null && savedLevelData.loadLevelWithSavedData)
        {
            // Saved data is included only when it is flagged for loading. Otherwise the field is
            // cleared, so data from an earlier report does not carry over.
            reportData.savedLevelData = savedLevelData;
        }
        else
        {
            reportData.savedLevelData = null;
        }
    }
}
