/*
 * Pauses the grid by disabling the CellsGrid and SwipeDetector on the same object and resumes it
 * by enabling them. The hide and pop-up variants behave exactly the same.
 */
using UnityEngine;

public class GridISuspendableObject : Suspendable
{
	private CellsGrid cellsGrid;

	private SwipeDetector swipeDetector;

	private void Start()
	{
		// The references are only set here, so a suspend call needs Start to have run first.
		cellsGrid = GetComponent<CellsGrid>();
		swipeDetector = GetComponent<SwipeDetector>();
	}

	public override void Suspend()
	{
		Debug.LogWarning("SUSPEND " + name);
		cellsGrid.enabled = false;
		swipeDetector.enabled = false;
	}

	public override void Unsuspend()
	{
		Debug.LogWarning("UNSUSPEND " + name);
		cellsGrid.enabled = true;
		swipeDetector.enabled = true;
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
