/*
 * Holds an escape-press event and fires a button's click listeners.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class EscapeButtonOverrideHandler : MonoBehaviour
{
    public UnityEvent onPressEscape;

    public void ClickButton(Button button)
    {
        button?.onClick.Invoke();
    }
}
