using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

[System.Serializable]
public class DebugAction
{
    [HideInInspector] public string name;
    public string description;
    public KeyCode mainKey;
    public KeyCode[] modifierKeys;
    public DebugEvent callback;

    public void UpdateName()
    {
        if (callback != null)
        {
            name = callback.GetPersistentMethodName(0);
        }
    }

    public override string ToString()
    {
        string txt = "";
        foreach (KeyCode key in modifierKeys)
        {
            txt += key.ToString() + "+";
        }

        txt += mainKey.ToString() + " :\n" + description;

        return txt;
    }
}

[System.Serializable]
public class DebugEvent : UnityEvent<Vector2, string>
{
}

public class DebugController : MonoBehaviour
{
    #if GALSANOR_DEV_BUILD || STAND_DEV_BUILD || STAND_PROD_BUILD
    public const bool debugAllowed = true;
#else
    public const bool debugAllowed = false;
#endif
    
    public DebugAction[] actions;

    public DebugAction enableAction;
    
    public CellsGrid grid;
    //statics to bypass persistance when switching scenes.
    static bool debugEnabled = false;

    public Canvas debugCanvas;
    public Canvas actionsCanvas;

    public Text cheatsLabel;
    public InputField cheatsInput;

    
    void Awake()
    {
        string txt = "";
        foreach (var act in actions)
        {
            txt += act.ToString() + "\n\n";
        }

        cheatsLabel.text = txt;

        UpdateCanvasVisibility();
    }

    void Update()
    {
        if (debugEnabled)
        {
            foreach (DebugAction act in actions)
            {
                MaybeExecuteAction(act);
            }
        }

        MaybeExecuteAction(enableAction);
    }

    void MaybeExecuteAction(DebugAction action)
    {
        foreach (KeyCode modifierKey in action.modifierKeys)
        {
            if (!Input.GetKey(modifierKey))
            {
                return;
            }
        }
        if (Input.GetKeyDown(action.mainKey))
        {
            action.callback.Invoke(Input.mousePosition, cheatsInput.text);
        }
    }

    public void ToggleDebug()
    {
        debugEnabled = !debugEnabled;
        UpdateCanvasVisibility();
    }

    void UpdateCanvasVisibility()
    {
        debugCanvas.gameObject.SetActive(debugEnabled);
        actionsCanvas.gameObject.SetActive(false);
    }

    private void OnValidate()
    {
        foreach (DebugAction act in actions)
        {
            act.UpdateName();
        }
    }
}
