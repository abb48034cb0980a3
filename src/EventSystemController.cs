using UnityEngine;
using UnityEngine.EventSystems;

#pragma warning disable IDE0051 // Удалите неиспользуемый закрытый член

public class EventSystemController : MonoBehaviour
{
    public EventSystem EventSystem
    {
        get { return GetComponent<EventSystem>(); }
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
                    typeof(EventSystem),
                    typeof(StandaloneInputModule))
                    .GetComponent<EventSystemController>();

                DontDestroyOnLoad(instance);
            }

            return instance;
        }
    }
}
