/*
 * Builds in code the scenes and prefabs that sit between the main menu and gameplay. Register only
 * hands builder delegates to the scene build list, keyed by SceneName member names, and factory
 * delegates to the asset registry, keyed by path. The builders and factories run later, when a
 * scene loads or a prefab is requested. They wire components together by field name: Add takes
 * name and value pairs, and Set fills a field afterwards, so each string must match the
 * component's field exactly. Several builders request by path the prefabs that Register registers
 * here, so the registered and requested paths must stay identical.
 */
using System.Collections.Generic;
using System.Linq;
using BookCurlPro;
using TypeReferences;
using UnityEngine;
using UnityEngine.Localization.Components;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using static Example.Scenes;
using static Example.Ui;

namespace Example
{
    /// <summary>
    /// The scenes between the menu and a level: the adventure book, the puzzle islands, the pause
    /// menu, the loading screen and the authors.
    /// </summary>
    public static class Menus
    {
        /// <summary>
        /// Each scene is keyed by nameof of its SceneName member, so renaming an enum member
        /// renames the scene that other code loads by that name. The prefab paths here are the same
        /// strings that PagedPanel and the item factories pass to Prefab and Load.
        /// </summary>
        public static void Register()
        {
            SceneManager.AddToBuildList(nameof(SceneName.LevelSelection), LevelSelection);
            SceneManager.AddToBuildList(nameof(SceneName.PuzzleFakeLevelSelection), PuzzleFakeLevelSelection);
            SceneManager.AddToBuildList(nameof(SceneName.PopupGameplayMenu), PopupGameplayMenu);
            SceneManager.AddToBuildList(nameof(SceneName.HelpGameplayScreen), HelpGameplayScreen);
            // The loading scene is only an empty canvas named Loading under its root, with nothing
            // else built into it.
            SceneManager.AddToBuildList(nameof(SceneName.LoadingScene), scene => Canvas("Loading", SceneRoot(nameof(SceneName.LoadingScene)).transform));
            SceneManager.AddToBuildList(nameof(SceneName.AuthorsNamesScreen), AuthorsNamesScreen);
            // Unlike the UI/ keys below, this prefab is registered under a path shaped like an
            // asset file path, and a request must use exactly that string.
            UnityEngine.Assets.RegisterPrefab("Assets/Achievements/AchievementPopupObjectPrefab.prefab", AchievementPopup);
            SceneManager.AddToBuildList(nameof(SceneName.PlayerStatisticScreen), PlayerStatisticScreen);
            SceneManager.AddToBuildList(nameof(SceneName.DownloadableContentScreen), DownloadableContentScreen);
            UnityEngine.Assets.RegisterPrefab("UI/MusicContentInfo", MusicContentInfo);
            UnityEngine.Assets.RegisterPrefab("UI/WallpaperContentInfo", WallpaperContentInfo);
            UnityEngine.Assets.RegisterPrefab("UI/DownloadInfoPopup", () =>
            {
                // The popup canvas has no parent, so the factory returns a free-standing root
                // object.
                Canvas popup = Canvas("DownloadInfoPopup", null);
                GameObject window = Node("DownloadInfoWindow", popup.transform);
                var info = window.Add<DownloadInfoWindow>(("pathText", Text("Path", window.transform)));
                // The window starts inactive. The controller on the canvas is handed both the
                // window and an Animator added to the canvas's own object.
                window.SetActive(false);
                return popup.gameObject.Add<PopupDownloadInfoWindowController>(("downloadInfoWindow", info), ("animator", popup.gameObject.Add<Animator>())).gameObject;
            });
            // This is the same entry builder that AchievementPopup uses, called with no parent so
            // it becomes its own root.
            UnityEngine.Assets.RegisterPrefab("UI/AchievementInfo", () => AchievementInfo(null).gameObject);
            // A page is a bare grid layout, and PagedPanel requests it through its GridLayoutGroup
            // component.
            UnityEngine.Assets.RegisterPrefab("UI/Page", () => Node("Page", null).Add<GridLayoutGroup>().gameObject);
            UnityEngine.Assets.RegisterPrefab("UI/PaginationElement", () =>
            {
                GameObject element = Node("PaginationElement", null);
                // The element's only Image is the one the controller uses as its active-state
                // image.
                return element.Add<PaginationElementController>(("paginationActiveStateImage", element.Add<Image>())).gameObject;
            });
            UnityEngine.Assets.RegisterPrefab("UI/LeaderboardProfile", () =>
            {
                GameObject profile = Node("LeaderboardProfile", null);
                // Three text children carry the position, the player name and the total score of
                // one leaderboard row.
                return profile.Add<LeaderboardProfileInfo>(("posNumText", Text("Position", profile.transform)), ("playerNameText", Text("Name", profile.transform)),
                    ("totalScoreText", Text("Score", profile.transform))).gameObject;
            });
        }

