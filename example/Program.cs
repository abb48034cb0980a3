/*
 * Runs the game headless as a console program, driven by a line-based script on standard input.
 * Main sets up output and reads lines until input ends or the game quits. Start points the engine
 * at its folders, registers the scenes and plays the first frames. Command turns each line into
 * waits, clicks, taps, drags, key presses, typing or a dump of the scene tree. Play advances the
 * runtime in fixed 1/60 s frames paced against a stopwatch, and most input commands play a frame
 * afterwards so the next command sees the effect. Find and Show walk the same slash-separated
 * paths, so the names Show prints are the names Find accepts.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using Path = System.IO.Path;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using SFB;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityRawInput;

namespace Example
{
    /// <summary>
    /// The host's part, as the engine's player would do it: the data folder, the build list and
    /// the prefabs, the frame loop, and the commands on standard input.
    /// </summary>
    public static class Program
    {
        /// <summary>
        /// One frame is 1/60 s, about 0.0167 s, so "wait 0.5" plays 30 frames.
        /// </summary>
        public const float FrameTime = 1f / 60f;

        public static int Main(string[] args)
        {
            // UTF-8 without a byte-order mark, flushed after every write, so a process reading the
            // output sees each line as soon as it is written.
            var stdout = new StreamWriter(Console.OpenStandardOutput(), new UTF8Encoding(false)) { AutoFlush = true };
            Console.SetOut(stdout);
            // An optional first argument names the scene to start in. Without it, build index 0 is
            // loaded.
            Start(args.Length > 0 ? args[0] : null);
            string line;
            // ReadLine runs before the quit check, so a line that arrives after the game asked to
            // quit is read and dropped.
            while ((line = Console.ReadLine()) != null && !Application.quitRequested)
            {
                try
                {
                    // Only argument, format and invalid-operation errors are printed as "!
                    // message" and the script goes on. Others, such as an index error from a line
                    // with too few words, end the run.
                    Command(line.Trim());
                }
                catch (Exception e) when (e is ArgumentException || e is FormatException || e is InvalidOperationException)
                {
                    Console.WriteLine("! " + e.Message);
                }
            }
            if (Application.quitRequested)
            {
                // "Quit" is printed only when the game itself asked to quit, not when input simply
                // ends.
                Console.WriteLine("Quit");
            }
            return 0;
        }

        /// <summary>
        /// Points the engine at the data folder and the assets, and plays the first frame of the build
        /// list's first scene, the bootstrap, or of the scene named.
        /// </summary>
        public static void Start(string scene = null)
        {
            // The data folder is PROGRAM_DATA when set and non-empty, otherwise ".program-data" in
            // the user's home folder.
            string data = Environment.GetEnvironmentVariable("PROGRAM_DATA");
            if (string.IsNullOrEmpty(data))
            {
                data = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".program-data");
            }
            Directory.CreateDirectory(data);
            string assets = FindAssets();
            UnityEngine.Assets.Root = assets;
            Application.dataPath = assets;
            Application.streamingAssetsPath = Path.Combine(data, "StreamingAssets");
            // StreamingAssets is copied into the data folder on every start. Existing files are
            // overwritten, but files the game added there are kept.
            CopyFolder(Path.Combine(assets, "StreamingAssets"), Application.streamingAssetsPath);
            Application.persistentDataPath = Path.Combine(data, "LocalLow", "Company", "Program");
            Directory.CreateDirectory(Application.persistentDataPath);
            PlayerPrefs.FilePath = Path.Combine(data, "PlayerPrefs.json");
            Screen.Restore();
            Debug.Output = Console.Out;
            // Seeding happens only when PROGRAM_SEED parses as an integer. The same seed goes to
            // both random sources, so runs with equal seeds can be repeated.
            if (int.TryParse(Environment.GetEnvironmentVariable("PROGRAM_SEED"), out int seed))
            {
                UnityEngine.Random.InitState(seed);
                global::Random.UpdateSeed(seed);
            }
            // Awaits in game scripts capture the current SynchronizationContext, so their
            // continuations are posted to the runtime's main-thread context instead of the thread
            // pool.
            SynchronizationContext.SetSynchronizationContext(Runtime.MainThread);

            // The build list must be filled before LoadScene, which looks scenes up by index or
            // name.
            Scenes.Register();
            var game = new[] { typeof(SceneStateController).Assembly };
            // The initializers run in two passes: the first before any scene exists, the second
            // only after one frame has played the loaded scene. A final frame then follows the
            // second pass.
            Runtime.RunInitializers(game, false);
            if (scene == null)
            {
                SceneManager.LoadScene(0);
            }
            else
            {
                SceneManager.LoadScene(scene);
            }
            Runtime.Frame(FrameTime);
            Runtime.RunInitializers(game, true);
            Runtime.Frame(FrameTime);
        }

        /// <summary>A built player's copy of StreamingAssets, so that what the game writes there stays out of Assets/.</summary>
        private static void CopyFolder(string from, string to)
        {
            // The copy is recursive and keeps the folder layout. A missing source folder makes
            // GetFiles throw DirectoryNotFoundException, which ends Start.
            Directory.CreateDirectory(to);
            foreach (string file in Directory.GetFiles(from))
            {
                File.Copy(file, Path.Combine(to, Path.GetFileName(file)), true);
            }
            foreach (string folder in Directory.GetDirectories(from))
            {
                CopyFolder(folder, Path.Combine(to, Path.GetFileName(folder)));
            }
        }

        private static string FindAssets()
        {
            // The search walks up from the program's base directory, and the first Assets folder
            // that holds a Resources folder wins. From a base like out/bin/, out/bin/Assets is
            // tried first, then out/Assets, and so on.
            for (var dir = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory); dir != null; dir = dir.Parent)
            {
                string candidate = Path.Combine(dir.FullName, "Assets");
                if (Directory.Exists(Path.Combine(candidate, "Resources")))
                {
                    return candidate;
                }
            }
            throw new DirectoryNotFoundException("No Assets folder above " + AppDomain.CurrentDomain.BaseDirectory);
        }

        /// <summary>
        /// The stopwatch starts when the class is initialised. playedTime is the game time played
        /// so far, on the same scale.
        /// </summary>
        private static readonly System.Diagnostics.Stopwatch Clock = System.Diagnostics.Stopwatch.StartNew();
        private static double playedTime;

        /// <summary>
        /// Plays frames, no faster than the wall clock, so that what the scripts await with
        /// Task.Delay, which counts real time, resumes at the frame it would in the game.
        /// </summary>
        public static void Play(float seconds)
        {
            // The frame count is rounded and at least one. 0.5 s gives 30 frames, 0 gives 1, and
            // 0.025 s gives Round(1.5) = 2.
            int frames = Math.Max(1, (int)Math.Round(seconds / FrameTime));
            // A quit requested during a wait stops the remaining frames.
            for (int i = 0; i < frames && !Application.quitRequested; i++)
            {
                Runtime.Frame(FrameTime);
                // A slow frame or the start builds up no debt, so game time never runs ahead.
                playedTime = Math.Max(playedTime + FrameTime, Clock.Elapsed.TotalSeconds);
                // When game time is ahead of the clock, the thread sleeps the difference in
                // milliseconds. A playedTime of 1.000 with the clock at 0.990 gives a 10 ms sleep.
                int ahead = (int)((playedTime - Clock.Elapsed.TotalSeconds) * 1000);
                if (ahead > 0)
                {
                    Thread.Sleep(ahead);
                }
            }
        }

        public static void Command(string line)
        {
            // The line is split into at most three words, skipping runs of spaces. Blank lines and
            // lines starting with # do nothing.
            string[] parts = line.Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length == 0 || parts[0].StartsWith("#"))
            {
                return;
            }
            // rest is everything after the command word, trimmed, so a click target or a chosen
            // path may contain spaces.
            string rest = line.Substring(parts[0].Length).Trim();
            switch (parts[0])
            {
                case "wait":
                    Play(float.Parse(rest, CultureInfo.InvariantCulture));
                    break;
                case "click":
                    Click(Find(rest));
                    // The click handlers run at once, and the extra frame lets the game react
                    // before the next command.
                    Play(FrameTime);
                    break;
                case "tap":
                    // tap takes exactly two integers, "tap 3 4".
                    Board.Tap(int.Parse(parts[1]), int.Parse(parts[2]));
                    break;
                case "swipe":
                    string[] swipe = rest.Split(' ');
                    // swipe takes two integers and a word, passed to Board.Swipe as they stand.
                    Board.Swipe(int.Parse(swipe[0]), int.Parse(swipe[1]), swipe[2]);
                    break;
                case "drag":
                    string[] drag = rest.Split(' ');
                    // drag takes a target name without spaces and a world point x y, parsed with
                    // the invariant culture, so a dot is the decimal separator.
                    Drag(Find(drag[0]), float.Parse(drag[1], CultureInfo.InvariantCulture), float.Parse(drag[2], CultureInfo.InvariantCulture));
                    break;
                case "key":
                    Key(rest);
                    break;
                case "type":
                    // The target is the second word and the text is the rest of the line, spaces
                    // included. An absent text types an empty string.
                    Type(Find(parts[1]), parts.Length > 2 ? parts[2] : "");
                    Play(FrameTime);
                    break;
                case "choose":
                    StandaloneFileBrowser.Choose(rest);
                    break;
                case "focus":
                    // Only "focus on" gives focus; any other word takes it away.
                    Application.SetFocus(rest == "on");
                    Play(FrameTime);
                    break;
                case "show":
                    Show();
                    break;
                case "quit":
                    Application.Quit();
                    break;
                default:
                    throw new ArgumentException("Unknown command: " + line);
            }
        }

        /// <summary>
        /// An active object by its name or by the end of its path; "Name[2]" is the second of
        /// several that match.
        /// </summary>
        public static GameObject Find(string nameOrPath)
        {
            // "Button[2]" selects the second active match named Button. Without brackets the first
            // match is used. Because bracket must be greater than 0, a name that begins with [ is
            // left whole.
            int index = 1;
            int bracket = nameOrPath.LastIndexOf('[');
            if (bracket > 0 && nameOrPath.EndsWith("]"))
            {
                // A non-number inside the brackets throws FormatException. An index of 0 or below
                // skips nothing, so it returns the first match.
                index = int.Parse(nameOrPath.Substring(bracket + 1, nameOrPath.Length - bracket - 2));
                nameOrPath = nameOrPath.Substring(0, bracket);
            }
            // "(Clone)" is removed from every segment, so instantiated prefab copies match by
            // their prefab name.
            Func<GameObject, string> path = go => PathOf(go).Replace("(Clone)", "");
            // A target matches its whole path or a tail that starts after a slash. "Play" finds
            // "Root/Play" but not "Root/RePlay".
            GameObject found = AllObjects().Where(go => go.activeInHierarchy && (path(go) == nameOrPath || path(go).EndsWith("/" + nameOrPath)))
                .Skip(index - 1).FirstOrDefault();
            return found ?? throw new ArgumentException("No active object " + nameOrPath);
        }

        private static System.Collections.Generic.IEnumerable<GameObject> AllObjects()
        {
            // Inactive objects are included here and filtered out by Find.
            return UnityEngine.Object.FindObjectsOfType<Transform>(true).Select(t => t.gameObject);
        }

        public static string PathOf(GameObject go)
        {
            // Names are joined from the root down, as in "Root/Canvas/Button".
            string path = go.name;
            for (Transform t = go.transform.parent; t != null; t = t.parent)
            {
                path = t.name + "/" + path;
            }
            return path;
        }

        private static void Click(GameObject target)
        {
            // Down, up and click run in that order, each on the first object from the target
            // upwards that handles it, and no frame passes between them.
            var data = new PointerEventData(UnityEngine.EventSystems.EventSystem.current) { position = Input.mousePosition, pointerPress = target };
            ExecuteEvents.ExecuteHierarchy<IPointerDownHandler>(target, data, (h, d) => h.OnPointerDown((PointerEventData)d));
            ExecuteEvents.ExecuteHierarchy<IPointerUpHandler>(target, data, (h, d) => h.OnPointerUp((PointerEventData)d));
            ExecuteEvents.ExecuteHierarchy<IPointerClickHandler>(target, data, (h, d) => h.OnPointerClick((PointerEventData)d));
        }

        /// <summary>The mouse pressed on an object, moved to a world point and released there, through the main camera.</summary>
        private static void Drag(GameObject target, float x, float y)
        {
            // The target's own z is kept, so the end point projects from the same depth as the
            // start.
            Vector3 to = Camera.main.WorldToScreenPoint(new Vector3(x, y, target.transform.position.z));
            MouseDrag(Camera.main.WorldToScreenPoint(target.transform.position), to, to);
        }

        /// <summary>The mouse button pressed at one screen point, held through a second and released at a third, a frame each.</summary>
        public static void MouseDrag(Vector3 from, Vector3 through, Vector3 to)
        {
            // Press at from, move the held button to through with no key change, release at to,
            // playing one frame after each step.
            Input.Queue(KeyCode.Mouse0, true, from);
            Play(FrameTime);
            Input.Queue(KeyCode.None, true, through);
            Play(FrameTime);
            Input.Queue(KeyCode.Mouse0, false, to);
            Play(FrameTime);
        }

        /// <summary>A key, or keys held together ("LeftAlt+Return"): pressed in order in one frame, released in the next.</summary>
        private static void Key(string names)
        {
            // "LeftAlt+Return" presses LeftAlt then Return in one frame, and releases Return then
            // LeftAlt in the next.
            string[] keys = names.Split('+');
            Press(keys, true);
            Play(FrameTime);
            Press(keys.Reverse(), false);
            Play(FrameTime);
        }

        private static void Press(IEnumerable<string> keys, bool down)
        {
            foreach (string name in keys)
            {
                // An unknown KeyCode name makes Enum.Parse throw ArgumentException, which Main
                // reports. A name is also sent to the raw-key input when RawKey has a member with
                // that name.
                Input.Queue((KeyCode)Enum.Parse(typeof(KeyCode), name), down);
                if (Enum.TryParse(name, out RawKey rawKey))
                {
                    if (down)
                    {
                        RawKeyInput.Press(rawKey);
                    }
                    else
                    {
                        RawKeyInput.Release(rawKey);
                    }
                }
            }
        }

        private static void Type(GameObject target, string text)
        {
            // A slider takes the value typed, as a drag to that point would set it.
            var slider = target.GetComponentInChildren<Slider>();
            if (slider != null)
            {
                slider.value = float.Parse(text, CultureInfo.InvariantCulture);
                return;
            }
            var tmp = target.GetComponentInChildren<TMP_InputField>();
            if (tmp != null)
            {
                tmp.text = text;
                return;
            }
            var field = target.GetComponentInChildren<InputField>();
            if (field == null)
            {
                // An object with none of the three throws ArgumentException, which Main reports.
                throw new ArgumentException(target.name + " has no input field");
            }
            field.text = text;
        }

        /// <summary>Each active object's path, with what it shows.</summary>
        public static void Show()
        {
            // The "== show" and "== end" lines bracket one dump, so a reader can cut it out of the
            // rest of the output.
            Console.WriteLine("== show");
            foreach (Scene scene in Enumerable.Range(0, SceneManager.sceneCount).Select(SceneManager.GetSceneAt))
            {
                foreach (GameObject root in scene.GetRootGameObjects())
                {
                    ShowTree(root.transform);
                }
            }
            Board.Show();
            // The music and the sounds, wherever their sources live: the clip, its volume and whether it plays.
            foreach (AudioSource source in UnityEngine.Object.FindObjectsOfType<AudioSource>().Where(source => source.clip != null))
            {
                // For example: "audio Music clip=track01 volume=0.75 playing". The volume keeps up
                // to two decimals, so 1 prints as "1".
                Console.WriteLine("audio " + source.gameObject.name + " clip=" + source.clip.name + " volume="
                    + source.volume.ToString("0.##", CultureInfo.InvariantCulture) + (source.isPlaying ? " playing" : ""));
            }
            Console.WriteLine("== end");
        }

        /// <summary>
        /// A sprite with an empty name is shown by its rect size, as in "64x64".
        /// </summary>
        private static string SpriteName(Sprite sprite) => sprite.name.Length > 0 ? sprite.name : sprite.rect.width + "x" + sprite.rect.height;

        private static void ShowTree(Transform t)
        {
            // An inactive object is skipped together with its whole subtree.
            if (!t.gameObject.activeInHierarchy)
            {
                return;
            }
            var line = new StringBuilder(PathOf(t.gameObject));
            foreach (Component c in t.gameObject.GetComponents<Component>())
            {
                // A disabled Graphic prints " hidden" and skips the switch. Other components add
                // at most one tag each.
                if (c is Graphic graphic && !graphic.enabled)
                {
                    line.Append(" hidden");
                    continue;
                }
                switch (c)
                {
                    case TMP_InputField input:
                        line.Append(" input=\"").Append(input.text).Append('"');
                        break;
                    case InputField input:
                        line.Append(" input=\"").Append(input.text).Append('"');
                        break;
                    case TMP_Text text:
                        line.Append(" text=\"").Append(text.text).Append('"');
                        break;
                    case Text text:
                        line.Append(" text=\"").Append(text.text).Append('"');
                        break;
                    case Image image when image.sprite != null:
                        line.Append(" sprite=").Append(SpriteName(image.sprite));
                        break;
                    case SpriteRenderer renderer when renderer.sprite != null:
                        line.Append(" sprite=").Append(SpriteName(renderer.sprite));
                        break;
                    // Slider and Toggle come before the Selectable case, so a non-interactable
                    // slider prints its value and not interactable=false.
                    case Slider slider:
                        line.Append(" value=").Append(slider.value.ToString(CultureInfo.InvariantCulture));
                        break;
                    case Toggle toggle:
                        line.Append(" on=").Append(toggle.isOn ? "true" : "false");
                        break;
                    case Selectable selectable when !selectable.interactable:
                        line.Append(" interactable=false");
                        break;
                    case SpiritBonusIndicator spirits:
                        line.Append(" charge=").Append(spirits.CurrentCount);
                        break;
                    case RawImage raw when raw.texture != null:
                        line.Append(" texture=").Append(raw.texture.width).Append('x').Append(raw.texture.height);
                        break;
                    case Fps fps:
                        // What its OnGUI draws.
                        line.Append(" label=\"").Append(typeof(Fps).GetField("label", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(fps)).Append('"');
                        break;
                    case AnimatedPuzzleElement element:
                        line.Append(" step=").Append(element.CurrentStep);
                        break;
                    case Animator animator:
                        // Each flag is printed only when the animator's bool is true.
                        line.Append(animator.GetBool("locked") ? " locked=true" : "").Append(animator.GetBool("selected") ? " selected=true" : "");
                        break;
                    case Canvas canvas when !canvas.enabled:
                        line.Append(" canvas=off");
                        break;
                }
            }
            // The event system may be absent, in which case nothing is marked selected.
            if (UnityEngine.EventSystems.EventSystem.current?.currentSelectedGameObject == t.gameObject)
            {
                line.Append(" selected");
            }
            Console.WriteLine(line);
            // Children are printed depth-first, in their transform order.
            foreach (Transform child in t)
            {
                ShowTree(child);
            }
        }
    }
}
