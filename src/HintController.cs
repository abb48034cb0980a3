/*
 * Drives one spawned hint popup: Init places its anchor, frame and arrows on screen, wires the OK
 * and skip callbacks, and starts timed hiding or a delayed skip button. While the hint is up, its
 * click zone sits in the static ClickDetector and SwipeDetector slots. Hide clears those slots
 * again before it triggers the animator's Hide state. OnOkClicked and OnSkipClicked each act once,
 * and a supplied callback takes the place of Hide, so the caller then decides when the hint goes
 * away.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class HintController : MonoBehaviour
{
    public enum ArrowDirection
    {
        LeftUp,
        LeftDown,
        RightUp,
        RightDown
    }

    public GameObject arrowPrefab;

    [SerializeField] private Transform parent;
    [SerializeField] private Transform frame;
    [SerializeField] private RectTransform clickZone;
    [SerializeField] private Animator animator;
    [SerializeField] private Button okButton;
    [SerializeField] private Button skipButton;
    [SerializeField] private RectTransform arrowRectTransform;
    [SerializeField] private Canvas uiCanvas;
    
    private bool didPressOkButton;
    private bool didPressSkipButton;
    private Action onOkClicked;
    private Action onSkipClicked;

    public Transform Frame => frame;
    
    public void Init(Vector3 worldPos, bool autoDestroy, float destroyTimeSec, Vector3 hintFrameWorldPos, 
        Camera camera, Action onOkClicked = null, Action onSkipClicked = null, params HintArrowPos[] arrowPositions)
    {
        SetClickZone();
        
        // A zero vector counts as unset, so a target exactly at the world origin leaves the anchor
        // where the prefab put it. Placement uses Camera.main, not the camera argument.
        if (worldPos != default)
        {
            parent.transform.position = Camera.main.WorldToScreenPoint(worldPos);
        }
        
        if (hintFrameWorldPos != default)
        {
            frame.transform.position = Camera.main.WorldToScreenPoint(hintFrameWorldPos);
        }

        foreach (var hintArrowPos in arrowPositions)
        {
            var arrow = Instantiate(arrowPrefab, parent.transform);
            arrow.transform.position = Camera.main.WorldToScreenPoint(hintArrowPos.position);
            arrow.transform.rotation = hintArrowPos.rotation;
            
            // Arrows rotated past 90 degrees, and short of 270, would render upside down, so they
            // are mirrored on Y to keep the art upright.
            if (arrow.transform.localEulerAngles.z > 90 && arrow.transform.localEulerAngles.z < 270)
            {
                var localScale = arrow.transform.localScale;
                localScale.y *= -1;
                arrow.transform.localScale = localScale;
            }
        }

        if (okButton != null)
        {
            // An inactive OK button marks the press as already done, so OnOkClicked then does
            // nothing.
            didPressOkButton = !okButton.IsActive();
            this.onOkClicked = onOkClicked;
            if (okButton.IsActive())
            {
                TextMeshProUGUI text = null;
                // Takes the first TextMeshProUGUI among the frame's direct children. If none has
                // one, text ends null and the offset step is skipped.
                for (var i = 0; i < frame.childCount; i++)
                {
                    text = frame.GetChild(i).GetComponent<TextMeshProUGUI>();

                    if (text != null)
                    {
                         break;
                    }
                }

                if (text != null)
                {
                    // Raises the text's bottom edge by 30 units, and only while the OK button is
                    // showing.
                    text.rectTransform.offsetMin = new Vector2(text.rectTransform.offsetMin.x,
                        text.rectTransform.offsetMin.y + 30);
                }
            }
        }

        this.onSkipClicked = onSkipClicked; 
        
        if (animator == null)
        {
            animator = GetComponent<Animator>();
        }

        if (autoDestroy)
        {
            StartCoroutine(DestroyWithDelay(destroyTimeSec));
        }

        // The skip button appears after 15 seconds only when there is no visible OK button and a
        // skip callback exists.
        if ((okButton == null || !okButton.IsActive()) && skipButton != null && onSkipClicked != null)
        {
            StartCoroutine(ShowSkipButton(15f));
        }

        uiCanvas.worldCamera = camera;
    }

    /// <summary>
    /// Counts scaled frame time, so it stalls while Time.timeScale is zero, and a delay of 0 or
    /// less hides at once. It calls Hide and does not destroy the object.
    /// </summary>
    private IEnumerator DestroyWithDelay(float timeInSec)
    {
        for (var time = 0f; time < timeInSec; time += Time.deltaTime)
        {
            yield return new WaitForEndOfFrame();
        }
        Hide();
    }
    
    private IEnumerator ShowSkipButton(float timeInSec)
    {
        yield return new WaitForSeconds(timeInSec);
        skipButton.gameObject.SetActive(true);
    }

    private void SetClickZone()
    {
        if (clickZone != null)
        {
            ClickDetector.ClickZone = clickZone;
            SwipeDetector.ClickZone = clickZone;
        }
    }
    
    public void Hide()
    {
        // Clears the static zones only when this hint has a click zone, matching SetClickZone.
        if (clickZone != null)
        {
            ClickDetector.ClickZone = null;
            SwipeDetector.ClickZone = null;
        }
        animator.SetTrigger("Hide");
    }

    public void Despawn()
    {
        Destroy(gameObject);
    }

    public void OnOkClicked()
    {
        if (didPressOkButton)
        {
            return;
        }

        didPressOkButton = true;

        // With a callback, Hide is not called here, so the hint stays up until the caller hides
        // it.
        if (onOkClicked != null)
        {
            onOkClicked();
            return;
        }

        Hide();
    }

    public void OnSkipClicked()
    {
        if (didPressSkipButton)
        {
            return;
        }

        didPressSkipButton = true;
        
        if (onSkipClicked != null)
        {
            onSkipClicked();
            return;
        }

        Hide();
    }
}
