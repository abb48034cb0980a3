/*
 * After an unsuspend, waits spawnDelaySec seconds, then places a hint frame next to the drag area
 * and asks the hints spawner to show it with one arrow. The frame position is worked out in world
 * space from the drag area's collider, the draggable field and the screen edges. When the frame
 * would leave the screen, the gap to the drag area shrinks and the position is worked out again. A
 * successful drag stops any pending spawn and destroys the shown hint, while Suspend only cancels
 * the pending spawn.
 */
using AnimationBetweenLevels;
using System.Collections;
using UnityEngine;

[RequireComponent(typeof(AnimationSceneManager))]
public class HintAnimationSceneController : HintSceneController
{
	public float spawnDelaySec = 15;

	private AnimationSceneManager animationSceneManager;

	private HintController spawnedHint;

	/// <summary>
	/// World-space width and height of the hint frame; its half size gives the extents from the
	/// frame's centre.
	/// </summary>
	private Vector2 hintFrameSize = new Vector2(5.1f, 2.6f);
	private Vector3 extentsHintFrame => hintFrameSize / 2;
	/// <summary>
	/// Extra gap beyond the drag area's half size, so the frame does not sit on the area's edge.
	/// </summary>
	private Vector3 dragAreaAdditionalHintOffset = new Vector3(0.7f, 0.7f);

	private Vector2 draggableFieldOffset;
	private Vector2 dragAreaOffset;
	private Vector2 DragAreaHintOffset
	{
		get => dragAreaOffset + (Vector2)dragAreaAdditionalHintOffset;
	}

	/// <summary>
	/// Amount taken off the area offset on each retry when the frame would leave the screen.
	/// </summary>
	private Vector2 difFramePosOffset = new Vector2(0.1f, 0.1f);


	/// <summary>
	/// Base set-up runs first; the listener is registered once here, so a successful drag clears
	/// the hint at any stage of the spawn.
	/// </summary>
	private new void Awake()
	{
		base.Awake();

		animationSceneManager = GetComponent<AnimationSceneManager>();
		animationSceneManager.DraggableObject.GetComponent<DraggableObjectController>().SuccessfulDragEvent.AddListener(() => DestroySpawnedHint());
	}

	private IEnumerator SpawnHintWithDelay(float delaySec)
	{
		// Offsets are read from the current sizes once per spawn, before the wait, and the
		// position calculation reuses them.
		UpdateHintOffsets();

		// Adds Time.deltaTime each frame, so the wait follows scaled game time.
		for (var time = 0f; time < delaySec; time += Time.deltaTime)
		{
			yield return new WaitForEndOfFrame();
		}

		var screenPos = CalculateHintFramePos();
		var arrowPos = CalculateDragAreaArrowPos(screenPos);
		var arrowPositions = new Vector3[] { arrowPos };

		// The callback keeps the created hint and parents it under this object so
		// DestroySpawnedHint can remove it; the frame position passed is the world position
		// computed above.
		var hintEvent = new RequestShowHintEvent(0, 0, Vector3.zero, false, 0, (hint) => { spawnedHint = hint; spawnedHint.transform.SetParent(transform); }, Camera.main, screenPos, targetArrowPositions: arrowPositions);
		hintsSpawner.ReceiveEvent(hintEvent);
	}

	private Vector3 CalculateDragAreaArrowPos(Vector3 hintFramePos)
	{
		var dragAreaPos = animationSceneManager.DragArea.transform.position;
		// The direction runs from the drag area toward the frame centre. The arrow point is where
		// the frame's bounds report that this ray meets them, and the drag area position is used
		// when they report no hit.
		var dir = -(dragAreaPos - hintFramePos).normalized;
		var ray = new Ray(hintFramePos, dir);

		Debug.DrawRay(hintFramePos, dir, Color.red, 10.5f);

		var bounds = new Bounds(hintFramePos, hintFrameSize);

		if (bounds.IntersectRay(ray, out var distance))
		{
			return ray.GetPoint(distance);
		}

		return dragAreaPos;
	}

	private void UpdateHintOffsets()
	{
		// Half sizes of the field and of the drag area's BoxCollider2D, so adding or subtracting
		// them from a centre gives corner positions.
		draggableFieldOffset = animationSceneManager.DraggableField.size / 2;
		dragAreaOffset = animationSceneManager.DragArea.GetComponent<BoxCollider2D>().size / 2;
	}

