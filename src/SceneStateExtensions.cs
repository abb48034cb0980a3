/*
 * Maps Unity scenes to SceneName values and records the active scene's controller and overlay in a
 * scene state's args.
 */
using System;
using System.Linq;
using StateMachine;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class SceneStateExtensions
{
	/// <summary>
	/// Works only for a SceneState while the active scene has a root object holding a
	/// SceneStateController; otherwise it logs and returns null. The new args keep the level and
	/// background flags of the previous ones and are read back after being added.
	/// </summary>
	public static SceneStateArgs SetCurrentSceneStateArgs(this IState iState, SceneName overlaySceneName = SceneName.Undefined, Scene? overlayScene = null)
	{
		SceneState sceneState = iState as SceneState;
		SceneStateController sceneStateController = null;
		if (sceneState != null)
		{
			Scene activeScene = SceneManager.GetActiveScene();
			sceneStateController = (from obj in activeScene.GetRootGameObjects()
				where obj.GetComponentInChildren<SceneStateController>() != null
				select obj).FirstOrDefault()?.GetComponentInChildren<SceneStateController>();
			if (sceneStateController == null)
			{
				Debug.LogError("SceneController is null");
				return null;
			}
			SceneName defaultSceneName = activeScene.GetDefaultSceneName();
			SceneStateArgs previousArgs = sceneState.GetArgsOfType<SceneStateArgs>();
			SceneStateArgs args = new SceneStateArgs(defaultSceneName, sceneStateController, overlaySceneName, overlayScene, previousArgs.IsConsideringLevel, previousArgs.IsBackgroundState);
			sceneState.AddArgsOfType(args);
			return sceneState.GetArgsOfType<SceneStateArgs>();
		}
		Debug.LogError($"State {sceneState} is null");
		return null;
	}

	public static SceneName GetDefaultSceneName(this Scene activeScene)
	{
		return GetDefaultSceneName(activeScene.name);
	}

	/// <summary>
	/// Tries the full name first, then the part before the first underscore, so Forest_Night falls
	/// back to Forest; if both fail, the enum's default value is returned.
	/// </summary>
	public static SceneName GetDefaultSceneName(string activeSceneName)
	{
		if (!Enum.TryParse<SceneName>(activeSceneName, out var sceneName))
		{
			_ = GlobalPlayerDataProvider.getInstance().globalUserData;
			Enum.TryParse<SceneName>(activeSceneName.Split('_')[0], out sceneName);
		}
		return sceneName;
	}
}
