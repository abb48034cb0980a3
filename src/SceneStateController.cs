/*
 * Ties one loaded scene to the scene state machine held by the shared asset. Any event it receives
 * is first handled by the base Suspendable and then passed to its subscribers; Start subscribes
 * the state machine for state machine events. Suspend and resume calls are relayed to every
 * ISuspendable beneath it. Awake removes extra audio listeners and event systems and hides the
 * scene, and OnLoadedScene later shows it, hooks Unity's scene callbacks and sends
 * SceneLoadedEvent. The scene is suspended when it stops being the active scene, and its own
 * unload sends SceneUnloadedEvent.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using AnimationBetweenLevels;
using AnimationBetweenLevels.Helper;
using EventSystem;
using StateMachine;
using UnityEngine;
using UnityEngine.SceneManagement;

public class SceneStateController : Suspendable, ITransitionEnabledScene, IStateMachineOwner, IEventSender, IEventListener
{
	/// <summary>
	/// Awake sets this to false right before reading it, so the hide step there always runs.
	/// </summary>
	[HideInInspector]
	public bool IsEditorMode;

	/// <summary>
	/// Filled in Start with every TriggerSystem beneath this object, inactive ones included;
	/// BeforeLoading sets triggers on them.
	/// </summary>
	[HideInInspector]
	public List<TriggerSystem> TriggerSystemsInScene = new List<TriggerSystem>();

	/// <summary>
	/// Holds this controller's subscribers; Start adds the state machine here.
	/// </summary>
	private EventSender eventSender = new EventSender();

	[HideInInspector]
	[SerializeField]
	private SceneStateMachine stateMachine;

	/// <summary>
	/// Music for this scene; an empty list leaves the current music untouched.
	/// </summary>
	[SerializeField]
	private List<AudioClip> audioClips;

	/// <summary>
	/// The name of this controller's scene, kept at load so that its unload is known after its
	/// objects are gone.
	/// </summary>
	private string loadedSceneName;

	private MusicPlayerController MusicPlayerController => MusicPlayerController.Instance;

	private SoundsPlayerController SoundsPlayerController => SoundsPlayerController.Instance;

	private EventSystemController EventSystemController => EventSystemController.Instance;

	/// <summary>
	/// Collects every ISuspendable beneath this object, inactive ones included, minus this
	/// controller, so that a relayed request does not come back to it. Any exception yields an
	/// empty list instead.
	/// </summary>
	public List<ISuspendable> GetISuspendableObjects()
	{
		try
		{
			List<ISuspendable> list = GetComponentsInChildren<ISuspendable>(includeInactive: true).ToList();
			list.Remove(this);
			return list;
		}
		catch
		{
			return new List<ISuspendable>();
		}
	}

	private void Awake()
	{
		// Only the listener and event system held by MusicPlayerController and
		// EventSystemController are kept.
		DestroyUnusedAudioListeners();
		DestroyUnusedEventSystems();
		IsEditorMode = false;
		stateMachine = SceneStateMachineObject.Instance.StateMachine;
		if (!IsEditorMode)
		{
			ChangeVisibilitySceneState(value: false);
		}
	}

	private void DestroyUnusedAudioListeners()
	{
		AudioListener audioListenerInstance = MusicPlayerController.AudioListener;
		// Only the AudioListener component is destroyed and its object stays, whereas the event
		// systems below are removed together with their whole game object.
		Object.FindObjectsOfType<AudioListener>().Where((AudioListener x) => x != audioListenerInstance).ToList().ForEach(delegate(AudioListener x)
		{
			Object.DestroyImmediate(x);
		});
	}

	private void DestroyUnusedEventSystems()
	{
		UnityEngine.EventSystems.EventSystem eventSystemInstance = EventSystemController.EventSystem;
		Object.FindObjectsOfType<UnityEngine.EventSystems.EventSystem>().Where((UnityEngine.EventSystems.EventSystem x) => x != eventSystemInstance).ToList().ForEach(delegate(UnityEngine.EventSystems.EventSystem x)
		{
			Object.DestroyImmediate(x.gameObject);
		});
	}

	private void OnApplicationQuit()
	{
		// Replaces the machine's switcher with a fresh one that has no owner.
		stateMachine.Init(null);
	}

	public void Start()
	{
		TriggerSystemsInScene.AddRange(gameObject.GetComponentsInChildren<TriggerSystem>(includeInactive: true));
		// From here on, every IStateMachineEvent this controller receives also reaches the state
		// machine.
		SubscribeForEvents(stateMachine, new System.Type[1] { typeof(IStateMachineEvent) });
	}

	public override void Suspend()
	{
		// Children get a suspend request of the Show kind.
		GetISuspendableObjects().ForEach(delegate(ISuspendable obj)
		{
			obj.ReceiveEvent(new RequestChangeSuspendStateEvent(suspend: true, ISuspendable.SuspendType.Show));
		});
	}

	public override void Unsuspend()
	{
		// Music is refreshed before the children resume.
		UpdateGameplayMusic();
		GetISuspendableObjects().ForEach(delegate(ISuspendable obj)
		{
			obj.ReceiveEvent(new RequestChangeSuspendStateEvent(suspend: false, ISuspendable.SuspendType.Show));
		});
	}

	public override void HideSuspend()
	{
		GetISuspendableObjects().ForEach(delegate(ISuspendable obj)
		{
			obj.ReceiveEvent(new RequestChangeSuspendStateEvent(suspend: true, ISuspendable.SuspendType.Hide));
		});
	}

	public override void HideUnsuspend()
	{
		UpdateGameplayMusic();
		// Children are resumed with a Show-kind request, not a Hide-kind one.
		GetISuspendableObjects().ForEach(delegate(ISuspendable obj)
		{
			obj.ReceiveEvent(new RequestChangeSuspendStateEvent(suspend: false, ISuspendable.SuspendType.Show));
		});
	}

	public override void PopUpSuspend()
	{
		GetISuspendableObjects().ForEach(delegate(ISuspendable obj)
		{
			obj.ReceiveEvent(new RequestChangeSuspendStateEvent(suspend: true, ISuspendable.SuspendType.PopUp));
		});
	}

	public override void PopUpUnsuspend()
	{
		UpdateGameplayMusic();
		// As in HideUnsuspend, the resume request sent to children is of the Show kind.
		GetISuspendableObjects().ForEach(delegate(ISuspendable obj)
		{
			obj.ReceiveEvent(new RequestChangeSuspendStateEvent(suspend: false, ISuspendable.SuspendType.Show));
		});
	}

	public void ClearAllListeners()
	{
		// Drops every subscriber, including the state machine added in Start.
		eventSender.ClearAllListeners();
	}

	public void ReceiveEvent(IMultipurposeEvent multipurposeEvent)
	{
		// The base Suspendable handles the event before subscribers see it.
		base.ReceiveEvent(multipurposeEvent);
		eventSender.SendEventToListeners(multipurposeEvent);
	}

	public void SubscribeForEvents(IEventListener listener, System.Type[] eventTypes)
	{
		eventSender.SubscribeForEvents(listener, eventTypes);
	}

	public void UnsubscribeFromEvents(IEventListener listener)
	{
		eventSender.UnsubscribeFromEvents(listener);
	}

	/// <summary>
	/// The controller serves as its own listener and sender for the state machine owner interface.
	/// </summary>
	public IEventListener GetEventListener()
	{
		return this;
	}

	public IEventSender GetEventSender()
	{
		return this;
	}

	public GameObject GetGameObject()
	{
		return gameObject;
	}

	public SceneStateController GetSceneStateController()
	{
		return this;
	}

	public void DebugLog(string msg)
	{
		Debug.LogWarning(msg);
	}

	/// <summary>
	/// Shows or hides the scene's root object, and when withChangeSuspendState is true also sends a
	/// resume or suspend request through ReceiveEvent. When hiding, the suspend request goes out
	/// while the object is still active, and only afterwards is it disabled.
	/// </summary>
	public void ChangeVisibilitySceneState(bool value, bool withChangeSuspendState = true)
	{
		if (withChangeSuspendState)
		{
			if (value)
			{
				// The scene is made active before the resume event goes out, because Unity places
				// newly created objects in the active scene; its objects are shown first too, so
				// that a coroutine they start on resuming can run.
				SceneManager.SetActiveScene(gameObject.scene);
				gameObject.SetActive(true);
				ReceiveEvent(new RequestChangeSuspendStateEvent(suspend: false, ISuspendable.SuspendType.Show));
			}
			else
			{
				ReceiveEvent(new RequestChangeSuspendStateEvent(suspend: true, ISuspendable.SuspendType.Show));
			}
		}
		// A destroyed object compares equal to null in Unity; in that case this is only logged.
		if (gameObject != null)
		{
			gameObject.SetActive(value);
		}
		else
		{
			Debug.LogError("Scene controller has nothing " + this);
		}
	}

	/// <summary>
	/// Trigger systems are set first, then the scene is shown and resumed. The scene name is stored
	/// before the unload handler is hooked, so the handler can match it. Only after that does an
	/// optional dialogue start and SceneLoadedEvent go out. As async void, it cannot be awaited.
	/// </summary>
	public async void OnLoadedScene(bool withChangeSuspendState = true)
	{
		await BeforeLoading();
		ChangeVisibilitySceneState(value: true, withChangeSuspendState);
		loadedSceneName = gameObject.scene.name;
		SceneManager.activeSceneChanged += SceneManager_activeSceneChanged;
		SceneManager.sceneUnloaded += SceneManager_sceneUnloaded;
		DialogueSceneController dialogueSceneController = GetComponent<DialogueSceneController>();
		if (dialogueSceneController)
		{
			dialogueSceneController.StartDialogueScene();
		}
		stateMachine.ReceiveEvent(new SceneLoadedEvent(gameObject.scene.GetDefaultSceneName()));
	}

	private async Task BeforeLoading()
	{
		// There is no await inside, so this runs to completion synchronously before OnLoadedScene
		// continues.
		TriggerSystemsInScene.SetTriggers($"-{FixedTriggerNames.Start}");
	}

	private async Task BeforeUnloading()
	{
	}

	/// <summary>
	/// Removes the given state from the switcher's suspended states, then starts the unload and
	/// returns SceneLoader's task without awaiting it; callers await the result twice to wait on
	/// the unload itself.
	/// </summary>
	public async Task<Task> OnUnloadingScene(IState unloadState, Scene? overlayScene = null, SceneName overlaySceneName = SceneName.Undefined)
	{
		await BeforeUnloading();
		stateMachine.Implementation.SuspendedStates.Remove(unloadState);
		return SceneLoader.SceneUnloading(gameObject.scene.name, overlayScene, overlaySceneName);
	}

	public void UpdateGameplayMusic()
	{
		// Reinitialises music only when this scene has clips and the player's set differs in count
		// or content: with scene clips A,B and player clips B,A nothing happens, while player
		// clips A alone cause Init(A,B).
		if (audioClips.Count != 0 && (MusicPlayerController.AudioClips == null || MusicPlayerController.AudioClips.Count != audioClips.Count || !MusicPlayerController.AudioClips.All((AudioClip clip) => audioClips.Contains(clip))))
		{
			MusicPlayerController.Init(audioClips);
		}
	}

	private void SceneManager_sceneUnloaded(Scene unloadedScene)
	{
		// Only this controller's own scene is reported; another scene's unload is left to its own
		// controller.
		if (unloadedScene.name != loadedSceneName)
			return;
		// Unhooked after its own unload, so the event is sent once per load.
		SceneManager.sceneUnloaded -= SceneManager_sceneUnloaded;
		stateMachine.ReceiveEvent(new SceneUnloadedEvent(unloadedScene.GetDefaultSceneName()));
	}

	/// <summary>
	/// When this scene stops being the active one, the handler unhooks itself and suspends the
	/// scene; OnLoadedScene hooks it again on the next load.
	/// </summary>
	private void SceneManager_activeSceneChanged(Scene previousScene, Scene newScene)
	{
		if (previousScene == gameObject.scene)
		{
			SceneManager.activeSceneChanged -= SceneManager_activeSceneChanged;
			ReceiveEvent(new RequestChangeSuspendStateEvent(suspend: true, ISuspendable.SuspendType.Show));
		}
	}
}
