/*
 * Builds the story scenes, the between-level scenes and the hint prefabs, and registers them by
 * name. Register adds the dialogue and first-story scenes, one "Level_" scene for each configured
 * level below id 1000, and hint prefabs keyed by level and step. Dialogue builds the shared
 * dialogue window used by both story scenes and wires its end to loading a chosen next scene. Thus
 * BetweenLevels leads to DemoDialogue, and DemoDialogue leads to GameplayScene. TutorialHint
 * places its click zone by reading the level's board size from its JSON file and the cell size
 * from CellsConfig.
 */
using System.Linq;
using AnimationBetweenLevels;
using Spine.Unity;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.Localization.Components;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using static Example.Scenes;
using static Example.Ui;

namespace Example
{
    /// <summary>
    /// The story around the levels: the dialogue scene, the first-start story and the scenes
    /// between levels, where the level's picture piece is dragged into place.
    /// </summary>
    public static class Story
    {
        public static void Register()
        {
            SceneManager.AddToBuildList(nameof(SceneName.DemoDialogue), DemoDialogue);
            SceneManager.AddToBuildList(nameof(SceneName.FirstStoryScreen), FirstStoryScreen);
            // Levels with ids of 1000 or more get no between-level scene, though some still get
            // tutorial hints below.
            foreach (GameLevel level in Load<LevelConfig>("Assets/Configs/LevelConfig.asset").levels.Where(level => level.id < 1000))
            {
                // The id is copied so each builder keeps its own level's number; level 3 gives the
                // scene "Level_3", the same name BetweenLevels gives its root.
                int id = level.id;
                SceneManager.AddToBuildList("Level_" + id, scene => BetweenLevels(id));
            }
            UnityEngine.Assets.RegisterPrefab("SpinePrefabs/SpineObject", SpineObject);
            UnityEngine.Assets.RegisterPrefab("Hints/DragHint", DragHint);
            // The arrow prefab is a bare Image, loaded as "Hints/Arrow" by both kinds of hint.
            UnityEngine.Assets.RegisterPrefab("Hints/Arrow", () => Node("Arrow", null).Add<Image>().gameObject);
            // The tutorial's steps: each points at the swap (two cells, column and row) that it asks
            // for, waits for its OK button, or for a tap on the spirit.
            TutorialHints(1, (0, "HINT_1_0", new[] { 2, 3, 2, 4 }), (1, "HINT_1_1", null), (2, "HINT_1_2", null));
            TutorialHints(2, (0, "HINT_SWAP", new[] { 4, 4, 4, 5 }), (1, "HINT_BONUS", new[] { 3, 5, 4, 5 }), (2, "HINT_2_2", new[] { 7, 3, 8, 3 }),
                (3, "HINT_BONUS", new[] { 7, 3, 7, 4 }));
            TutorialHints(3, (0, "HINT_SWAP", new[] { 4, 5, 4, 6 }), (1, "HINT_COLOR_BOMB", new[] { 4, 8, 4, 7 }), (2, "HINT_3_2", null));
            TutorialHints(4, (0, "HINT_SWAP", new[] { 1, 1, 1, 2 }), (1, "HINT_BONUS", new[] { 6, 6, 6, 5 }));
            // An empty array and null differ: the empty one gives a zone with no cells, null gives
            // an OK button.
            TutorialHints(5, (0, "HINT_BONUS", new[] { 4, 5, 4, 6 }), (1, "HINT_SPIRIT", new int[0]));
            TutorialHints(6, (0, "HINT_SWAP", new[] { 3, 7, 3, 6 }), (1, "HINT_BONUS", new[] { 3, 7, 3, 8 }), (2, "HINT_6_2", null));
            TutorialHints(7, (0, "HINT_SWAP", new[] { 4, 1, 4, 2 }), (1, "HINT_BONUS", new[] { 4, 2, 4, 3 }));
            TutorialHints(9, (0, "HINT_COLOR_BOMB", new[] { 5, 6, 6, 6 }), (1, "HINT_SPIRIT", new int[0]), (2, "HINT_9_2", null));
            TutorialHints(12, (0, "HINT_SWAP", new[] { 4, 4, 5, 4 }));
            TutorialHints(1001, (0, "HINT_1001_0", null));
            TutorialHints(1009, (0, "HINT_SWAP", new[] { 4, 7, 4, 8 }), (1, "HINT_SWAP", new[] { 4, 6, 5, 6 }), (2, "HINT_1009_2", null));
            TutorialHints(1017, (0, "HINT_SWAP", new[] { 2, 0, 2, 1 }), (1, "HINT_SWAP", new[] { 6, 0, 6, 1 }), (2, "HINT_BONUS", new[] { 2, 0, 2, 1 }),
                (3, "HINT_1017_3", null));
            TutorialHints(1025, (0, "HINT_SWAP", new[] { 0, 4, 1, 4 }), (1, "HINT_SWAP", new[] { 7, 4, 8, 4 }), (2, "HINT_1025_2", null));
            // When only the spirit can help, and the book's first visit.
            UnityEngine.Assets.RegisterPrefab("Hints/Spirit", () => TutorialHint(0, "HINT_ONLY_SPIRIT", new int[0]));
            UnityEngine.Assets.RegisterPrefab("Hints/Book", () => TutorialHint(0, "HINT_505", null));
        }