        /// <summary>
        /// The soundtrack and the wallpapers, each page by page with its preview and download, the
        /// wallpaper's full-screen view and the generator that renders a downloaded wallpaper.
        /// </summary>
        private static void DownloadableContentScreen(Scene scene)
        {
            // Two canvases share the scene root: the list canvas, and a second canvas that shows
            // one wallpaper full screen.
            GameObject root = SceneRoot(nameof(SceneName.DownloadableContentScreen));
            Canvas canvas = Canvas("Canvas", root.transform);
            Canvas fullscreen = Canvas("FullscreenImage", root.transform);
            var fullscreenImage = fullscreen.gameObject.Add<FullscreenImageCanvasManager>(("image", Node("Image", fullscreen.transform).Add<Image>()),
                ("logoRoot", (RectTransform)Node("Logo", fullscreen.transform).transform));
            // The close button calls the canvas's enabled setter through a persistent listener
            // with false, so closing hides the canvas and keeps its objects.
            Button("CloseFullscreenButton", fullscreen.transform).onClick.AddPersistentListener(fullscreen, "set_enabled", boolArgument: false);
            // The fullscreen canvas starts disabled, so the scene opens on the lists.
            fullscreen.enabled = false;
            GameObject generatorObject = Node("WallpaperGenerator", root.transform);
            var camera = Node("WallpaperCamera", generatorObject.transform).Add<Camera>();
            // The render target is 192 by 108 with a 24-bit depth buffer. The same texture is
            // given to the generator as outputTexture, so it reads exactly what this camera
            // renders into.
            camera.targetTexture = new RenderTexture(192, 108, 24);
            // The camera's object is inactive, so the camera does not render by itself every
            // frame.
            camera.gameObject.SetActive(false);
            var generator = generatorObject.Add<WallpaperGenerator>(("wallpaperCamera", camera), ("outputTexture", camera.targetTexture),
                ("logoRoot", (RectTransform)Node("Logo", generatorObject.transform).transform), ("image", Node("Image", generatorObject.transform).Add<Image>()));

            // For i from 1 to 5, i = 3 gives the title key "TRACK_3", the clip "…/track03.ogg" and
            // the download "Assets/Music/Track_3.bytes". The literal 0 pads the clip name to two
            // digits only while i stays a single digit, which the range 1..5 keeps.
            var tracks = Enumerable.Range(1, 5).Select(i => new MusicContentData { titleKey = "TRACK_" + i, clipPath = "Assets/Sounds/Music/track0" + i + ".ogg",
                download = Load<TextAsset>("Assets/Music/Track_" + i + ".bytes") }).ToList();
            var music = PagedPanel<MusicContentScrollingPanel>(Node("Music", canvas.transform), "UI/MusicContentInfo");
            // PagedPanel has already added the panel component, so the audio source and the track
            // list are set on it afterwards, by field name.
            Set(music, "audioSource", music.gameObject.Add<AudioSource>());
            Set(music, "clips", tracks);
            var wallpapers = Enumerable.Range(1, 5).Select(i => new WallpaperData { titleKey = "WALLPAPER_" + i,
                sprite = Load<Sprite>("Assets/Sprites/Wallpapers/Wallpaper_" + i + ".png") }).ToList();
            var wallpaper = PagedPanel<WallpapersContentScrollingPanel>(Node("Wallpapers", canvas.transform), "UI/WallpaperContentInfo");
            // The wallpaper panel shares the fullscreen canvas manager and the wallpaper generator
            // built above, so every entry opens in the same view and renders with the same camera.
            Set(wallpaper, "fullscreenImageCanvas", fullscreenImage);
            Set(wallpaper, "wallpaperGenerator", generator);
            Set(wallpaper, "wallpapers", wallpapers);
            // Closing this screen loads the main menu.
            SceneButton("CloseButton", canvas.transform, SceneName.MainMenu);
        }

