/*
 * Holds a hint arrow direction, two flags and a size that defaults to (1, 1).
 */
using UnityEngine;
using UnityEngine.UI;

public class ClickAreaRecorder : MonoBehaviour
{
	public HintController.ArrowDirection hintDirection;
	public bool copy;
	public bool resize;
	public Vector2 size = new Vector2(1, 1);
}