        /// <summary>A speaking character: its skeleton and the trigger system that the dialogue drives.</summary>
        private static GameObject SpineObject()
        {
            // The skeleton and the trigger system share one object.
            var go = new GameObject("SpineObject");
            go.Add<SkeletonAnimation>();
            go.Add<TriggerSystem>();
            return go;
        }

        /// <summary>The dialogue's window on an object; its end asks for the next scene.</summary>
        private static DialogueSceneController Dialogue(GameObject go, SceneName next)
        {
            // Builds the dialogue window and its manager on the given object and returns the
            // controller whose dialogueEndedEvent loads next.
            var manager = go.Add<DialogueSceneManager>();
            Canvas canvas = Canvas("DialogueCanvas", go.transform);
            GameObject speech = Node("Speech", canvas.transform);
            manager.SpeechTextField = Text("SpeechText", speech.transform);
            manager.SpeechTextEventTrigger = manager.SpeechTextField.gameObject.Add<EventTrigger>();
            manager.PromptText = LocalizedText("Prompt", speech.transform, MainTextDatabase, "DIALOGUE_PROMPT");
            // Only the prompt's text component is disabled; its object stays active.
            manager.PromptText.enabled = false;
            manager.SkipButton = Button("SkipButton", canvas.transform);
            manager.NextButton = Button("NextButton", canvas.transform);
            manager.CharacterNameField = Node("NameField", Node("NamePlate", canvas.transform).transform).transform;
            manager.CharacterNameText = Text("Name", manager.CharacterNameField);
            // Character names come from the DialogueCharactersDatabase table, and each update is
            // passed to SetText on the name text.
            manager.characterNameLocalization = manager.CharacterNameText.gameObject.Add<LocalizeStringEvent>();
            manager.characterNameLocalization.StringReference.TableReference = "DialogueCharactersDatabase";
            manager.characterNameLocalization.OnUpdateString.AddPersistentListener(manager.CharacterNameText, "SetText");
            manager.StartSpeechAudio = go.Add<AudioSource>();
            var ended = new UnityEvent();
            // When the dialogue ends, LoadScene is called on a sender on a "Next" child, which
            // loads next.
            ended.AddPersistentListener(Sender(Node("Next", go.transform), next), "LoadScene");
            return go.Add<DialogueSceneController>(("dialogueEndedEvent", ended));
        }

        private static void DemoDialogue(Scene scene)
        {
            // No dialogue data is set here, unlike FirstStoryScreen.
            Dialogue(SceneRoot(nameof(SceneName.DemoDialogue)), SceneName.GameplayScene);
        }