        /// <summary>
        /// A paged panel on its object: its pages, the buttons that turn them and the bar that shows
        /// which. It wakes when its scene is built, after the caller has set the rest of its fields.
        /// </summary>
        private static T PagedPanel<T>(GameObject panel, string item) where T : ScrollingPanel
        {
            // The scroll rect's content is a child RectTransform named Content, created here
            // because the scroll rect is given no content of its own.
            var scroll = Node("Scroll", panel.transform).Add<ScrollRect>();
            scroll.content = (RectTransform)Node("Content", scroll.transform).transform;
            // The item argument is the path of a prefab registered in Register and is loaded as a
            // plain GameObject. The page and the pagination element are fetched typed through
            // Prefab.
            return panel.Add<T>(("scrollRect", scroll), ("buttonPrev", Button("PrevButton", panel.transform)), ("buttonNext", Button("NextButton", panel.transform)),
                ("pagePrefab", Prefab<GridLayoutGroup>("UI/Page")), ("itemPrefab", Load<GameObject>(item)),
                ("paginationBarController", Node("Pagination", panel.transform).Add<PaginationBarController>(
                    ("paginationElementPrefab", Prefab<PaginationElementController>("UI/PaginationElement")))));
        }

        /// <summary>
        /// One soundtrack entry is built with its own play, pause and download buttons and progress
        /// image.
        /// </summary>
        private static GameObject MusicContentInfo()
        {
            GameObject item = Node("MusicContentInfo", null);
            Button pause = Button("PauseButton", item.transform);
            // The pause button starts inactive, so a fresh entry shows only the play button of the
            // pair.
            pause.gameObject.SetActive(false);
            // Every entry holds its own reference to the shared download-info popup prefab,
            // registered under "UI/DownloadInfoPopup".
            item.Add<MusicContentInfo>(("titleText", LocalizedText("Title", item.transform, MainTextDatabase, "")), ("fillableImage", Node("Progress", item.transform).Add<Image>()),
                ("playButton", Button("PlayButton", item.transform)), ("pauseButton", pause), ("downloadButton", Button("DownloadButton", item.transform)),
                ("popupDownloadInfoWindowPrefab", Prefab<PopupDownloadInfoWindowController>("UI/DownloadInfoPopup")));
            return item;
        }

        /// <summary>
        /// One wallpaper entry is built with an icon, a logo area, a fullscreen button and a
        /// download button.
        /// </summary>
        private static GameObject WallpaperContentInfo()
        {
            GameObject item = Node("WallpaperContentInfo", null);
            item.Add<WallpaperContentInfo>(("titleText", LocalizedText("Title", item.transform, MainTextDatabase, "")), ("imageIcon", Node("Image", item.transform).Add<Image>()),
                ("logoRoot", (RectTransform)Node("Logo", item.transform).transform), ("fullscreenButton", Button("FullscreenButton", item.transform)),
                ("downloadButton", Button("DownloadButton", item.transform)),
                ("popupDownloadInfoWindowPrefab", Prefab<PopupDownloadInfoWindowController>("UI/DownloadInfoPopup")));
            return item;
        }

