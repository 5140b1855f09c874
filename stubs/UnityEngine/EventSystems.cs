// Stand-in for Unity's UnityEngine.EventSystems (EventSystem, event data, handler interfaces): the uGUI package is not available here.
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    public enum MoveDirection
    {
        Left,
        Up,
        Right,
        Down,
        None
    }

    public interface IPointerEnterHandler
    {
    }

    public interface ISelectHandler
    {
        void OnSelect(BaseEventData eventData);
    }

    public interface IMoveHandler
    {
        void OnMove(AxisEventData eventData);
    }

    public class BaseEventData
    {
        /// <summary>
        /// The event system argument is dropped here, unlike Unity, which keeps it on the event
        /// data.
        /// </summary>
        public BaseEventData(EventSystem eventSystem)
        {
        }
    }

    /// <summary>
    /// Not derived from BaseEventData here, unlike Unity's PointerEventData.
    /// </summary>
    public class PointerEventData
    {
    }

    public class AxisEventData : BaseEventData
    {
        public AxisEventData(EventSystem eventSystem) : base(eventSystem)
        {
        }

        public MoveDirection moveDir { get; set; } = MoveDirection.None;
    }

    public class EventSystem : MonoBehaviour
    {
        private static readonly List<EventSystem> systems = new List<EventSystem>();

        private GameObject m_CurrentSelected;
        private bool m_SelectionGuard;

        static EventSystem()
        {
            Host.Resetting += () => systems.Clear();
        }

        public static EventSystem current
        {
            get { return systems.Count > 0 ? systems[systems.Count - 1] : null; }
        }

        public GameObject currentSelectedGameObject
        {
            get { return m_CurrentSelected; }
        }

        public bool alreadySelecting
        {
            get { return m_SelectionGuard; }
        }

        private void OnEnable()
        {
            systems.Add(this);
        }

        private void OnDisable()
        {
            systems.Remove(this);
        }

        /// <summary>
        /// Only the new selection gets OnSelect; Unity also sends OnDeselect to the object selected
        /// before.
        /// </summary>
        public void SetSelectedGameObject(GameObject selected)
        {
            if (m_SelectionGuard)
            {
                Debug.LogError("Attempting to select " + selected + "while already selecting an object.");
                return;
            }
            if (selected == m_CurrentSelected)
            {
                return;
            }
            m_SelectionGuard = true;
            try
            {
                m_CurrentSelected = selected;
                if (selected == null)
                {
                    return;
                }
                var eventData = new BaseEventData(this);
                foreach (var component in selected.GetComponents<Component>())
                {
                    var handler = component as ISelectHandler;
                    var behaviour = component as Behaviour;
                    if (handler != null && (behaviour == null || behaviour.isActiveAndEnabled))
                    {
                        handler.OnSelect(eventData);
                    }
                }
            }
            finally
            {
                m_SelectionGuard = false;
            }
        }
    }
}