        private static void FirstStoryScreen(Scene scene)
        {
            GameObject root = SceneRoot(nameof(SceneName.FirstStoryScreen));
            Canvas story = Canvas("StoryCanvas", root.transform);
            LocalizedText("Story", story.transform, MainTextDatabase, "FIRST_STORY");
            Canvas background = Canvas("DialogueBackground", root.transform);
            // The background canvas starts disabled, and the controller receives it with the story
            // canvas and the dialogue.
            background.enabled = false;
            DialogueSceneController dialogue = Dialogue(Node("Dialogue", root.transform), SceneName.LevelSelection);
            // The first story's dialogue ends by loading LevelSelection.
            dialogue.Dialogue = Load<DialogueData>("Assets/Dialog/FirstStory.asset");
            var controller = root.Add<FirstStoryScreenController>(("firstStoryScreenCanvas", story), ("dialogueBackgroundCanvas", background),
                ("firstStoryScreenDialogue", dialogue));
            Button("StartButton", story.transform, controller, "OnClick");
        }

        private static SpriteRenderer Sprite(string name, Transform parent, string sprite, Vector3 position)
        {
            var go = new GameObject(name);
            // SetParent with false keeps local values, so the position set next is relative to
            // parent.
            go.transform.SetParent(parent, false);
            go.transform.localPosition = position;
            var renderer = go.Add<SpriteRenderer>();
            renderer.sprite = Load<Sprite>(sprite);
            return renderer;
        }

        /// <summary>The scene after a level: its picture piece is dragged onto its place, then the level's end dialogue follows.</summary>
        private static void BetweenLevels(int levelId)
        {
            // Every picture path grows from one stem; level 3 reads
            // "Assets/Sprites/Levels/Level_3_Background.png", "Level_3.png", "Level_3_Area.png",
            // "Level_3_Outline.png" and "Level_3_Piece.png".
            GameObject root = SceneRoot("Level_" + levelId);
            MainCamera("Camera", root.transform);
            string pictures = "Assets/Sprites/Levels/Level_" + levelId;
            var manager = root.Add<AnimationSceneManager>();
            manager.Background = Sprite("Background", root.transform, pictures + "_Background.png", Vector3.zero);
            manager.DraggableField = Sprite("DraggableField", root.transform, pictures + ".png", new Vector3(-2f, 0f));
            // The field sits at x −2 and the drop area at x +2; the outline and the piece also
            // start at x −2, over the field.
            manager.DragArea = Sprite("DragArea", root.transform, pictures + "_Area.png", new Vector3(2f, 0f));
            // Unity throws when a tag isn't defined in the project's tag list, so "DragArea" must
            // exist there.
            manager.DragArea.gameObject.tag = "DragArea";
            manager.DragArea.gameObject.Add<BoxCollider2D>();

            var frame = new GameObject("Frame");
            frame.transform.SetParent(root.transform, false);
            frame.Add<DraggableFrameVisibilityController>(("spriteRenderer", Sprite("Outline", frame.transform, pictures + "_Outline.png", new Vector3(-2f, 0f))));
            manager.DraggableObject = Sprite("DraggableObject", frame.transform, pictures + "_Piece.png", new Vector3(-2f, 0f));
            manager.DraggableObject.gameObject.Add<BoxCollider2D>();
            var dragged = new UnityEvent();
            dragged.AddPersistentListener(Sender(Node("Next", root.transform), SceneName.DemoDialogue), "LoadScene");
            // A successful drag loads DemoDialogue through the sender on "Next".
            manager.DraggableObject.gameObject.Add<DraggableObjectController>(("DragActionTriggerName", "-" + AnimationBetweenLevels.Helper.FixedTriggerNames.ObjectDragged),
                ("successfulDragEvent", dragged));
        }

