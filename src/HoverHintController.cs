/*
 * Shows a hover hint after the pointer rests on this UI element for delay seconds, and hides it
 * when the pointer leaves.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;

public class HoverHintController : MonoBehaviour, IPointerEnterHandler, 
    IPointerExitHandler
{
    public float delay;
    public int hintLevelId;
    private HintController currentHint;
    
    public void OnPointerEnter(PointerEventData eventData)
    {
        StopAllCoroutines();
        StartCoroutine(PrepareToShowHint());
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        StopAllCoroutines();
        if (currentHint != null)
        {
            currentHint.Hide();
            currentHint = null;
        }
    }
    
    private IEnumerator PrepareToShowHint()
    {
        yield return new WaitForSeconds(delay);
        // Spawning runs synchronously, so currentHint is set before this returns. The zero world
        // position leaves the prefab's anchor in place.
        HintsSpawner.Instance.ReceiveEvent(new RequestShowHintEvent(hintLevelId, 0, Vector3.zero, false, 0, 
            (HintController hint) =>
        {
            currentHint = hint;
        }, Camera.main));
    }
}
