/*
 * Hides its game object on every kind of suspend and shows it again on every kind of resume.
 */
using UnityEngine;

public class TestISuspendableObject : Suspendable
{
	public override void Suspend()
	{
		gameObject.SetActive(false);
	}

	public override void Unsuspend()
	{
		gameObject.SetActive(true);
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