        private static GameObject DragHint()
        {
            // The drag hint's HintController gets no click zone, OK button or skip button, only
            // the canvas, frame and animator.
            Canvas canvas = Canvas("DragHint", null);
            GameObject frame = Node("Frame", canvas.transform);
            LocalizedText("Text", frame.transform, MainTextDatabase, "DRAG_HINT");
            var hint = canvas.gameObject.Add<HintController>(("parent", canvas.transform), ("frame", frame.transform), ("uiCanvas", canvas),
                ("animator", canvas.gameObject.Add<Animator>()));
            hint.arrowPrefab = Load<GameObject>("Hints/Arrow");
            return canvas.gameObject;
        }

        private static void TutorialHints(int level, params (int step, string key, int[] swap)[] steps)
        {
            foreach (var (step, key, swap) in steps)
            {
                // The lambda keeps this step's level, key and swap, so each prefab builds its own
                // hint.
                UnityEngine.Assets.RegisterPrefab("Hints/Level_" + level + "_" + step, () => TutorialHint(level, key, swap));
            }
        }

        /// <summary>
        /// A hint with its text. Over a swap's two cells, a click zone lets the board take that swap
        /// alone; with no cells, a zone that takes no move; with none (null), an OK button instead.
        /// </summary>
        private static GameObject TutorialHint(int level, string key, int[] swap)
        {
            Canvas canvas = Canvas("TutorialHint", null);
            GameObject frame = Node("Frame", canvas.transform);
            LocalizedText("Text", frame.transform, MainTextDatabase, key);
            // With a null swap the zone stays null, and HintController gets a null clickZone.
            RectTransform zone = null;
            if (swap != null)
            {
                zone = (RectTransform)Node("ClickZone", canvas.transform).transform;
                // With an empty array the zone stays at zero size, so it covers no cell.
                zone.sizeDelta = Vector2.zero;
            }
            if (swap != null && swap.Length > 0)
            {
                // The board is centred on the scene's origin with its row 0 at the top.
                var board = JsonUtility.FromJson<LevelLoader.LevelDefinition>(Load<TextAsset>("Assets/Levels/Level_" + level + ".json").text);
                Vector2 cell = Load<CellsConfig>("Assets/Configs/CellsConfig.asset").CellSize;
                // Worked for swap {2,3,2,4} on an assumed 9×9 board with 1×1 cells: x = ((2+2)/2 +
                // 0.5 − 4.5) = −2 and y = (4.5 − 0.5 − 3.5) = 0.5.
                zone.localPosition = new Vector3(((swap[0] + swap[2]) / 2f + 0.5f - board.width / 2f) * cell.x,
                    (board.height / 2f - 0.5f - (swap[1] + swap[3]) / 2f) * cell.y);
                // Size counts the cells spanned in each direction: for {2,3,2,4} it is (0+1) by
                // (1+1), one cell wide and two cells tall.
                zone.sizeDelta = new Vector2((Mathf.Abs(swap[2] - swap[0]) + 1) * cell.x, (Mathf.Abs(swap[3] - swap[1]) + 1) * cell.y);
                // The frame and its text move onto the zone, over the two cells.
                frame.transform.localPosition = zone.localPosition;
            }
            Button ok = Button("OkButton", frame.transform);
            // The OK button shows only when swap is null; the skip button always starts hidden.
            ok.gameObject.SetActive(swap == null);
            Button skip = Button("SkipButton", frame.transform);
            skip.gameObject.SetActive(false);
            var animator = canvas.gameObject.Add<Animator>();
            animator.runtimeAnimatorController = Load<RuntimeAnimatorController>("Assets/Animations/Hint.asset");
            // HintController is added after the buttons and the zone, so it can be given all of
            // them.
            var hint = canvas.gameObject.Add<HintController>(("parent", canvas.transform), ("frame", frame.transform), ("clickZone", zone),
                ("animator", animator), ("okButton", ok), ("skipButton", skip), ("uiCanvas", canvas));
            ok.onClick.AddPersistentListener(hint, "OnOkClicked");
            skip.onClick.AddPersistentListener(hint, "OnSkipClicked");
            hint.arrowPrefab = Load<GameObject>("Hints/Arrow");
            return canvas.gameObject;
        }
    }
}
