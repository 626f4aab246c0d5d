// Plain stand-in for the engine's UI parts (no layout, nothing drawn): texts, images, buttons,
// events and an event system whose raycasts find nothing.
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        readonly List<UnityAction> listeners = new List<UnityAction>();

        public void AddListener(UnityAction call) => listeners.Add(call);

        public void Invoke()
        {
            foreach (UnityAction call in listeners.ToArray())
                call();
        }
    }
}

namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text = "";
    }

    public class Image : Behaviour
    {
        public Sprite sprite;
    }

    public class Button : Behaviour
    {
        public bool interactable = true;
        public Events.UnityEvent onClick = new Events.UnityEvent();

        /// <summary>
        /// A click on a button that is not interactable does nothing.
        /// </summary>
        public void Click()
        {
            if (interactable && Live)
                onClick.Invoke();
        }
    }
}

namespace UnityEngine.EventSystems
{
    public class EventSystem : Behaviour
    {
        public static EventSystem current => Object.FindObjectOfType<EventSystem>();

        /// <summary>
        /// There is no UI layout here, so the pointer is over no UI object.
        /// </summary>
        public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults)
        {
        }
    }

    public class PointerEventData
    {
        public Vector2 position;

        public PointerEventData(EventSystem eventSystem)
        {
        }
    }

    public struct RaycastResult
    {
    }
}