        /// <summary>The player's statistics in three tabs: the rank and totals, the achievements page by page, and the leaderboard.</summary>
        private static void PlayerStatisticScreen(Scene scene)
        {
            GameObject root = SceneRoot(nameof(SceneName.PlayerStatisticScreen));
            Canvas canvas = Canvas("Canvas", root.transform);
            // Tab ids come from the list's count at the moment each tab is added, so they follow
            // call order: Statistic 0, Achievements 1, Leaderboard 2.
            var tabObjects = new List<SettingsScreenTabButtonObj>();
            GameObject Tab(string name)
            {
                GameObject panel = Node(name, canvas.transform);
                // The tab button is placed on the canvas next to its panel, not inside the panel.
                tabObjects.Add(new SettingsScreenTabButtonObj { id = tabObjects.Count, button = Button(name + "Tab", canvas.transform), tab = panel });
                return panel;
            }
            GameObject statistic = Tab("Statistic");
            GameObject achievements = Tab("Achievements");
            GameObject leaderboard = Tab("Leaderboard");
            // The manager receives the list only after all three tabs exist.
            canvas.gameObject.Add<TabButtonsManager>().tabObjects = tabObjects;

            GameObject rank = Node("Rank", statistic.transform);
            // The progress controller's public fields are assigned directly after Add, and only
            // the rank config goes through the field-name pairs.
            var rankProgress = rank.Add<PlayerRankProgressController>(("playerRankConfig", Load<PlayerRankConfig>("Assets/Configs/PlayerRankConfig.asset")));
            rankProgress.progressBar = Node("ProgressBar", rank.transform).Add<Image>();
            rankProgress.typeIconImage = Node("Icon", rank.transform).Add<Image>();
            rankProgress.countLabel = Text("Progress", rank.transform);
            // The rank-name text sits under the Rank node, but its field belongs to the statistic
            // controller, not to the progress controller.
            statistic.Add<PlayerStatisticController>(("playerRankProgressController", rankProgress), ("playerRankText", Text("RankName", rank.transform)),
                ("totalHighScoreValue", Text("TotalScore", statistic.transform)), ("totalGameTimeValue", Text("GameTime", statistic.transform)),
                ("totalRemovedPiecesValue", Text("RemovedPieces", statistic.transform)), ("totalRemovedBonusesValue", Text("RemovedBonuses", statistic.transform)));

            // The achievements tab's own object becomes the paged panel. The return value is not
            // needed because no further field is set on it.
            PagedPanel<PlayerAchievementsController>(achievements, "UI/AchievementInfo");

            // Leaderboard rows are instantiated from the "UI/LeaderboardProfile" prefab, and the
            // Profiles node is given to the controller as containerRoot.
            leaderboard.Add<LeaderboardController>(("leaderboardProfilePrefab", Prefab<LeaderboardProfileInfo>("UI/LeaderboardProfile")),
                ("containerRoot", Node("Profiles", leaderboard.transform).transform));
            // Closing the statistics screen loads the main menu.
            SceneButton("CloseButton", canvas.transform, SceneName.MainMenu);
        }

        /// <summary>The popup of a received achievement: its name, description, icon, frame and stars.</summary>
        private static GameObject AchievementPopup()
        {
            Canvas canvas = Canvas("AchievementPopup", null);
            // The entry starts inactive inside the popup canvas. The popup controller on the
            // canvas gets the entry and an Animator on the canvas's object.
            AchievementInfoController info = AchievementInfo(canvas.transform);
            info.gameObject.SetActive(false);
            canvas.gameObject.Add<AchievementPopupController>(("achievementInfo", info), ("animator", canvas.gameObject.Add<Animator>()));
            return canvas.gameObject;
        }

