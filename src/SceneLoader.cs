/*
 * Static helpers over Unity's SceneManager that resolve scene names to build indexes, load scenes
 * additively, unload them, and find the controller stored in a scene state's args. Loads and
 * unloads are async and poll Unity's operation, yielding between checks, so they rely on Unity's
 * main-thread synchronization context. Names resolve through GetBuildIndexByName, where -1 means
 * the scene is not in the build settings. The unload helpers log instead of throwing when a scene
 * is missing or an unload fails, and they never unload the active scene.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.SceneManagement;

public class SceneLoader
{
    /// <summary>
    /// Returns null for a null state or for a state without SceneStateArgs; the state is expected
    /// to be a SceneState.
    /// </summary>
    public static SceneStateController GetSceneStateController(StateMachine.IState iState)
    {
        if (iState == null)
        {           
            return null;
        }
        return (iState as SceneState).GetArgsOfType<SceneStateArgs>()?.SceneStateController;
    }

    /// <summary>Adding a scene from the SceneManager</summary>
    /// <param name="sceneName"> The name of loading scene </param>
    /// <param name="setActiveScene">
    ///  Activate the layer immediately after creation
    ///  default behavior loaded on true
    /// </param>
    public async static Task<Scene?> AdditiveSceneLoading(string sceneName, bool setActiveScene = true, float sceneDepth = 0f)
    {
        int sceneID = GetBuildIndexByName(sceneName);
        // A result of -1 means no build scene matched, so nothing loads and null is returned.
        if (sceneID == -1)
        {
            Debug.LogError("Scene " + sceneName + " not included in build settings");
            return null;
        }
        Debug.Log("start loading " + sceneName);
        Scene? scene = await LoadingSceneAsync(sceneID, LoadSceneMode.Additive, sceneDepth);

        // Activation goes by build index, so it still runs when LoadingSceneAsync returned null
        // because the scene was already active.
        if (setActiveScene)
            SceneLoader.ActivateSceneById(sceneID);
        return scene;
    }

    /// <summary>
    /// Like the string overload, an unknown name is logged and loads nothing.
    /// </summary>
    public async static Task<Scene?> AdditiveSceneLoading(SceneName sceneName, bool setActiveScene = true, float sceneDepth = 0f)
    {
        int sceneID = SceneLoader.GetBuildIndexByName(sceneName.ToString());
        if (sceneID == -1)
        {
            Debug.LogError("Scene " + sceneName + " not included in build settings");
            return null;
        }
        Scene? scene = await LoadingSceneAsync(sceneID, LoadSceneMode.Additive, sceneDepth);

        if (setActiveScene)
            SceneLoader.ActivateSceneById(sceneID);
        return scene;
    }

    private static void ChangeSceneDepth(Scene scene, float sceneDepth)
    {
        // Sets every camera under the scene's root objects, nested ones included, to the same
        // depth.
        var cameras = scene.GetRootGameObjects()
            .Where(x => x.GetComponentInChildren<Camera>()).
            SelectMany(x => x.GetComponentsInChildren<Camera>());
        if (cameras?.Count() != 0)
        {
            foreach (var cam in cameras)
            {
                cam.depth = sceneDepth;
            }
        }
    }

    public async static Task SceneUnloading(string sceneName, SceneName overlaySceneName)
    {
        // The main scene unloads first, and the overlay is unloaded by name only when one is
        // named.
        await SceneUnloading(sceneName);

        if (overlaySceneName != SceneName.Undefined)
            await SceneUnloading(overlaySceneName);
    }

    public async static Task SceneUnloading(string sceneName, Scene? overlayScene, SceneName overlaySceneName)
    {
        await SceneUnloading(sceneName);

        // A stored overlay handle is used while that scene is still loaded. A stale handle falls
        // back to the overlay's name, and with no handle at all the overlay stays loaded.
        if (overlayScene.HasValue)
        {
            if (overlayScene.Value.isLoaded)
                await UnloadingSceneAsync(overlayScene.Value);
            else if (overlaySceneName != SceneName.Undefined)
                await SceneUnloading(overlaySceneName);
        }
    }

    public async static Task SceneUnloading(string sceneName)
    {
        int sceneIndex = GetBuildIndexByName(sceneName == null ? "" : sceneName);
        var scene = SceneManager.GetSceneByBuildIndex(sceneIndex);
        // A scene that isn't loaded only logs a warning here; the SceneName overload logs an error
        // instead.
        if (scene.isLoaded == false)
        {
            Debug.LogWarning(sceneName + " is not loaded");
            return;
        }

        // Unload exceptions are caught and logged, so callers awaiting this resume without one.
        try { await UnloadingSceneAsync(sceneIndex); }
        catch (Exception e) { Debug.LogError($"Unknown error with unloading scene: {e}"); }
    }

    /// <summary>Uloading scene in SceneManager</summary>
    /// <param name="sceneName"> The name of loaded scene </param>

    public async static Task SceneUnloading(SceneName sceneName)
    {
        int sceneIndex = SceneLoader.GetBuildIndexByName($"{sceneName}");
        var scene = SceneManager.GetSceneByBuildIndex(sceneIndex);
        if (scene.isLoaded == false)
        {
            Debug.LogError($"{sceneName} is not loaded");
            return;
        }

        try { await UnloadingSceneAsync(sceneIndex); }
        catch (Exception e) { Debug.LogError($"Unknown error with unloading scene: {e}"); }
    }

    private async static Task<Scene?> LoadingSceneAsync(int id, LoadSceneMode loadSceneMode, float sceneDepth = 0f)
    {
        Scene activeScene = SceneManager.GetActiveScene();
        // Asking to load the scene that is already active returns null and starts no load.
        if (activeScene.buildIndex == id)
        {
            Debug.LogWarning("Active scene already loaded!");
            return null;
        }

        Scene sceneOfLoading = SceneManager.GetSceneByBuildIndex(id);
        var nextSceneLoading = SceneManager.LoadSceneAsync(id, loadSceneMode);

        while (nextSceneLoading.progress < 1)
        {
            await Task.Yield();
            await FakeAwait(1000);
        }

        // The result is taken to be the last scene in SceneManager's list, where the scene just
        // loaded is expected to sit.
        var scene = SceneManager.GetSceneAt(SceneManager.sceneCount - 1);

        // A depth of 0 leaves the cameras unchanged.
        if (sceneDepth != 0)
        {
            SceneLoader.ChangeSceneDepth(scene, sceneDepth);
        }

        return scene;
    }
    public static void ActivateScene(Scene scene)
    {
        if (SceneManager.GetActiveScene() != scene)
        {
            SceneManager.SetActiveScene(scene);
        }
    }
    private static void ActivateSceneById(int id)
    {
        SceneManager.SetActiveScene(SceneManager.GetSceneByBuildIndex(id));
    }

    private async static Task UnloadingSceneAsync(Scene scene)
    {
        // The active scene is never unloaded here; the call yields once and returns as if it were
        // done.
        if (scene.buildIndex == SceneManager.GetActiveScene().buildIndex)
        {
            await Task.Yield();
            return;
        }

        var screenSceneUnloading = SceneManager.UnloadSceneAsync(scene, UnloadSceneOptions.UnloadAllEmbeddedSceneObjects);
        while (!screenSceneUnloading.isDone)
        {
            await Task.Yield();
            await FakeAwait(1000);
        }
    }
    private async static Task UnloadingSceneAsync(int id)
    {
        if (id == SceneManager.GetActiveScene().buildIndex)
        {
            await Task.Yield();
            return;
        }

        var screenSceneUnloading = SceneManager.UnloadSceneAsync(id, UnloadSceneOptions.UnloadAllEmbeddedSceneObjects);
        while (!screenSceneUnloading.isDone)
        {
            await Task.Yield();
            await FakeAwait(1000);
        }
    }

    private async static Task FakeAwait(int ms) { }

    private static string GetSceneNameByIndex(int buildIndex)
    {
        // Example: the path Assets/Scenes/Menu.unity gives Menu.unity after the last '/', then
        // Menu before the last dot.
        var path = SceneUtility.GetScenePathByBuildIndex(buildIndex);
        var slash = path.LastIndexOf('/');
        var name = path.Substring(slash + 1);
        var dot = name.LastIndexOf('.');
        return name.Substring(0, dot);
    }

    public static int GetBuildIndexByName(string name)
    {
        int length = SceneManager.sceneCountInBuildSettings;
        for (int i = 0; i < length; i++)
        {
            string sceneName = GetSceneNameByIndex(i);
            // A build scene matches on its file name or on its default name from
            // SceneStateExtensions. The first matching index wins, and -1 means nothing matched.
            if (sceneName == name || SceneStateExtensions.GetDefaultSceneName(sceneName).ToString() == name)
                return i;
        }

        return -1;
    }

    public static bool isLoadedScene(string name)
    {
        // Checks only the scenes loaded right now, by exact name.
        int length = SceneManager.sceneCount;
        for(int i=0; i< length; i++)
        {
            if(SceneManager.GetSceneAt(i).name == name) return true;
        }

        return false;
    }
}
