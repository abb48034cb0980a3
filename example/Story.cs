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
            foreach (GameLevel level in Load<LevelConfig>("Assets/Configs/LevelConfig.asset").levels.Where(level => level.id < 1000))
            {
                int id = level.id;
                SceneManager.AddToBuildList("Level_" + id, scene => BetweenLevels(id));
            }
            UnityEngine.Assets.RegisterPrefab("SpinePrefabs/SpineObject", SpineObject);
            UnityEngine.Assets.RegisterPrefab("Hints/DragHint", DragHint);
            UnityEngine.Assets.RegisterPrefab("Hints/Arrow", () => Node("Arrow", null).Add<Image>().gameObject);
        }

        /// <summary>A speaking character: its skeleton and the trigger system that the dialogue drives.</summary>
        private static GameObject SpineObject()
        {
            var go = new GameObject("SpineObject");
            go.Add<SkeletonAnimation>();
            go.Add<TriggerSystem>();
            return go;
        }

        /// <summary>The dialogue's window on an object; its end asks for the next scene.</summary>
        private static DialogueSceneController Dialogue(GameObject go, SceneName next)
        {
            var manager = go.Add<DialogueSceneManager>();
            Canvas canvas = Canvas("DialogueCanvas", go.transform);
            GameObject speech = Node("Speech", canvas.transform);
            manager.SpeechTextField = Text("SpeechText", speech.transform);
            manager.SpeechTextEventTrigger = manager.SpeechTextField.gameObject.Add<EventTrigger>();
            manager.PromptText = LocalizedText("Prompt", speech.transform, MainTextDatabase, "DIALOGUE_PROMPT");
            manager.PromptText.enabled = false;
            manager.SkipButton = Button("SkipButton", canvas.transform);
            manager.NextButton = Button("NextButton", canvas.transform);
            manager.CharacterNameField = Node("NameField", Node("NamePlate", canvas.transform).transform).transform;
            manager.CharacterNameText = Text("Name", manager.CharacterNameField);
            manager.characterNameLocalization = manager.CharacterNameText.gameObject.Add<LocalizeStringEvent>();
            manager.characterNameLocalization.StringReference.TableReference = "DialogueCharactersDatabase";
            manager.characterNameLocalization.OnUpdateString.AddPersistentListener(manager.CharacterNameText, "SetText");
            manager.StartSpeechAudio = go.Add<AudioSource>();
            var ended = new UnityEvent();
            ended.AddPersistentListener(Sender(Node("Next", go.transform), next), "LoadScene");
            return go.Add<DialogueSceneController>(("dialogueEndedEvent", ended));
        }

        private static void DemoDialogue(Scene scene)
        {
            Dialogue(SceneRoot(nameof(SceneName.DemoDialogue)), SceneName.GameplayScene);
        }

        private static void FirstStoryScreen(Scene scene)
        {
            GameObject root = SceneRoot(nameof(SceneName.FirstStoryScreen));
            Canvas story = Canvas("StoryCanvas", root.transform);
            LocalizedText("Story", story.transform, MainTextDatabase, "FIRST_STORY");
            Canvas background = Canvas("DialogueBackground", root.transform);
            background.enabled = false;
            DialogueSceneController dialogue = Dialogue(Node("Dialogue", root.transform), SceneName.LevelSelection);
            dialogue.Dialogue = Load<DialogueData>("Assets/Dialog/FirstStory.asset");
            var controller = root.Add<FirstStoryScreenController>(("firstStoryScreenCanvas", story), ("dialogueBackgroundCanvas", background),
                ("firstStoryScreenDialogue", dialogue));
            Button("StartButton", story.transform, controller, "OnClick");
        }

        private static SpriteRenderer Sprite(string name, Transform parent, string sprite, Vector3 position)
        {
            var go = new GameObject(name);
            go.transform.SetParent(parent, false);
            go.transform.localPosition = position;
            var renderer = go.Add<SpriteRenderer>();
            renderer.sprite = Load<Sprite>(sprite);
            return renderer;
        }

        /// <summary>The scene after a level: its picture piece is dragged onto its place, then the level's end dialogue follows.</summary>
        private static void BetweenLevels(int levelId)
        {
            GameObject root = SceneRoot("Level_" + levelId);
            var cameraObject = new GameObject("Camera") { tag = "MainCamera" };
            cameraObject.transform.SetParent(root.transform, false);
            cameraObject.transform.localPosition = new Vector3(0f, 0f, -10f);
            cameraObject.Add<Camera>();
            string pictures = "Assets/Sprites/Levels/Level_" + levelId;
            var manager = root.Add<AnimationSceneManager>();
            manager.Background = Sprite("Background", root.transform, pictures + "_Background.png", Vector3.zero);
            manager.DraggableField = Sprite("DraggableField", root.transform, pictures + ".png", new Vector3(-2f, 0f));
            manager.DragArea = Sprite("DragArea", root.transform, pictures + "_Area.png", new Vector3(2f, 0f));
            manager.DragArea.gameObject.tag = "DragArea";
            manager.DragArea.gameObject.Add<BoxCollider2D>();

            var frame = new GameObject("Frame");
            frame.transform.SetParent(root.transform, false);
            frame.Add<DraggableFrameVisibilityController>(("spriteRenderer", Sprite("Outline", frame.transform, pictures + "_Outline.png", new Vector3(-2f, 0f))));
            manager.DraggableObject = Sprite("DraggableObject", frame.transform, pictures + "_Piece.png", new Vector3(-2f, 0f));
            manager.DraggableObject.gameObject.Add<BoxCollider2D>();
            var dragged = new UnityEvent();
            dragged.AddPersistentListener(Sender(Node("Next", root.transform), SceneName.DemoDialogue), "LoadScene");
            manager.DraggableObject.gameObject.Add<DraggableObjectController>(("DragActionTriggerName", "-" + AnimationBetweenLevels.Helper.FixedTriggerNames.ObjectDragged),
                ("successfulDragEvent", dragged));
        }

        private static GameObject DragHint()
        {
            Canvas canvas = Canvas("DragHint", null);
            GameObject frame = Node("Frame", canvas.transform);
            LocalizedText("Text", frame.transform, MainTextDatabase, "DRAG_HINT");
            var hint = canvas.gameObject.Add<HintController>(("parent", canvas.transform), ("frame", frame.transform), ("uiCanvas", canvas),
                ("animator", canvas.gameObject.Add<Animator>()));
            hint.arrowPrefab = Load<GameObject>("Hints/Arrow");
            return canvas.gameObject;
        }
    }
}