        /// <summary>An achievement's entry: its name, description with progress, greyed icon until reached, frame and stars.</summary>
        private static AchievementInfoController AchievementInfo(Transform parent)
        {
            GameObject infoObject = Node("AchievementInfo", parent);
            var icon = Node("Icon", infoObject.transform).Add<Image>();
            // Every icon starts with the grayscale material, and MaterialInstance is added to the
            // same object as the icon.
            icon.material = Load<Material>("Assets/Materials/Grayscale.mat");
            icon.gameObject.Add<MaterialInstance>();
            // The frame starts hidden. The three completed-frame sprites are listed in the order
            // Frame_1, Frame_2, Frame, and the entry gets three hidden stars.
            return infoObject.Add<AchievementInfoController>(("desciptionBackplate", Node("Backplate", infoObject.transform).Add<Image>()),
                ("nameText", Text("Name", infoObject.transform)), ("descriptionText", Text("Description", infoObject.transform)),
                ("achievementIcon", icon), ("achievementFrame", Hidden("Frame", infoObject.transform)),
                ("completedFrameSprites", new List<Sprite> { Load<Sprite>("Assets/Sprites/Achievements/Frame_1.png"),
                    Load<Sprite>("Assets/Sprites/Achievements/Frame_2.png"), Load<Sprite>("Assets/Sprites/Achievements/Frame.png") }),
                ("achievementStarsManager", Stars(infoObject.transform, 3)));
        }

        /// <summary>The prompt that offers to resume the saved level; its choice loads the gameplay scene.</summary>
        public static RectTransform LoadSavedGameScreen(Transform parent)
        {
            // The book and the islands both build this prompt, each under its own canvas.
            GameObject screen = Node("LoadSavedGameScreen", parent);
            // The blurred image is on the screen object itself, behind the message and buttons
            // that are added as its children.
            var blurred = screen.Add<Image>();
            blurred.material = Load<Material>("Assets/Materials/Blur.mat");
            // The sender is set to load the gameplay scene, while the OK and Cancel buttons call
            // the controller's methods by name.
            var controller = screen.Add<LoadSavedGameScreenController>(("blurredImage", blurred),
                ("sceneLoadEventSender", Sender(screen, SceneName.GameplayScene)));
            LocalizedText("Message", screen.transform, MainTextDatabase, "LOAD_SAVED_GAME");
            Button("OkButton", screen.transform, controller, "OnOkPressed");
            Button("CancelButton", screen.transform, controller, "OnCancelPressed");
            // The prompt is built inactive and returned as a RectTransform, so the owner that
            // holds it can show it later.
            screen.SetActive(false);
            return (RectTransform)screen.transform;
        }

