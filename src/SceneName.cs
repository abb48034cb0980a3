/// <summary>
/// Scene identifiers with Undefined as the default value 0. Members are numbered by position, so
/// inserting one shifts every later value; for example, GameplayScene is 1.
/// </summary>
public enum SceneName
{
    Undefined,
    GameplayScene,
    PopUp,
    AdditivePopUpScreen,
    BackgroundScene,
    Level,
    DemoDialogue,
    LevelSelection,
    MainMenu,
    LoadingScene,
    WinScene,
    LoseScene,
    PuzzleFakeLevelSelection,
    PopupGameplayMenu,
    RestartScene,
    HelpGameplayScreen,
    PlayerSettingsScreen,
    ExitScreen,
    GameSettingsScreen,
    AuthorsNamesScreen,
    PlayerStatisticScreen,
    FirstStoryScreen,
    AdditivePopUpScreenWithAnim,
    PopupBugReportScreen,
    DownloadableContentScreen,
}