	/// <summary>
	/// Returns the frame centre. A non-zero overrideAreaOffset replaces the default gap, and each
	/// retry passes the current offset less 0.1 on both axes. Example: a 2 by 2 collider gives an
	/// offset of (1.7, 1.7); with the drag area at (0, 0) the upper corner is at y 1.7, and if the
	/// frame fits above, its centre y is 1.7 + 1.3 = 3.0.
	/// </summary>
	private Vector3 CalculateHintFramePos(Vector2 overrideAreaOffset = default(Vector2))
	{
		var areaOffset = DragAreaHintOffset;
		if(overrideAreaOffset != Vector2.zero)
		{
			areaOffset = overrideAreaOffset;
		}

		var dragPos = animationSceneManager.DragArea.transform.position;
		var fieldPos = animationSceneManager.DraggableField.transform.position;

		var dragUpPos = dragPos - new Vector3(areaOffset.x, areaOffset.y);  
		var fieldRightPos = fieldPos + new Vector3(draggableFieldOffset.x, draggableFieldOffset.y); 

		var dragUpRightPos = dragPos + new Vector3(areaOffset.x, areaOffset.y);
		var dragBottomPos = dragPos - new Vector3(areaOffset.x, areaOffset.y);

		float hintY = dragUpRightPos.y;
		// If a frame above the area's upper corner would pass the top of the screen, it goes half
		// a frame height under the lower corner instead. If that would also leave the bottom of
		// the screen, the calculation restarts with a smaller offset.
		if (Camera.main.WorldToScreenPoint(dragUpRightPos + (Vector3)hintFrameSize).y > Screen.height)
		{
			var distFromBottom = Camera.main.WorldToScreenPoint(dragBottomPos - (Vector3)hintFrameSize).y;
			if(distFromBottom < 0)
			{
				Debug.LogWarning("Fail with hint Screen Pos: Y ");
				return CalculateHintFramePos(areaOffset - difFramePosOffset);
			}

			hintY = dragBottomPos.y - extentsHintFrame.y;
		}
		else
		{
			hintY += extentsHintFrame.y;
		}

		float hintX = dragUpPos.x;

		var calcFieldRightPos = fieldRightPos; 
		calcFieldRightPos.y = dragUpPos.y;
		calcFieldRightPos.z = dragUpPos.z;

		var calcFieldBottomPos = (fieldPos - (Vector3)draggableFieldOffset);
		// The horizontal shift applies only when the frame's top is not below the field's bottom
		// edge, so the frame and the field may share height.
		if (!(hintY + extentsHintFrame.y < calcFieldBottomPos.y)  )
		{
			// If the area's lower-left corner is closer than one frame width to the field's right
			// edge, the frame centre moves to the area's right corner x. It retries with a smaller
			// offset when the frame would pass the screen's right edge. Otherwise the frame's
			// right edge sits at the area's left corner.
			if (Vector3.Distance(dragUpPos, calcFieldRightPos) < hintFrameSize.x)
			{
				var dragUpRightOffset = dragPos + (Vector3)areaOffset;
				if(Camera.main.WorldToScreenPoint(dragUpRightOffset + extentsHintFrame).x > Screen.width)
				{
					var screenX = Camera.main.WorldToScreenPoint(dragUpRightOffset);
					Debug.LogWarning("Fail with hint Screen Pos: X " + screenX.x.ToString() + "/" + Screen.width.ToString());

					return CalculateHintFramePos(areaOffset - difFramePosOffset);
				}

				hintX = dragUpRightOffset.x;
			}
			else
			{
				hintX -= extentsHintFrame.x;
			}
		}

		// The frame's left edge never lies left of the field's right edge; a field edge at x 2
		// gives a centre x of at least 4.55.
		if (hintX - extentsHintFrame.x < fieldRightPos.x)
		{
			hintX = fieldRightPos.x + extentsHintFrame.x;
		}

		return new Vector3(hintX, hintY, dragPos.z);
	}

	/// <summary>
	/// StopAllCoroutines also cancels a spawn still waiting, so no hint appears after a successful
	/// drag.
	/// </summary>
	private void DestroySpawnedHint()
	{
		StopAllCoroutines();
		if (spawnedHint != null)
		{
			Destroy(spawnedHint.gameObject);
		}
	}

	public override void Suspend()
	{
		StopAllCoroutines();
	}

	/// <summary>
	/// Each call starts a fresh wait, which Suspend cancels.
	/// </summary>
	public override void Unsuspend()
	{
		StartCoroutine(SpawnHintWithDelay(spawnDelaySec));
	}
}
