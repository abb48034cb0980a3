// Stand-in for Unity's engine (UnityEngine.EventSystems): the event system, pointer event data
// and the handler interfaces. The host's pointer commands reach the handlers through
// ExecuteEvents.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler
    {
    }

    public interface IPointerClickHandler : IEventSystemHandler
    {
        void OnPointerClick(PointerEventData eventData);
    }

    public interface IPointerDownHandler : IEventSystemHandler
    {
        void OnPointerDown(PointerEventData eventData);
    }

    public interface IPointerUpHandler : IEventSystemHandler
    {
        void OnPointerUp(PointerEventData eventData);
    }

    public interface IPointerEnterHandler : IEventSystemHandler
    {
        void OnPointerEnter(PointerEventData eventData);
    }

    public interface IPointerExitHandler : IEventSystemHandler
    {
        void OnPointerExit(PointerEventData eventData);
    }

    public interface IBeginDragHandler : IEventSystemHandler
    {
        void OnBeginDrag(PointerEventData eventData);
    }

    public interface IDragHandler : IEventSystemHandler
    {
        void OnDrag(PointerEventData eventData);
    }

    public interface IEndDragHandler : IEventSystemHandler
    {
        void OnEndDrag(PointerEventData eventData);
    }

    public interface ISubmitHandler : IEventSystemHandler
    {
        void OnSubmit(BaseEventData eventData);
    }

    public class BaseEventData
    {
        public BaseEventData(EventSystem eventSystem)
        {
            currentEventSystem = eventSystem;
        }

        public EventSystem currentEventSystem { get; }
        public bool used { get; private set; }

        public void Use()
        {
            used = true;
        }
    }

    public class PointerEventData : BaseEventData
    {
        public PointerEventData(EventSystem eventSystem) : base(eventSystem)
        {
        }

        public Vector2 position { get; set; }
        public Vector2 delta { get; set; }
        public GameObject pointerPress { get; set; }
        public bool dragging { get; set; }

    }

    public class UIBehaviour : MonoBehaviour
    {
        public virtual bool IsActive() => isActiveAndEnabled;
    }

    public class BaseInputModule : UIBehaviour
    {
    }

    public class StandaloneInputModule : BaseInputModule
    {
    }

    public class EventSystem : UIBehaviour
    {
        private static EventSystem current_;
        private GameObject selected;

        public static EventSystem current
        {
            // When no enabled system is registered, this falls back to searching the scene,
            // whereas Unity's current returns null in that case.
            get { return current_ != null ? current_ : FindObjectOfType<EventSystem>(); }
            set { current_ = value; }
        }

        /// <summary>The UI object under the pointer; the host sets it when it points at a UI object.</summary>
        public static GameObject PointerTarget { get; set; }

        public GameObject currentSelectedGameObject => selected;

        protected virtual void OnEnable()
        {
            if (current_ == null)
            {
                current_ = this;
            }
        }

        protected virtual void OnDisable()
        {
            if (current_ == this)
            {
                current_ = null;
            }
        }

        public void SetSelectedGameObject(GameObject selected)
        {
            // The selection is only stored, so no deselect or select events reach the old or new
            // object, whereas Unity sends both.
            this.selected = selected;
        }

        public void SetSelectedGameObject(GameObject selected, BaseEventData pointer)
        {
            this.selected = selected;
        }

        /// <summary>
        /// Unity answers this by raycasting from the pointer. Here only PointerTarget, which the
        /// host sets, decides the answer, and the overload that takes pointerId ignores it.
        /// </summary>
        public bool IsPointerOverGameObject() => PointerTarget != null && PointerTarget.activeInHierarchy;

        public bool IsPointerOverGameObject(int pointerId) => IsPointerOverGameObject();
    }

    public static class ExecuteEvents
    {
        /// <summary>Sends a handler call to the first object, from the target up, that handles it.</summary>
        public static GameObject ExecuteHierarchy<T>(GameObject target, BaseEventData data, System.Action<T, BaseEventData> call) where T : IEventSystemHandler
        {
            for (Transform t = target?.transform; t != null; t = t.parent)
            {
                var handlers = t.gameObject.GetComponents<T>().Where(h => !(h is Behaviour b) || b.isActiveAndEnabled).ToList();
                if (handlers.Count > 0)
                {
                    foreach (T h in handlers)
                    {
                        call(h, data);
                    }
                    return t.gameObject;
                }
            }
            return null;
        }
    }

    /// <summary>UnityEngine.EventSystems' EventTrigger: entries of event type and callback.</summary>
    public class EventTrigger : MonoBehaviour, IPointerClickHandler, IPointerDownHandler, IPointerUpHandler, IPointerEnterHandler, IPointerExitHandler
    {
        [System.Serializable]
        public class TriggerEvent : Events.UnityEvent<BaseEventData>
        {
        }

        [System.Serializable]
        public class Entry
        {
            public EventTriggerType eventID = EventTriggerType.PointerClick;
            public TriggerEvent callback = new TriggerEvent();
        }

        [SerializeField] private List<Entry> m_Delegates = new List<Entry>();

        public List<Entry> triggers
        {
            get { return m_Delegates; }
            set { m_Delegates = value; }
        }

        private void Execute(EventTriggerType id, BaseEventData eventData)
        {
            foreach (Entry e in m_Delegates.Where(e => e.eventID == id).ToList())
            {
                e.callback.Invoke(eventData);
            }
        }

        public void OnPointerClick(PointerEventData eventData) => Execute(EventTriggerType.PointerClick, eventData);
        public void OnPointerDown(PointerEventData eventData) => Execute(EventTriggerType.PointerDown, eventData);
        public void OnPointerUp(PointerEventData eventData) => Execute(EventTriggerType.PointerUp, eventData);
        public void OnPointerEnter(PointerEventData eventData) => Execute(EventTriggerType.PointerEnter, eventData);
        public void OnPointerExit(PointerEventData eventData) => Execute(EventTriggerType.PointerExit, eventData);
    }

    /// <summary>
    /// Only the five pointer types exist here, numbered as in Unity, and EventTrigger handles only
    /// these, whereas Unity's version also covers drag, drop, scroll, select and submit events.
    /// </summary>
    public enum EventTriggerType
    {
        PointerEnter = 0,
        PointerExit = 1,
        PointerDown = 2,
        PointerUp = 3,
        PointerClick = 4
    }
}
