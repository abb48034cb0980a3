// Stand-in for Unity's engine (UnityEngine): the attributes that the scripts carry, and Time,
// Input, Screen, Cursor, Application, Debug, Random and QualitySettings, which read and keep what
// the host sets.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    /// <summary>
    /// Imitates Unity's engine-wide statics and attributes: the host advances Time, queues Input
    /// and sets focus, screen size and quitting, and scripts read the results back. Input events
    /// are applied one per frame between BeginFrame and EndFrame. Screen's SetResolution with a
    /// mode keeps the size in PlayerPrefs so that Restore can bring it back. Debug writes to Output
    /// and raises Application's log event.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeReference : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class PropertyAttribute : Attribute
    {
    }

    public sealed class HideInInspector : Attribute
    {
    }

    public sealed class HeaderAttribute : PropertyAttribute
    {
        public readonly string header;

        public HeaderAttribute(string header)
        {
            this.header = header;
        }
    }

    public sealed class SpaceAttribute : PropertyAttribute
    {
        public readonly float height;

        public SpaceAttribute()
        {
            height = 8f;
        }

        public SpaceAttribute(float height)
        {
            this.height = height;
        }
    }

    public sealed class RangeAttribute : PropertyAttribute
    {
        public readonly float min;
        public readonly float max;

        public RangeAttribute(float min, float max)
        {
            this.min = min;
            this.max = max;
        }
    }

    public sealed class TextAreaAttribute : PropertyAttribute
    {
        public readonly int minLines;
        public readonly int maxLines;

        public TextAreaAttribute()
        {
            minLines = 3;
            maxLines = 3;
        }

        public TextAreaAttribute(int minLines, int maxLines)
        {
            this.minLines = minLines;
            this.maxLines = maxLines;
        }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class CreateAssetMenuAttribute : Attribute
    {
        public string fileName { get; set; }
        public string menuName { get; set; }
        public int order { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        public Type m_Type0;
        public Type m_Type1;
        public Type m_Type2;

        public RequireComponent(Type requiredComponent)
        {
            m_Type0 = requiredComponent;
        }

        public RequireComponent(Type requiredComponent, Type requiredComponent2)
        {
            m_Type0 = requiredComponent;
            m_Type1 = requiredComponent2;
        }

        public RequireComponent(Type requiredComponent, Type requiredComponent2, Type requiredComponent3)
        {
            m_Type0 = requiredComponent;
            m_Type1 = requiredComponent2;
            m_Type2 = requiredComponent3;
        }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ExecuteInEditMode : Attribute
    {
    }

    public enum RuntimeInitializeLoadType
    {
        AfterSceneLoad = 0,
        BeforeSceneLoad = 1,
        AfterAssembliesLoaded = 2,
        BeforeSplashScreen = 3,
        SubsystemRegistration = 4
    }

    [AttributeUsage(AttributeTargets.Method)]
    public sealed class RuntimeInitializeOnLoadMethodAttribute : Attribute
    {
        public RuntimeInitializeLoadType loadType { get; }

        internal bool namesNoPhase { get; }

        public RuntimeInitializeOnLoadMethodAttribute()
        {
            loadType = RuntimeInitializeLoadType.AfterSceneLoad;
            namesNoPhase = true;
        }

        public RuntimeInitializeOnLoadMethodAttribute(RuntimeInitializeLoadType loadType)
        {
            this.loadType = loadType;
        }
    }

    public static class Time
    {
        private static readonly System.Diagnostics.Stopwatch clock = System.Diagnostics.Stopwatch.StartNew();

        public static float time { get; private set; }
        public static float unscaledTime { get; private set; }
        public static float deltaTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float timeScale { get; set; } = 1f;
        public static int frameCount { get; private set; }

        /// <summary>The host plays frames of fixed time, so real time follows the frames played.</summary>
        public static float realtimeSinceStartup => unscaledTime;

        internal static void Advance(float dt)
        {
            unscaledDeltaTime = dt;
            deltaTime = dt * timeScale;
            unscaledTime += dt;
            time += deltaTime;
            frameCount++;
        }
    }

    public enum CursorMode
    {
        Auto,
        ForceSoftware
    }

    public static class Cursor
    {
        public static Texture2D texture { get; private set; }
        public static Vector2 hotspot { get; private set; }
        public static bool visible { get; set; } = true;

        /// <summary>
        /// The cursorMode argument is ignored here, whereas in Unity it chooses between the
        /// hardware cursor and one drawn in software.
        /// </summary>
        public static void SetCursor(Texture2D texture, Vector2 hotspot, CursorMode cursorMode)
        {
            Cursor.texture = texture;
            Cursor.hotspot = hotspot;
        }
    }

    public enum FullScreenMode
    {
        ExclusiveFullScreen,
        FullScreenWindow,
        MaximizedWindow,
        Windowed
    }

    public struct Resolution
    {
        public int width { get; set; }
        public int height { get; set; }
        public int refreshRate { get; set; }

        public override string ToString() => width + " x " + height + " @ " + refreshRate + "Hz";
    }

    public static class Screen
    {
        public static int width { get; set; } = 1920;
        public static int height { get; set; } = 1080;
        public static bool fullScreen { get; set; } = true;
        public static FullScreenMode fullScreenMode { get; set; } = FullScreenMode.FullScreenWindow;
        /// <summary>The display's resolution, whatever size the window has.</summary>
        public static Resolution currentResolution => new Resolution { width = 1920, height = 1080, refreshRate = 60 };

        public static void SetResolution(int width, int height, bool fullscreen)
        {
            Screen.width = width;
            Screen.height = height;
            fullScreen = fullscreen;
            fullScreenMode = fullscreen ? FullScreenMode.FullScreenWindow : FullScreenMode.Windowed;
        }

        /// <summary>As the player does, the mode and size are kept in the player prefs for the next start.</summary>
        public static void SetResolution(int width, int height, FullScreenMode mode)
        {
            SetResolution(width, height, mode != FullScreenMode.Windowed);
            fullScreenMode = mode;
            PlayerPrefs.SetInt(ModeKey, (int)mode);
            PlayerPrefs.SetInt(WidthKey, width);
            PlayerPrefs.SetInt(HeightKey, height);
        }

        private const string ModeKey = "Screenmanager Fullscreen mode";
        private const string WidthKey = "Screenmanager Resolution Width";
        private const string HeightKey = "Screenmanager Resolution Height";

        /// <summary>The host's part: the player starts in the mode and size that the last run left.</summary>
        public static void Restore()
        {
            SetResolution(PlayerPrefs.GetInt(WidthKey, width), PlayerPrefs.GetInt(HeightKey, height),
                (FullScreenMode)PlayerPrefs.GetInt(ModeKey, (int)fullScreenMode));
        }
    }

    public static class Application
    {
        public static string dataPath { get; set; } = "";
        public static string persistentDataPath { get; set; } = "";
        public static string streamingAssetsPath { get; set; } = "";
        public static int targetFrameRate { get; set; } = -1;
        /// <summary>
        /// This is always true here; in Unity it is false in the editor outside Play mode.
        /// </summary>
        public static bool isPlaying => true;
        public static bool isFocused { get; internal set; } = true;
        public static string version { get; set; } = "1.0";

        /// <summary>Set by Quit: the host stops playing frames.</summary>
        public static bool quitRequested { get; private set; }

        public static event Action quitting;
        public static event Action<string, string, LogType> logMessageReceived;

        public static void Quit()
        {
            if (quitRequested)
            {
                return;
            }
            quitRequested = true;
            Runtime.Broadcast("OnApplicationQuit");
            quitting?.Invoke();
        }

        /// <summary>
        /// The exit code is dropped here, while Unity passes it to the process as its exit status.
        /// </summary>
        public static void Quit(int exitCode) => Quit();

        /// <summary>
        /// This only logs the address, whereas Unity opens it in the system's browser.
        /// </summary>
        public static void OpenURL(string url) => Debug.Log("OpenURL " + url);

        /// <summary>The host's part: the window gains or loses focus.</summary>
        public static void SetFocus(bool focus)
        {
            isFocused = focus;
            Runtime.Broadcast("OnApplicationFocus", focus);
        }

        internal static void RaiseLog(string condition, string stackTrace, LogType type) => logMessageReceived?.Invoke(condition, stackTrace, type);
    }

    public enum LogType
    {
        Error,
        Assert,
        Warning,
        Log,
        Exception
    }

    public static class Debug
    {
        /// <summary>Where Debug's lines go; the host points it at standard output.</summary>
        public static TextWriter Output { get; set; } = TextWriter.Null;

        private static void Write(LogType type, object message)
        {
            string text = message?.ToString() ?? "Null";
            Output.WriteLine(type == LogType.Log ? text : type + ": " + text);
            Application.RaiseLog(text, Environment.StackTrace, type);
        }

        public static void Log(object message) => Write(LogType.Log, message);
        /// <summary>
        /// The context object is ignored here; Unity uses it to highlight that object in the
        /// editor.
        /// </summary>
        public static void Log(object message, Object context) => Write(LogType.Log, message);
        public static void LogWarning(object message) => Write(LogType.Warning, message);
        public static void LogWarning(object message, Object context) => Write(LogType.Warning, message);
        public static void LogError(object message) => Write(LogType.Error, message);
        public static void LogError(object message, Object context) => Write(LogType.Error, message);
        public static void LogException(Exception exception) => Write(LogType.Exception, exception);

        public static void Assert(bool condition)
        {
            if (!condition)
            {
                Write(LogType.Assert, "Assertion failed");
            }
        }

        public static void Assert(bool condition, object message)
        {
            if (!condition)
            {
                Write(LogType.Assert, message);
            }
        }

        /// <summary>
        /// The DrawRay overloads draw nothing here, whereas in Unity they draw a line in the Scene
        /// view.
        /// </summary>
        public static void DrawRay(Vector3 start, Vector3 dir)
        {
        }

        public static void DrawRay(Vector3 start, Vector3 dir, Color color)
        {
        }

        public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration)
        {
        }

    }

    public static class Random
    {
        private static System.Random random = new System.Random();

        public static void InitState(int seed)
        {
            random = new System.Random(seed);
        }

        public static float value => (float)random.NextDouble();

        /// <summary>
        /// NextDouble stays below 1, so this float Range never returns maxInclusive itself, unlike
        /// Unity's, which can.
        /// </summary>
        public static float Range(float minInclusive, float maxInclusive) => minInclusive + (float)random.NextDouble() * (maxInclusive - minInclusive);

        public static int Range(int minInclusive, int maxExclusive) => maxExclusive <= minInclusive ? minInclusive : random.Next(minInclusive, maxExclusive);

    }

    public static class LayerMask
    {
        private static readonly List<string> layers = new List<string> { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI" };

        /// <summary>Unity's built-in layers, then each new name in the order first asked for, as the project's tags list them.</summary>
        public static int NameToLayer(string layerName)
        {
            // An unknown name gets a new layer here, whereas Unity's NameToLayer gives -1 for a
            // layer that is not defined in the project.
            if (!layers.Contains(layerName))
            {
                layers.Add(layerName);
            }
            return layers.IndexOf(layerName);
        }

    }

    /// <summary>Immediate-mode GUI: nothing is drawn headless.</summary>
    public static class GUI
    {
        public static int depth { get; set; }

        public static void Label(Rect position, string text)
        {
        }
    }

    /// <summary>Loads a file: URL at once; other addresses can't be reached here and give an error.</summary>
    public class WWW : CustomYieldInstruction
    {
        private readonly byte[] data;

        public WWW(string url)
        {
            this.url = url;
            var uri = new Uri(url);
            if (uri.IsFile && File.Exists(uri.LocalPath))
            {
                data = File.ReadAllBytes(uri.LocalPath);
            }
            else
            {
                error = "Cannot reach " + url;
                data = new byte[0];
            }
        }

        public string url { get; }
        public string error { get; }
        public bool isDone => true;
        public byte[] bytes => data;
        public string text => System.Text.Encoding.UTF8.GetString(data);

        public Texture2D texture
        {
            get
            {
                var t = new Texture2D(2, 2);
                t.LoadImage(data);
                return t;
            }
        }

        public override bool keepWaiting => false;
    }

    public static class QualitySettings
    {
        public static int vSyncCount { get; set; } = 1;
    }

    public enum KeyCode
    {
        None = 0,
        Backspace = 8,
        Tab = 9,
        Return = 13,
        Escape = 27,
        Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        Delete = 127,
        UpArrow = 273, DownArrow, RightArrow, LeftArrow,
        F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12,
        RightShift = 303, LeftShift, RightControl, LeftControl, RightAlt, LeftAlt,
        Mouse0 = 323, Mouse1, Mouse2
    }

    /// <summary>
    /// Keys and the mouse as the host sets them; a press or a release is seen for one frame.
    /// </summary>
    public static class Input
    {
        private static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> down = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> up = new HashSet<KeyCode>();
        private static readonly Queue<(KeyCode key, bool pressed, Vector3? position)> queued = new Queue<(KeyCode, bool, Vector3?)>();

        public static Vector3 mousePosition { get; set; }

        /// <summary>The host's part: a key or mouse button goes down or up at the next frame.</summary>
        public static void Queue(KeyCode key, bool pressed, Vector3? position = null)
        {
            queued.Enqueue((key, pressed, position));
        }

        /// <summary>
        /// Only one queued event is applied per frame, so a press and a release queued together
        /// show on separate frames; Unity reports all the input that arrived during the frame.
        /// </summary>
        internal static void BeginFrame()
        {
            if (queued.Count == 0)
            {
                return;
            }
            var (key, pressed, position) = queued.Dequeue();
            if (position.HasValue)
            {
                mousePosition = position.Value;
            }
            if (key == KeyCode.None)
            {
                return;
            }
            if (pressed && held.Add(key))
            {
                down.Add(key);
            }
            if (!pressed && held.Remove(key))
            {
                up.Add(key);
            }
        }

        internal static void EndFrame()
        {
            down.Clear();
            up.Clear();
        }

        public static bool GetKey(KeyCode key) => held.Contains(key);
        public static bool GetKeyDown(KeyCode key) => down.Contains(key);
        public static bool GetMouseButton(int button) => held.Contains(KeyCode.Mouse0 + button);
        public static bool GetMouseButtonDown(int button) => down.Contains(KeyCode.Mouse0 + button);
        public static bool GetMouseButtonUp(int button) => up.Contains(KeyCode.Mouse0 + button);
    }
}
