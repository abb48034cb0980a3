/*
 * Takes this camera out of Camera.main lookups while suspended by clearing its MainCamera tag, and
 * restores the tag on resume; every suspend kind behaves the same.
 */
using UnityEngine;

[RequireComponent(typeof(Camera))]
public class MainCamISuspendableObject : Suspendable
{
	private Camera camera;

	private void Awake()
	{
		camera = GetComponent<Camera>();
	}

	public override void Suspend()
	{
		Debug.LogWarning("SUSPEND " + name);
		camera.tag = "Untagged";
	}

	public override void Unsuspend()
	{
		Debug.LogWarning("UNSUSPEND " + name);
		camera.tag = "MainCamera";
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