        private static void LevelSelection(Scene scene)
        {
            GameObject root = SceneRoot(nameof(SceneName.LevelSelection));
            MainCamera("MainCamera", root.transform);
            Canvas canvas = Canvas("Book", root.transform);
            // The BookManager sits on the scene root, and the pages, chapters, levels and arrow
            // buttons are all wired to it below.
            var manager = root.Add<BookManager>();

            var bookPro = Node("Pages", canvas.transform).Add<BookPro>();
            // There are four papers, and each pairs a right page as Front with a left page as
            // Back.
            bookPro.papers = new Paper[4];
            for (int i = 0; i < bookPro.papers.Length; i++)
            {
                var left = Node("LeftPage", bookPro.transform).Add<LeftPage>();
                left.largeIcon = Node("LargeIcon", left.transform).Add<Image>();
                var right = Node("RightPage", bookPro.transform).Add<RightPage>();
                right.descriptionLevel = Node("Description", right.transform).Add<Text>();
                // Every right page holds the book manager, and its play button calls
                // OnPlayButtonClicked on that page.
                right.bookManager = manager;
                Button("PlayButton", right.transform, right, "OnPlayButtonClicked");
                bookPro.papers[i] = new Paper { Front = right, Back = left };
            }
            // The book opens at paper index 2 of 0..3.
            bookPro.currentPaper = 2;

            GameObject chaptersNode = Node("Chapters", canvas.transform);
            var chapterManager = chaptersNode.Add<ChapterManager>(("bookManager", manager));
            var chapters = new List<ChapterButton>();
            // Chapters run from 1 to 6, and each button's number text and levelId are the same id.
            for (int id = 1; id <= 6; id++)
            {
                Button button = Button("Chapter" + id, chaptersNode.transform);
                var chapter = button.gameObject.Add<ChapterButton>(("chapterManager", chapterManager), ("animator", button.gameObject.Add<Animator>()),
                    ("number", Text("Number", button.transform, id.ToString())));
                chapter.levelId = id;
                // The state image is the Image on the button's own object, not a separate child.
                chapter.stateImage = button.GetComponent<Image>();
                button.onClick.AddPersistentListener(chapter, "OnClicked");
                chapters.Add(chapter);
            }
            // The chapter list is set after the loop has filled it with all six buttons.
            Set(chapterManager, "chapters", chapters);

            GameObject levelsNode = Node("Levels", canvas.transform);
            var levelManager = levelsNode.Add<LevelManager>(("bookManager", manager));
            levelManager.edgeImage = (RectTransform)Node("Edge", levelsNode.transform).transform;
            var levels = new List<LevelButton>();
            // There are twelve level slots. Unlike the chapters, no level id is set here, so each
            // slot knows only its levelManager.
            for (int slot = 1; slot <= 12; slot++)
            {
                Button button = Button("Level" + slot, levelsNode.transform);
                var level = button.gameObject.Add<LevelButton>(("levelManager", levelManager), ("stateAnimator", button.gameObject.Add<Animator>()));
                level.stateImage = button.GetComponent<Image>();
                button.onClick.AddPersistentListener(level, "OnClicked");
                levels.Add(level);
            }
            Set(levelManager, "levelButtons", levels);

            Button("LeftButton", canvas.transform, manager, "OnLeftButtonClicked");
            Button("RightButton", canvas.transform, manager, "OnRightButtonClicked");

            // AutoFlip is added to the root and bound to the same book component that the manager
            // turns.
            Set(manager, "autoFlip", root.Add<AutoFlip>(("controledBook", bookPro)));
            Set(manager, "bookPro", bookPro);
            Set(manager, "updatePages", root.Add<UpdatePages>());
            Set(manager, "levelData", Load<LevelData>("Assets/Configs/LevelData.asset"));
            Set(manager, "levelManager", levelManager);
            Set(manager, "chapterManager", chapterManager);
            // A separate Play node carries the sender that loads the gameplay scene for the
            // manager.
            Set(manager, "playEventSender", Sender(Node("Play", root.transform), SceneName.GameplayScene));
            // The saved-game prompt is built under the book canvas and handed to the manager.
            Set(manager, "loadSavedGameScreen", LoadSavedGameScreen(canvas.transform));
        }

