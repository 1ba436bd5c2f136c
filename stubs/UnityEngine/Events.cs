// Stand-in for Unity's UnityEngine.Events (UnityEvent, UnityAction) and UnityEngine.EventSystems (EventSystem and the
// event data the game's handlers receive). Listeners added in code are called on Invoke; EventSystem keeps the selected
// object and EventSystem.current is the enabled EventSystem in the scene. No input is read and no raycast is done here.
// Written from what src/ calls.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        readonly List<UnityAction> m_listeners = new List<UnityAction>();

        public void AddListener(UnityAction call) { m_listeners.Add(call); }
        public void Invoke() { foreach (UnityAction a in m_listeners.ToArray()) a(); }
    }
}

namespace UnityEngine.EventSystems
{
    public class EventSystem : MonoBehaviour
    {
        static readonly List<EventSystem> s_systems = new List<EventSystem>();
        GameObject m_selected;

        /// <summary>The first enabled EventSystem still in the scene (in the order they were enabled), as in Unity.</summary>
        public static EventSystem current
        {
            get
            {
                s_systems.RemoveAll(e => !e.isActiveAndEnabled || !Engine.SceneObjects().Contains(e.gameObject));
                return s_systems.Count > 0 ? s_systems[0] : null;
            }
        }

        public GameObject currentSelectedGameObject { get { return m_selected; } }
        public void SetSelectedGameObject(GameObject selected) { m_selected = selected; }

        void OnEnable() { if (!s_systems.Contains(this)) s_systems.Add(this); }
        void OnDisable() { s_systems.Remove(this); }
    }

    public class BaseEventData
    {
        readonly EventSystem m_eventSystem;
        public BaseEventData(EventSystem eventSystem) { m_eventSystem = eventSystem; }
        public GameObject selectedObject
        {
            get { return m_eventSystem.currentSelectedGameObject; }
            set { m_eventSystem.SetSelectedGameObject(value); }
        }
    }

    public class PointerEventData : BaseEventData
    {
        public GameObject pointerEnter;
        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
    }
}
