/*
 * Builds the game's menu scenes and shared prefabs in code, and registers them by name. Register
 * adds each scene's builder method to the build list and each prefab's builder under its asset
 * key, then lets Gameplay, Menus and Story add theirs. Each builder creates the scene's objects
 * and components, sets the fields the scripts read, and wires buttons and localized strings to
 * methods named by string. Load and Prefab fetch assets by key, so a prefab that a scene asks for
 * must be registered under the same key, as "Prefabs/ConfirmationPopup" is here.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.Localization.Components;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using static Example.Ui;

namespace Example
{
    /// <summary>
    /// The build list and the prefabs, each scene built with just the objects, components and
    /// field values that its scripts use.
    /// </summary>
    public static class Scenes
    {
        /// <summary>
        /// The string table for every localized reference in these scenes; Story reaches it through
        /// its static import.
        /// </summary>
        public const string MainTextDatabase = "MainTextDatabase";

        /// <summary>
        /// Scenes named from SceneName use nameof, so each build list name is the enum member's
        /// name; Bootstrap and FileDialogSamples have no member and are named by literal strings.
        /// </summary>
        public static void Register()
        {
            SceneManager.AddToBuildList("Bootstrap", Bootstrap);
            SceneManager.AddToBuildList(nameof(SceneName.MainMenu), MainMenu);
            SceneManager.AddToBuildList(nameof(SceneName.PlayerSettingsScreen), PlayerSettingsScreen);
            SceneManager.AddToBuildList(nameof(SceneName.ExitScreen), ExitScreen);
            SceneManager.AddToBuildList(nameof(SceneName.GameSettingsScreen), GameSettingsScreen);
            SceneManager.AddToBuildList("FileDialogSamples", FileDialogSamples);

            // Prefabs are registered as builder methods that return the prefab's root GameObject.
            UnityEngine.Assets.RegisterPrefab("Prefabs/PlayerObject", PlayerObject);
            UnityEngine.Assets.RegisterPrefab("Prefabs/ConfirmationPopup", ConfirmationPopup);
            Gameplay.Register();
            Menus.Register();
            Story.Register();
        }

        /// <summary>
        /// The explicit cast throws InvalidCastException when the key's asset isn't a T, and passes
        /// null through unchanged.
        /// </summary>
        public static T Load<T>(string key) where T : Object => (T)UnityEngine.Assets.Load(key, typeof(T));

        /// <summary>
        /// GetComponent looks only at the prefab's root object, so T must sit on the root, as
        /// PlayerObjectController and ConfirmationPopup do in their builders below.
        /// </summary>
        public static T Prefab<T>(string key) where T : Component => Load<GameObject>(key).GetComponent<T>();

        /// <summary>The root of a scene that the scene state machine shows and hides.</summary>
        public static GameObject SceneRoot(string name)
        {
            // Every scene built on this root gets a SceneStateController; MainMenu later finds it
            // again with GetComponent to give it music.
            var root = new GameObject(name);
            root.Add<SceneStateController>();
            return root;
        }

        /// <summary>
        /// Bootstrap doesn't use SceneRoot, so it has no SceneStateController; the splash image and
        /// its animator both feed SplashScreensDisplay, which RestartStatesController then holds.
        /// </summary>
        private static void Bootstrap(Scene scene)
        {
            var root = new GameObject("Bootstrap");
            Canvas canvas = Canvas("SplashCanvas", root.transform);
            var image = Node("SplashScreen", canvas.transform).Add<Image>();
            var animator = canvas.gameObject.Add<Animator>();
            animator.runtimeAnimatorController = Load<RuntimeAnimatorController>("Assets/Animations/SplashScreens.asset");
            var splash = canvas.gameObject.Add<SplashScreensDisplay>(("splashScreen", image), ("animator", animator));
            root.Add<RestartStatesController>(("splashScreensDisplay", splash));
            // The language and the copyright that StreamingAssets/config.json gives, kept for the whole run.
            var config = new GameObject("Config");
            config.Add<LocalizationSwitcher>();
            config.Add<CopyrightReader>();
            // Alt+Enter switches full screen, F12 saves a picture of the scene.
            config.Add<FullScreenWatcher>();
            // The render texture takes the screen size when the scene is built, with a 24-bit
            // depth buffer; a 1920×1080 screen gives a 1920×1080 texture, and a later window
            // resize doesn't change it.
            config.Add<CameraCapture>(("screenshotKey", KeyCode.F12), ("_texture", new RenderTexture(Screen.width, Screen.height, 24)));
        }

        private static void MainMenu(Scene scene)
        {
            GameObject root = SceneRoot("MainMenu");
            MainCamera("MainCamera", root.transform);
            Canvas canvas = Canvas("Canvas", root.transform);
            GameObject types = Node("GameTypes", canvas.transform);
            // Each entry is built by GameType below; only Infinity goes through InfinityModeButton
            // instead of loading its scene straight away.
            var infos = new List<GameTypeInfo>
            {
                GameType("Adventure", types.transform, UserData.GameType.Adventure, SceneName.LevelSelection),
                GameType("Puzzle", types.transform, UserData.GameType.Puzzle, SceneName.PuzzleFakeLevelSelection),
                GameType("Infinity", types.transform, UserData.GameType.InfinityMode, SceneName.GameplayScene)
            };
            // The container is deactivated only after its buttons exist, and GameTypesManager gets
            // both the container and the three infos.
            types.SetActive(false);
            root.Add<GameTypesManager>(("gameTypeInfosRoot", types.transform), ("gameTypeInfos", infos));

            Button profile = SceneButton("ProfileButton", canvas.transform, SceneName.PlayerSettingsScreen);
            // PlayerNameHandler sits on the profile button and writes to the PlayerName text
            // beneath it.
            var playerName = profile.gameObject.Add<PlayerNameHandler>(("text", Text("PlayerName", profile.transform)));
            var welcome = profile.gameObject.Add<LocalizeStringEvent>();
            welcome.StringReference.SetReference(MainTextDatabase, "WELCOME");
            // "set_WelcomeText" is the setter of a WelcomeText property, so each update of the
            // WELCOME string goes into it; renaming that property needs this string changed too.
            welcome.OnUpdateString.AddPersistentListener(playerName, "set_WelcomeText");
            SceneButton("SettingsButton", canvas.transform, SceneName.GameSettingsScreen);
            SceneButton("StatisticsButton", canvas.transform, SceneName.PlayerStatisticScreen);
            SceneButton("AuthorsButton", canvas.transform, SceneName.AuthorsNamesScreen);
            SceneButton("ContentButton", canvas.transform, SceneName.DownloadableContentScreen);
            SceneButton("ExitButton", canvas.transform, SceneName.ExitScreen);
            // A profile file that can't be read is reported, one popup each.
            root.Add<CorruptedDataDetector>(("confirmationPopupPrefab", Prefab<ConfirmationPopup>("Prefabs/ConfirmationPopup")));
            // The copyright: config.json's where it gives one, else the table's.
            TextMeshProUGUI copyright = Text("Copyright", canvas.transform);
            var copyrightText = copyright.gameObject.Add<LocalizeStringEvent>();
            copyrightText.StringReference.SetReference(MainTextDatabase, "COPYRIGHT");
            copyrightText.OnUpdateString.AddPersistentListener(copyright.gameObject.Add<CopyrightReplacer>(("label", copyright)), "OnLocalizationChanged");
            // The menu's music, and the sound of its buttons' clicks.
            Ui.Set(root.GetComponent<SceneStateController>(), "audioClips", new List<AudioClip> { Load<AudioClip>("Assets/Sounds/Music/menu01.ogg") });
            // This loop runs after every button is made, and includeInactive is true, so the
            // buttons under the deactivated GameTypes node get a click sound too; a button added
            // after it would stay silent.
            foreach (Button button in canvas.GetComponentsInChildren<Button>(true))
            {
                // Each button gets its own sender, and its click calls PlaySound on it.
                var sound = button.gameObject.Add<PlaySoundEventSender>(("playSoundEventInfo", new PlaySoundEventInfo { soundName = "button_click" }));
                button.onClick.AddPersistentListener(sound, "PlaySound");
            }
        }

        /// <summary>The file dialog's samples, a button each, with what they open shown beside them.</summary>
        private static void FileDialogSamples(Scene scene)
        {
            // The canvas has no parent and no SceneRoot, so this scene has no
            // SceneStateController.
            Canvas canvas = Canvas("FileDialogSamples", null);
            // Each output is a legacy UnityEngine.UI.Text on a child of its button.
            Text Output(Button button) => Node("Output", button.transform).Add<Text>();
            Button open = Button("OpenFileText", canvas.transform);
            open.gameObject.Add<CanvasSampleOpenFileText>().output = Output(open);
            Button openMultiple = Button("OpenFileTextMultiple", canvas.transform);
            openMultiple.gameObject.Add<CanvasSampleOpenFileTextMultiple>().output = Output(openMultiple);
            Button openImage = Button("OpenFileImage", canvas.transform);
            // The image sample shows its result in a RawImage instead of text.
            openImage.gameObject.Add<CanvasSampleOpenFileImage>().output = Node("Output", openImage.transform).Add<RawImage>();
            Button save = Button("SaveFileText", canvas.transform);
            save.gameObject.Add<CanvasSampleSaveFileText>().output = Output(save);
            Button saveImage = Button("SaveFileImage", canvas.transform);
            saveImage.gameObject.Add<CanvasSampleSaveFileImage>().output = Output(saveImage);
        }

        /// <summary>The volumes, full screen, cursor and lite mode; each change is saved with the profile at once.</summary>
        private static void GameSettingsScreen(Scene scene)
        {
            // The two sliders and two toggles are both fields of GameSettingsController and
            // senders of UpdateCurrentUserData on any change.
            GameObject root = SceneRoot("GameSettingsScreen");
            Canvas canvas = Canvas("Canvas", root.transform);
            var music = Node("MusicSlider", canvas.transform).Add<Slider>();
            var sound = Node("SoundSlider", canvas.transform).Add<Slider>();
            var fullscreen = Node("FullscreenToggle", canvas.transform).Add<Toggle>();
            var systemCursor = Node("SystemCursorToggle", canvas.transform).Add<Toggle>();
            var settings = root.Add<GameSettingsController>(("musicSlider", music), ("soundSlider", sound), ("fullscreenToggle", fullscreen),
                ("systemCursorToggle", systemCursor));
            // The lite mode toggle has its own LiteAdventureModeToggle and isn't wired to the
            // settings controller.
            Node("LiteModeToggle", canvas.transform).Add<Toggle>().gameObject.Add<LiteAdventureModeToggle>();
            music.onValueChanged.AddPersistentListener(settings, "UpdateCurrentUserData");
            sound.onValueChanged.AddPersistentListener(settings, "UpdateCurrentUserData");
            fullscreen.onValueChanged.AddPersistentListener(settings, "UpdateCurrentUserData");
            systemCursor.onValueChanged.AddPersistentListener(settings, "UpdateCurrentUserData");
            SceneButton("CloseButton", canvas.transform, SceneName.MainMenu);
        }

        /// <summary>
        /// Builds one game type button and returns the GameTypeInfo on it, with the Disabled image
        /// as its disableImage.
        /// </summary>
        private static GameTypeInfo GameType(string name, Transform parent, UserData.GameType type, SceneName scene)
        {
            Button button = Button(name, parent);
            SceneLoadEventSender sender = Sender(button.gameObject, scene);
            // For Infinity, the click calls OnButtonClicked, which holds the sender and a
            // saved-game screen built under parent.parent, that is under the canvas, since parent
            // is the GameTypes node.
            if (type == UserData.GameType.InfinityMode)
            {
                button.onClick.AddPersistentListener(button.gameObject.Add<InfinityModeButton>(("playEventSender", sender),
                    ("loadSavedGameScreen", Menus.LoadSavedGameScreen(parent.parent))), "OnButtonClicked");
            }
            else
            {
                // Other types load their scene on click through the sender itself.
                button.onClick.AddPersistentListener(sender, "LoadScene");
            }
            var disabled = Node("Disabled", button.transform).Add<Image>();
            return button.gameObject.Add<GameTypeInfo>(("gameType", type), ("button", button), ("disableImage", disabled));
        }

        /// <summary>
        /// The controller holds six canvases built under one root, each with its own buttons wired
        /// to the controller by method name.
        /// </summary>
        private static void PlayerSettingsScreen(Scene scene)
        {
            GameObject root = SceneRoot("PlayerSettingsScreen");
            var settings = root.Add<PlayerSettingsController>(
                ("playerObjectPrefab", Prefab<PlayerObjectController>("Prefabs/PlayerObject")),
                ("confirmationPopupPrefab", Prefab<ConfirmationPopup>("Prefabs/ConfirmationPopup")));

            settings.FirstNameScreen = Canvas("FirstNameScreen", root.transform);
            LocalizedText("Title", settings.FirstNameScreen.transform, MainTextDatabase, "ENTER_NAME");
            TMP_InputField firstName = Input("NameInput", settings.FirstNameScreen.transform);
            // The OK button is given the input field's text component as the argument for
            // OnPressedFirstSetProfile; SaveButton does the same for the second name input.
            Button("OkButton", settings.FirstNameScreen.transform, settings, "OnPressedFirstSetProfile", firstName.textComponent);

            settings.FrameScreen = Canvas("FrameScreen", root.transform);
            // The Profiles node's VerticalLayoutGroup goes into the controller's
            // verticalLayoutGroup field.
            Ui.Set(settings, "verticalLayoutGroup", Node("Profiles", settings.FrameScreen.transform).Add<VerticalLayoutGroup>());
            Button("CreateButton", settings.FrameScreen.transform, settings, "OnPressedCreate");
            Button("RemoveButton", settings.FrameScreen.transform, settings, "OnPressedRemove");
            Button("OkButton", settings.FrameScreen.transform, settings, "OnPressedOk");

            settings.EnterNameScreen = Canvas("EnterNameScreen", root.transform);
            LocalizedText("Title", settings.EnterNameScreen.transform, MainTextDatabase, "ENTER_NAME");
            TMP_InputField newName = Input("NameInput", settings.EnterNameScreen.transform);
            Button("SaveButton", settings.EnterNameScreen.transform, settings, "OnPressedSaveProfile", newName.textComponent);
            Button("BackButton", settings.EnterNameScreen.transform, settings, "OnReturnToFrameScreen");

            // EnterPopUpScreen gets no children here.
            settings.EnterPopUpScreen = Canvas("EnterPopUpScreen", root.transform);

            settings.DeleteProfileScreen = Canvas("DeleteProfileScreen", root.transform);
            LocalizedText("Message", settings.DeleteProfileScreen.transform, MainTextDatabase, "DELETE_PROFILE");
            Button("DeleteButton", settings.DeleteProfileScreen.transform, settings, "OnPressedDeleteProfile");
            Button("BackButton", settings.DeleteProfileScreen.transform, settings, "OnReturnToFrameScreen");

            // Its only way out is the OK button, which leads back to the frame screen.
            settings.DeletePopUpScreen = Canvas("DeletePopUpScreen", root.transform);
            LocalizedText("Message", settings.DeletePopUpScreen.transform, MainTextDatabase, "CANT_DELETE_LAST");
            Button("OkButton", settings.DeletePopUpScreen.transform, settings, "OnReturnToFrameScreen");
        }

        private static void ExitScreen(Scene scene)
        {
            GameObject root = SceneRoot("ExitScreen");
            Canvas canvas = Canvas("Canvas", root.transform);
            LocalizedText("Message", canvas.transform, MainTextDatabase, "EXIT_QUESTION");
            Button exit = Button("ExitButton", canvas.transform);
            // ExitScreenController sits on the exit button itself, and clicking calls
            // OnPressedExit; Cancel goes back to MainMenu.
            exit.onClick.AddPersistentListener(exit.gameObject.Add<ExitScreenController>(), "OnPressedExit");
            SceneButton("CancelButton", canvas.transform, SceneName.MainMenu);
        }

        /// <summary>
        /// The button is the prefab's root, so
        /// Prefab&lt;PlayerObjectController&gt;("Prefabs/PlayerObject") finds the controller there.
        /// </summary>
        private static GameObject PlayerObject()
        {
            Button button = Button("PlayerObject", null);
            button.gameObject.Add<PlayerObjectController>(("button", button), ("nameText", Text("Name", button.transform)));
            return button.gameObject;
        }

        private static GameObject ConfirmationPopup()
        {
            // The popup component and its background image both sit on the root, which
            // Prefab<ConfirmationPopup> needs.
            GameObject go = Node("ConfirmationPopup", null);
            var popup = go.Add<ConfirmationPopup>();
            popup.popupBackground = go.Add<Image>();
            popup.oneButtonImage = Load<Sprite>("Assets/Sprites/UI/PopupOneButton.png");
            popup.twoButtonsImage = Load<Sprite>("Assets/Sprites/UI/PopupTwoButtons.png");
            popup.text = Text("Text", go.transform);
            popup.localizeTextEvent = popup.text.gameObject.Add<LocalizeStringEvent>();
            // Only the table is set here; no entry key is given.
            popup.localizeTextEvent.StringReference.TableReference = MainTextDatabase;
            // Each string update is passed to the popup's LocalizedText setter.
            popup.localizeTextEvent.OnUpdateString.AddPersistentListener(popup, "set_LocalizedText");
            popup.okButton = Button("OkButton", go.transform, popup, "OnOkPressed");
            popup.cancelButton = Button("CancelButton", go.transform, popup, "OnCancelPressed");
            return go;
        }
    }
}