        private static void PuzzleFakeLevelSelection(Scene scene)
        {
            GameObject root = SceneRoot(nameof(SceneName.PuzzleFakeLevelSelection));
            MainCamera("MainCamera", root.transform);
            Canvas canvas = Canvas("Islands", root.transform);
            var selector = root.Add<PuzzleModeIslandSelector>();
            // The level loader gets the level config and Level_8.json as its default level.
            selector.levelLoader = root.Add<LevelLoader>(("levelConfig", Load<LevelConfig>("Assets/Configs/LevelConfig.asset")),
                ("defaultLevel", Load<TextAsset>("Assets/Levels/Level_8.json")));
            // One sender and one saved-game prompt are shared by all four islands.
            SceneLoadEventSender play = Sender(Node("Play", root.transform), SceneName.GameplayScene);
            RectTransform savedGame = LoadSavedGameScreen(canvas.transform);
            GameObject bar = Node("BottomBar", canvas.transform);
            // There are four islands, with ids 1 to 4, stored at the zero-based slots 0 to 3.
            selector.islands = new IslandObject[4];
            for (int id = 1; id <= selector.islands.Length; id++)
            {
                GameObject islandNode = Node("Island" + id, canvas.transform);
                var island = islandNode.Add<PuzzleModeIsland>(("loadSavedGameScreen", savedGame));
                island.id = id;
                island.animator = islandNode.Add<Animator>();
                island.eventSender = play;
                // Each island owns eight level ids, from 993 + 8·id up to 1000 + 8·id. Island 1
                // gets 1001..1008, island 2 gets 1009..1016, and island 4 gets 1025..1032.
                for (int levelId = 993 + id * 8; levelId < 1001 + id * 8; levelId++)
                {
                    Button button = Button("Level" + levelId, islandNode.transform);
                    GameObject frameNode = Node("Frame", button.transform);
                    // Both frames start hidden, and the ButtonFrameManager is given them to
                    // switch.
                    var frame = frameNode.Add<ButtonFrameManager>(("normalFrame", Hidden("Normal", frameNode.transform)),
                        ("completeFrame", Hidden("Complete", frameNode.transform)));
                    var levelButton = button.gameObject.Add<PuzzleModeButton>(("starsManager", Stars(button.transform, 3)), ("frameManager", frame),
                        ("disableImage", Node("Disabled", button.transform).Add<Image>()), ("levelNumber", Text("Number", button.transform, (levelId - 1000).ToString())));
                    levelButton.levelId = levelId;
                    button.onClick.AddPersistentListener(levelButton, "OnClick");
                }
                Button menuButton = Button("Island" + id, bar.transform);
                // The bottom-bar button has eight stars, one for each level of its island, while
                // each level button has three.
                var barButton = menuButton.gameObject.Add<IslandBottomBarButtonManager>(("starsManager", Stars(menuButton.transform, 8)),
                    ("freezeImage", Node("Freeze", menuButton.transform).Add<Image>()));
                barButton.islandMenuButton = menuButton;
                barButton.outlineImage = Hidden("Outline", menuButton.transform);
                // The island id is one-based and the array slot is zero-based, so island 1 goes to
                // slot 0.
                selector.islands[id - 1] = new IslandObject { puzzleModeIsland = island, islandMenuButton = barButton };
            }
            // The arrow buttons call the selector's ShowPrevious and ShowNext by name.
            Button("PreviousButton", canvas.transform, selector, "ShowPrevious");
            Button("NextButton", canvas.transform, selector, "ShowNext");
        }

        /// <summary>
        /// The object stays active and only its Image is disabled. Program's ShowTree prints such
        /// an image as hidden.
        /// </summary>
        private static Image Hidden(string name, Transform parent)
        {
            var image = Node(name, parent).Add<Image>();
            image.enabled = false;
            return image;
        }

        /// <summary>Star images, each hidden until a rank lights it.</summary>
        private static ButtonStarsManager Stars(Transform parent, int count)
        {
            // Images are named Star1 to Star{count} under one Stars node, all hidden at first.
            GameObject stars = Node("Stars", parent);
            var images = new List<Image>();
            for (int i = 1; i <= count; i++)
            {
                images.Add(Hidden("Star" + i, stars.transform));
            }
            return stars.Add<ButtonStarsManager>(("starImages", images));
        }

        private static void PopupGameplayMenu(Scene scene)
        {
            GameObject root = SceneRoot(nameof(SceneName.PopupGameplayMenu));
            Canvas canvas = Canvas("Canvas", root.transform);
            // The controller sits on the scene root. Its canvas and confirmation popup prefab are
            // public fields, set directly.
            var menu = root.Add<PopupGameplayMenuController>();
            menu.canvas = canvas;
            menu.confirmationPopupPrefab = Prefab<ConfirmationPopup>("Prefabs/ConfirmationPopup");

            Button restart = Button("RestartButton", canvas.transform, menu, "OnRestartPressed");
            // The restart and book buttons carry senders that name an event type to send instead
            // of a scene to load.
            restart.gameObject.Add<SceneLoadEventSender>().sendEvent = new TypeReference(typeof(RequestRestartGameplayEvent));
            Button levelSelection = Button("LevelSelectionButton", canvas.transform, menu, "OnBackPressed");
            LocalizedText("Text", levelSelection.transform, MainTextDatabase, "TO_BOOK");
            levelSelection.gameObject.Add<SceneLoadEventSender>().sendEvent = new TypeReference(typeof(RequestLoadBookScreenEvent));
            Button mainMenu = Button("MainMenuButton", canvas.transform, menu, "OnMenuPressed");
            // The main-menu sender is added to the button's own object, and the returned sender is
            // not kept.
            Sender(mainMenu.gameObject, SceneName.MainMenu);
            // Resume loads the gameplay scene through a scene button.
            SceneButton("ResumeButton", canvas.transform, SceneName.GameplayScene);
            // The three buttons are given to the controller only after their senders are attached.
            Set(menu, "restartButton", restart);
            Set(menu, "levelSelectionButton", levelSelection);
            Set(menu, "mainMenuButton", mainMenu);
        }

