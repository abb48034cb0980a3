/*
 * Asset loaded from Resources that holds the serialized scene state machine.
 */
using UnityEngine;

public class SceneStateMachineObject : ScriptableObject
{
	private static SceneStateMachineObject instance;

	[SerializeField]
	private SceneStateMachine stateMachine;

	public static SceneStateMachineObject Instance
	{
		get
		{
			// The cache is cleared on every read, so each access calls Resources.Load again.
			instance = null;
			if (instance == null)
			{
				instance = Resources.Load<SceneStateMachineObject>("SceneStateMachineObject");
			}
			return instance;
		}
	}

	public SceneStateMachine StateMachine => stateMachine;
}
