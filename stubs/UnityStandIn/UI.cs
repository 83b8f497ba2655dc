// Stand-in for Unity's UI (UnityEngine.UI), UnityEvent (UnityEngine.Events) and the pointer
// events of UnityEngine.EventSystems. Written from the game's calls; not Unity's code.
using System;
using System.Collections.Generic;
using System.Reflection;
using StandIn;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    /// <summary>A call set in the inspector: Instantiate copies it with its target remapped.</summary>
    [Serializable]
    public class PersistentCall
    {
        public Object target;
        public string methodName;
    }

    [Serializable]
    public class UnityEvent
    {
        [SerializeField] internal List<PersistentCall> persistentCalls = new List<PersistentCall>();
        readonly List<UnityAction> listeners = new List<UnityAction>();

        public void AddListener(UnityAction call) => listeners.Add(call);

        public void RemoveListener(UnityAction call) => listeners.Remove(call);

        public void Invoke()
        {
            foreach (var call in persistentCalls.ToArray())
            {
                if (!call.target) continue;
                // Only a method with no parameters is looked up. Unity's persistent calls can also
                // pass one stored argument, and this stub has no field for one.
                var method = call.target.GetType().GetMethod(call.methodName,
                    BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
                Messages.Guard(() => method.Invoke(call.target, null));
            }
            foreach (var listener in listeners.ToArray()) Messages.Guard(() => listener());
        }
    }
}

namespace UnityEngine.EventSystems
{
    public class BaseEventData
    {
    }

    public class PointerEventData : BaseEventData
    {
        public enum InputButton
        {
            Left,
            Right,
            Middle
        }

        public InputButton button;
        public Vector2 position;

        public PointerEventData(EventSystem eventSystem)
        {
        }
    }

    public interface IEventSystemHandler
    {
    }

    public interface IPointerClickHandler : IEventSystemHandler
    {
        void OnPointerClick(PointerEventData eventData);
    }

    public interface IPointerEnterHandler : IEventSystemHandler
    {
        void OnPointerEnter(PointerEventData eventData);
    }

    public interface IPointerExitHandler : IEventSystemHandler
    {
        void OnPointerExit(PointerEventData eventData);
    }

    public struct RaycastResult
    {
        public GameObject gameObject;
    }

    public class EventSystem : MonoBehaviour
    {
        public static EventSystem current { get; private set; }

        void OnEnable()
        {
            current = this;
        }

        /// <summary>True while the player's pointer is on a UI element.</summary>
        public bool IsPointerOverGameObject() => Player.PointerTarget != null;

        /// <summary>
        /// The stub adds at most one result, the player's pointer target, and ignores
        /// eventData.position. Unity adds every hit from all raycasters, sorted.
        /// </summary>
        public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults)
        {
            if (Player.PointerTarget != null) raycastResults.Add(new RaycastResult { gameObject = Player.PointerTarget });
        }
    }

    /// <summary>
    /// This stub defines only enter and exit. Unity's EventTriggerType also has click, drag, scroll
    /// and other events.
    /// </summary>
    public enum EventTriggerType
    {
        PointerEnter,
        PointerExit
    }

    public class EventTrigger : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
    {
        [Serializable]
        public class Entry
        {
            public EventTriggerType eventID;
            public UnityEvent callback = new UnityEvent();
        }

        public List<Entry> triggers = new List<Entry>();

        void Fire(EventTriggerType type)
        {
            foreach (var entry in triggers)
            {
                if (entry.eventID == type) entry.callback.Invoke();
            }
        }

        public void OnPointerEnter(PointerEventData eventData) => Fire(EventTriggerType.PointerEnter);

        public void OnPointerExit(PointerEventData eventData) => Fire(EventTriggerType.PointerExit);
    }
}

namespace UnityEngine.UI
{

    public class Graphic : MonoBehaviour
    {
        public Color color = Color.white;
    }

    public class Image : Graphic
    {
        public Sprite sprite;
        public float fillAmount = 1f;
    }

    public class Outline : Behaviour
    {
        public Color effectColor = new Color(0f, 0f, 0f, 0.5f);
        public Vector2 effectDistance = new Vector2(1f, -1f);
    }

    [Serializable]
    public struct ColorBlock
    {
        public Color normalColor;
        public Color pressedColor;
    }

    public class Selectable : MonoBehaviour
    {
        public bool interactable = true;
        public ColorBlock colors = new ColorBlock { normalColor = Color.white, pressedColor = new Color(0.78f, 0.78f, 0.78f) };
        public Graphic targetGraphic;

        /// <summary>Interactable, and so is every CanvasGroup above it.</summary>
        public bool IsInteractable()
        {
            for (var t = transform; t != null; t = t.parent)
            {
                var group = t.GetComponent<CanvasGroup>();
                if (group != null && !group.interactable) return false;
            }
            return interactable;
        }
    }

    public class Button : Selectable, IPointerClickHandler
    {
        [Serializable]
        public class ButtonClickedEvent : UnityEvent
        {
        }

        public ButtonClickedEvent onClick = new ButtonClickedEvent();

        public void OnPointerClick(PointerEventData eventData)
        {
            if (eventData.button == PointerEventData.InputButton.Left && isActiveAndEnabled && IsInteractable())
                onClick.Invoke();
        }
    }
}
