// Stand-in for Unity's events and UI; the host says where the pointer is.
using UnityEngine.Events;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        UnityAction _calls;
        public void AddListener(UnityAction call) => _calls += call;
        public void Invoke() => _calls?.Invoke();
    }
}

namespace UnityEngine.UI
{
    public class Button : MonoBehaviour
    {
        public UnityEvent onClick = new();
    }

    public class Image : MonoBehaviour { }
}

namespace UnityEngine.EventSystems
{
    public class EventSystem : MonoBehaviour
    {
        internal static bool _pointerOverUI;
        public static EventSystem current { get; private set; }
        /// <summary>
        /// Set on construction here, whereas Unity sets current when an EventSystem is enabled.
        /// </summary>
        public EventSystem() => current = this;
        public bool IsPointerOverGameObject() => _pointerOverUI;
    }
}
