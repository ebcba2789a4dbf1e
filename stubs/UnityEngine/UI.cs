// Stand-in for the Unity engine: UnityEngine.Events (UnityEvent), UnityEngine.EventSystems (pointer handlers) and
// UnityEngine.UI (Text, Image, RawImage, Button). Nothing is drawn; the components hold their values.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.EventSystems;
using UnityEngine.Events;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    /// <summary>A listener set in the prefab: a method of a target object with an optional argument.</summary>
    [Serializable]
    public class PersistentCall
    {
        public Object target;
        public string methodName;
        public object argument;
        public bool hasArgument;

        internal static MethodInfo FindMethod(Object target, string name, bool withArg) =>
            Messages.Find(target.GetType(), name).FirstOrDefault(m => m.GetParameters().Length == (withArg ? 1 : 0));

        internal void Invoke()
        {
            if (target == null) return;
            var m = FindMethod(target, methodName, hasArgument);
            if (m != null) Messages.Invoke(target, m, argument);
        }
    }

    /// <summary>
    /// Base of the events: persistent listeners from the prefab (copied by Instantiate) and listeners added in code.
    /// </summary>
    [Serializable]
    public abstract class UnityEventBase
    {
        [SerializeField] internal List<PersistentCall> persistentCalls = new List<PersistentCall>();
    }

    /// <summary>An event without argument.</summary>
    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        [NonSerialized]
        private readonly List<UnityAction> listeners = new List<UnityAction>();

        public void AddListener(UnityAction call) => listeners.Add(call);

        /// <summary>Calls the persistent listeners, then those added in code.</summary>
        public void Invoke()
        {
            foreach (var p in persistentCalls.ToArray()) p.Invoke();
            foreach (var l in listeners.ToArray()) Messages.Guard(() => l());
        }
    }
}

namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler { }

    /// <summary>Data of a pointer event.</summary>
    public class PointerEventData
    {
        public Vector2 position { get; set; }
        public GameObject pointerPress { get; set; }
    }

    public interface IPointerDownHandler : IEventSystemHandler
    {
        void OnPointerDown(PointerEventData eventData);
    }

    public interface IPointerUpHandler : IEventSystemHandler
    {
        void OnPointerUp(PointerEventData eventData);
    }

    public interface IPointerClickHandler : IEventSystemHandler
    {
        void OnPointerClick(PointerEventData eventData);
    }
}

namespace UnityEngine.UI
{
    /// <summary>Base of the UI graphics: a colour.</summary>
    public class Graphic : MonoBehaviour
    {
        [SerializeField] private Color m_Color = Color.white;

        public virtual Color color { get => m_Color; set => m_Color = value; }
    }

    /// <summary>Graphic that a mask can clip.</summary>
    public class MaskableGraphic : Graphic { }

    /// <summary>UI text.</summary>
    public class Text : MaskableGraphic
    {
        [SerializeField] private string m_Text = "";

        public virtual string text { get => m_Text; set => m_Text = value ?? ""; }
    }

    /// <summary>UI image with a sprite and a fill amount (0..1).</summary>
    public class Image : MaskableGraphic
    {
        [SerializeField] private Sprite m_Sprite;
        [SerializeField] private float m_FillAmount = 1f;

        public Sprite sprite { get => m_Sprite; set => m_Sprite = value; }
        public float fillAmount { get => m_FillAmount; set => m_FillAmount = Mathf.Clamp01(value); }
    }

    /// <summary>UI image showing a texture through a UV rectangle.</summary>
    public class RawImage : MaskableGraphic
    {
        [SerializeField] private Texture m_Texture;
        [SerializeField] private Rect m_UVRect = new Rect(0f, 0f, 1f, 1f);

        public Texture texture { get => m_Texture; set => m_Texture = value; }
        public Rect uvRect { get => m_UVRect; set => m_UVRect = value; }
    }

    /// <summary>A UI control that can be made non-interactable.</summary>
    public class Selectable : MonoBehaviour
    {
        [SerializeField] private bool m_Interactable = true;

        public bool interactable { get => m_Interactable; set => m_Interactable = value; }

        public bool IsInteractable() => m_Interactable;
    }

    /// <summary>A button: a click invokes onClick while it is active, enabled and interactable.</summary>
    public class Button : Selectable, IPointerClickHandler
    {
        /// <summary>The click event.</summary>
        [Serializable]
        public class ButtonClickedEvent : UnityEvent { }

        [SerializeField] private ButtonClickedEvent m_OnClick = new ButtonClickedEvent();

        public ButtonClickedEvent onClick { get => m_OnClick; set => m_OnClick = value; }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (isActiveAndEnabled && IsInteractable()) m_OnClick.Invoke();
        }
    }
}
