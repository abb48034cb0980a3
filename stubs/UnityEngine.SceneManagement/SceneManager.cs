// Stand-in for Unity's engine (UnityEngine.SceneManagement): scenes over the build list that the
// host registers, with single and additive loads, unloads, the active scene and their events.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single,
        Additive
    }

    public enum UnloadSceneOptions
    {
        None,
        UnloadAllEmbeddedSceneObjects
    }

    internal sealed class SceneData
    {
        private static int nextHandle = 1;

        public readonly int handle = nextHandle++;
        public string name;
        public int buildIndex = -1;
        public bool isLoaded;
        public readonly List<GameObject> roots = new List<GameObject>();
    }

    public struct Scene : IEquatable<Scene>
    {
        internal readonly SceneData data;

        internal Scene(SceneData data)
        {
            this.data = data;
        }

        public string name => data?.name;
        public string path => data == null ? null : SceneUtility.PathOf(data.name);
        public int buildIndex => data?.buildIndex ?? -1;
        public bool isLoaded => data != null && data.isLoaded;
        public int handle => data?.handle ?? 0;

        public GameObject[] GetRootGameObjects() => data == null ? new GameObject[0] : data.roots.Where(r => r != null).ToArray();

        public static bool operator ==(Scene a, Scene b) => a.data == b.data;
        public static bool operator !=(Scene a, Scene b) => a.data != b.data;
        public bool Equals(Scene other) => data == other.data;
        public override bool Equals(object other) => other is Scene s && Equals(s);
        public override int GetHashCode() => handle;
    }

    public static class SceneUtility
    {
        /// <summary>
        /// Every path is placed under one fixed folder, whereas Unity reports wherever the scene
        /// asset actually lives.
        /// </summary>
        internal static string PathOf(string sceneName) => "Assets/Scenes/" + sceneName + ".unity";

        public static string GetScenePathByBuildIndex(int buildIndex)
        {
            return buildIndex >= 0 && buildIndex < SceneManager.buildList.Count ? PathOf(SceneManager.buildList[buildIndex].name) : "";
        }

    }

    public static class SceneManager
    {
        internal static readonly List<(string name, Action<Scene> build)> buildList = new List<(string, Action<Scene>)>();
        private static readonly List<SceneData> loaded = new List<SceneData>();
        private static readonly List<(AsyncOperation op, Action run)> pending = new List<(AsyncOperation, Action)>();
        private static SceneData active;
        private static SceneData building;
        private static SceneData dontDestroy;

        public static event Action<Scene, LoadSceneMode> sceneLoaded;
        public static event Action<Scene> sceneUnloaded;
        public static event Action<Scene, Scene> activeSceneChanged;

        public static int sceneCount => loaded.Count;
        public static int sceneCountInBuildSettings => buildList.Count;

        /// <summary>The host's part: adds a scene to the build list, with the code that builds it.</summary>
        public static void AddToBuildList(string name, Action<Scene> build)
        {
            buildList.Add((name, build));
        }

        internal static SceneData DontDestroyOnLoadScene
        {
            get
            {
                if (dontDestroy == null)
                {
                    dontDestroy = new SceneData { name = "DontDestroyOnLoad", isLoaded = true };
                }
                return dontDestroy;
            }
        }

        internal static IEnumerable<GameObject> AllRootObjects()
        {
            var scenes = loaded.ToList();
            if (dontDestroy != null)
            {
                scenes.Add(dontDestroy);
            }
            if (building != null && !scenes.Contains(building))
            {
                scenes.Add(building);
            }
            return scenes.SelectMany(s => s.roots.ToList()).Where(r => r != null);
        }

        public static Scene GetActiveScene()
        {
            if (building != null)
            {
                return new Scene(building);
            }
            if (active == null)
            {
                active = new SceneData { name = "Untitled", isLoaded = true };
                loaded.Add(active);
            }
            return new Scene(active);
        }

        public static bool SetActiveScene(Scene scene)
        {
            if (scene.data == null || !scene.data.isLoaded)
            {
                return false;
            }
            Scene previous = new Scene(active);
            active = scene.data;
            if (previous.data != active)
            {
                activeSceneChanged?.Invoke(previous, scene);
            }
            return true;
        }

        public static Scene GetSceneAt(int index) => new Scene(loaded[index]);

        public static Scene GetSceneByName(string name) => new Scene(loaded.FirstOrDefault(s => s.name == name || SceneUtility.PathOf(s.name) == name));

        public static Scene GetSceneByBuildIndex(int buildIndex) => new Scene(loaded.FirstOrDefault(s => s.buildIndex == buildIndex));

        private static int IndexOf(string sceneName) => buildList.FindIndex(s => s.name == sceneName || SceneUtility.PathOf(s.name) == sceneName);

        /// <summary>As Unity does, a scene outside the build list is an error and no load starts.</summary>
        private static bool InBuildList(int index)
        {
            if (index >= 0 && index < buildList.Count)
            {
                return true;
            }
            Debug.LogError("Scene with build index " + index + " couldn't be loaded because it has not been added to the build settings.");
            return false;
        }

        /// <summary>
        /// A name that is not in the build list gives index -1 from IndexOf, so the logged error
        /// reports build index -1, whereas Unity's message names the scene.
        /// </summary>
        public static void LoadScene(string sceneName) => LoadScene(IndexOf(sceneName), LoadSceneMode.Single);

        public static void LoadScene(string sceneName, LoadSceneMode mode) => LoadScene(IndexOf(sceneName), mode);

        public static void LoadScene(int sceneBuildIndex) => LoadScene(sceneBuildIndex, LoadSceneMode.Single);

        public static void LoadScene(int sceneBuildIndex, LoadSceneMode mode)
        {
            if (!InBuildList(sceneBuildIndex))
            {
                return;
            }
            var op = new AsyncOperation();
            pending.Add((op, () => Load(sceneBuildIndex, mode, op)));
        }

        public static AsyncOperation LoadSceneAsync(string sceneName) => LoadSceneAsync(IndexOf(sceneName), LoadSceneMode.Single);

        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode) => LoadSceneAsync(IndexOf(sceneName), mode);

        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex) => LoadSceneAsync(sceneBuildIndex, LoadSceneMode.Single);

        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex, LoadSceneMode mode)
        {
            if (!InBuildList(sceneBuildIndex))
            {
                return null;
            }
            var op = new AsyncOperation();
            pending.Add((op, () => Load(sceneBuildIndex, mode, op)));
            return op;
        }

        public static AsyncOperation UnloadSceneAsync(string sceneName) => UnloadSceneAsync(GetSceneByName(sceneName));

        public static AsyncOperation UnloadSceneAsync(int sceneBuildIndex) => UnloadSceneAsync(GetSceneByBuildIndex(sceneBuildIndex));

        public static AsyncOperation UnloadSceneAsync(int sceneBuildIndex, UnloadSceneOptions options) => UnloadSceneAsync(sceneBuildIndex);

        /// <summary>
        /// The options are dropped here; in Unity, UnloadAllEmbeddedSceneObjects also unloads
        /// assets embedded in the scene.
        /// </summary>
        public static AsyncOperation UnloadSceneAsync(Scene scene, UnloadSceneOptions options) => UnloadSceneAsync(scene);

        public static AsyncOperation UnloadSceneAsync(Scene scene)
        {
            if (scene.data == null || !loaded.Contains(scene.data))
            {
                throw new ArgumentException("Scene to unload is invalid");
            }
            var op = new AsyncOperation();
            pending.Add((op, () =>
            {
                Unload(scene.data);
                op.Complete();
            }));
            return op;
        }

        /// <summary>Finishes the loads and unloads that were asked for; the player loop calls it each frame.</summary>
        internal static void Update()
        {
            foreach (var entry in pending.ToList())
            {
                // An operation held at 0.9 does not block the ones queued after it here; they
                // still run on this pass, whereas in Unity a held load keeps later operations
                // waiting behind it.
                if (!entry.op.allowSceneActivation)
                {
                    entry.op.progress = 0.9f;
                    continue;
                }
                pending.Remove(entry);
                entry.run();
            }
        }

        private static void Load(int index, LoadSceneMode mode, AsyncOperation op)
        {
            if (mode == LoadSceneMode.Single)
            {
                foreach (SceneData s in loaded.ToList())
                {
                    Unload(s);
                }
            }
            var data = new SceneData { name = buildList[index].name, buildIndex = index };
            loaded.Add(data);
            SceneData outer = building;
            building = data;
            Runtime.buildingScene++;
            try
            {
                buildList[index].build(new Scene(data));
            }
            finally
            {
                Runtime.buildingScene--;
                building = outer;
            }
            data.isLoaded = true;
            if (mode == LoadSceneMode.Single || active == null || !active.isLoaded)
            {
                SetActiveScene(new Scene(data));
            }
            foreach (GameObject root in data.roots.ToList())
            {
                if (root != null && root.activeInHierarchy)
                {
                    Runtime.Activate(root);
                }
            }
            sceneLoaded?.Invoke(new Scene(data), mode);
            op.Complete();
        }

        private static void Unload(SceneData data)
        {
            foreach (GameObject root in data.roots.ToList())
            {
                Object.DestroyImmediate(root);
            }
            data.isLoaded = false;
            loaded.Remove(data);
            if (active == data)
            {
                active = loaded.FirstOrDefault();
                activeSceneChanged?.Invoke(new Scene(data), new Scene(active));
            }
            sceneUnloaded?.Invoke(new Scene(data));
        }
    }
}

namespace UnityEngine
{
    public class AsyncOperation : YieldInstruction
    {
        private Action<AsyncOperation> completedHandlers;

        public bool isDone { get; private set; }
        public float progress { get; internal set; }
        public bool allowSceneActivation { get; set; } = true;
        /// <summary>
        /// The priority is stored but never orders the pending list that SceneManager.Update walks.
        /// </summary>
        public int priority { get; set; }

        public event Action<AsyncOperation> completed
        {
            add
            {
                if (isDone)
                {
                    value(this);
                }
                else
                {
                    completedHandlers += value;
                }
            }
            remove
            {
                completedHandlers -= value;
            }
        }

        internal void Complete()
        {
            progress = 1f;
            isDone = true;
            completedHandlers?.Invoke(this);
        }
    }
}
