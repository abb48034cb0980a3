/*
 * Records where a drag starts and, when it ends, its horizontal direction, raising an event at
 * both points so a paging panel can react.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

public class ScrollRectEventHandler : MonoBehaviour, IBeginDragHandler, IEndDragHandler
{
    private float lastDirX;
    private Vector3 beginDragPos;

    /// <summary>
    /// Begin x minus end x: a drag from 500 to 300 gives 200, so 1; a zero difference also gives 1.
    /// </summary>
    public float LastDirX => lastDirX < 0 ? -1 : 1;
    public UnityEvent onBeginDragEvent = new UnityEvent();
    public UnityEvent onEndDragEvent = new UnityEvent();

    public void OnBeginDrag(PointerEventData eventData)
    {
        beginDragPos = eventData.position;
        onBeginDragEvent.Invoke();
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        lastDirX = beginDragPos.x - eventData.position.x;
        onEndDragEvent.Invoke();
    }
}
