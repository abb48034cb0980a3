/*
 * On first access, Instance creates one persistent object that carries this controller, an
 * EventSystem and a StandaloneInputModule, and keeps it across scene loads. The EventSystem
 * property looks up the component on this object on every call.
 */
using UnityEngine;
using UnityEngine.EventSystems;

#pragma warning disable IDE0051 // Удалите неиспользуемый закрытый член

public class EventSystemController : MonoBehaviour
{
    public UnityEngine.EventSystems.EventSystem EventSystem
    {
        get { return GetComponent<UnityEngine.EventSystems.EventSystem>(); }
    }

    private static EventSystemController instance;

    public static EventSystemController Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new GameObject("EventSystemController",
                    typeof(EventSystemController),
                    typeof(UnityEngine.EventSystems.EventSystem),
                    typeof(StandaloneInputModule))
                    .GetComponent<EventSystemController>();

                DontDestroyOnLoad(instance);
            }

            return instance;
        }
    }
}
