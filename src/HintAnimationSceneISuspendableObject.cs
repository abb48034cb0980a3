/*
 * Pauses the hint animation scene by disabling its HintAnimationSceneController, which
 * RequireComponent keeps on the same object, and resumes it by enabling the controller again. All
 * three suspend kinds behave alike.
 */
using UnityEngine;

[RequireComponent(typeof(HintAnimationSceneController))]
public class HintAnimationSceneISuspendableObject : Suspendable
{
	private HintAnimationSceneController hintAnimationSceneController;

	private void Awake()
	{
		// Fetched in Awake so it is ready even for suspend calls made before Start.
		hintAnimationSceneController = GetComponent<HintAnimationSceneController>();
	}

	public override void Suspend()
	{
		Debug.LogWarning("SUSPEND " + name);
		hintAnimationSceneController.enabled = false;
	}

	public override void Unsuspend()
	{
		Debug.LogWarning("UNSUSPEND " + name);
		hintAnimationSceneController.enabled = true;
	}

	public override void HideSuspend()
	{
		Suspend();
	}

	public override void HideUnsuspend()
	{
		Unsuspend();
	}

	public override void PopUpSuspend()
	{
		Suspend();
	}

	public override void PopUpUnsuspend()
	{
		Unsuspend();
	}
}