        /// <summary>The in-game help: a tab for the level's goal, then the bonuses, obstacles and spirits as the level's entry shows them.</summary>
        private static void HelpGameplayScreen(Scene scene)
        {
            GameObject root = SceneRoot(nameof(SceneName.HelpGameplayScreen));
            Canvas canvas = Canvas("Canvas", root.transform);
            var tabs = new List<HelpGameplayTab>();
            var tabObjects = new List<SettingsScreenTabButtonObj>();
            // There are four tabs, numbered 1 to 4 in object names and description keys
            // ("HelpTab1"…), but their tab ids are zero-based (i − 1).
            for (int i = 1; i <= 4; i++)
            {
                Button tabButton = Button("Tab" + i, canvas.transform);
                GameObject panel = Node("Panel" + i, canvas.transform);
                var panelManager = panel.Add<TabPanelManager>();
                panelManager.mainImage = Node("Image", panel.transform).Add<Image>();
                panelManager.mainDescription = LocalizedText("Description", panel.transform, "HelpScreenDatabase", "HelpTab" + i);
                // Each tab button holds its panel manager and a Hide image. The list keeps the
                // tabs in button order.
                tabs.Add(tabButton.gameObject.Add<HelpGameplayTab>(("hideImage", Node("Hide", tabButton.transform).Add<Image>()), ("tabPanel", panelManager)));
                tabObjects.Add(new SettingsScreenTabButtonObj { id = i - 1, button = tabButton, tab = panel });
            }
            canvas.gameObject.Add<TabButtonsManager>().tabObjects = tabObjects;
            // The controller gets the select frame, the ordered tabs and both help configs. The
            // arrow buttons call its ShowPrev and ShowNext.
            var help = root.Add<HelpGameplayScreenController>(("selectFrame", Node("SelectFrame", canvas.transform).Add<Image>()), ("tabs", tabs),
                ("helpLevelConfig", Load<HelpGameplayLevelConfig>("Assets/Configs/HelpGameplayLevelConfig.asset")),
                ("levelGoalConfig", Load<HelpGameplayLevelGoalConfig>("Assets/Configs/HelpGameplayLevelGoalConfig.asset")));
            Button("PrevButton", canvas.transform, help, "ShowPrev");
            Button("NextButton", canvas.transform, help, "ShowNext");
            // Closing help returns to the gameplay scene.
            SceneButton("CloseButton", canvas.transform, SceneName.GameplayScene);
        }

        private static void AuthorsNamesScreen(Scene scene)
        {
            GameObject root = SceneRoot(nameof(SceneName.AuthorsNamesScreen));
            Canvas canvas = Canvas("Canvas", root.transform);
            GameObject column = Node("Authors", canvas.transform);
            var names = new List<LocalizeStringEvent>();
            // Two author entries are built with the keys NAME_1 and NAME_2 from AuthorsDatabase.
            // The block keeps each entry's LocalizeStringEvent, not its text.
            for (int i = 1; i <= 2; i++)
            {
                names.Add(LocalizedText("Name" + i, column.transform, "AuthorsDatabase", "NAME_" + i).GetComponent<LocalizeStringEvent>());
            }
            // The header uses the same database with the key HEADER, and its LocalizeStringEvent
            // is passed separately from the names.
            column.Add<AuthorsVerticalBlock>(("header", LocalizedText("Header", column.transform, "AuthorsDatabase", "HEADER").GetComponent<LocalizeStringEvent>()),
                ("names", names));
        }
    }
}
