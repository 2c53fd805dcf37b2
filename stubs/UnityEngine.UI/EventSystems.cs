// Stand-in for Unity's UnityEngine.EventSystems (UI event system): the event data, handler interfaces,
// UIBehaviour and EventSystem (current, selected object). Pointer events are sent by the player's
// `tap`/`hold`/`scroll` commands (UIInput.cs), not by a raycaster.
using System;
using UnityEngine;

namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler { }
    public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
    /// <summary>
    /// These two are empty here, while Unity's declare OnBeginDrag and OnEndDrag, so implementing
    /// them needs no method.
    /// </summary>
    public interface IBeginDragHandler : IEventSystemHandler { }
    public interface IEndDragHandler : IEventSystemHandler { }
    public interface IScrollHandler : IEventSystemHandler { void OnScroll(PointerEventData eventData); }
    public interface ISelectHandler : IEventSystemHandler { void OnSelect(BaseEventData eventData); }
    public interface IDeselectHandler : IEventSystemHandler { void OnDeselect(BaseEventData eventData); }

    public abstract class AbstractEventData { }

    public class BaseEventData : AbstractEventData
    {
        public BaseEventData(EventSystem eventSystem) { }
    }

    public class PointerEventData : BaseEventData
    {
        public enum InputButton { Left = 0, Right = 1, Middle = 2 }

        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }

        public GameObject pointerEnter;
        public GameObject pointerPress;
        public GameObject rawPointerPress;
        public Vector2 scrollDelta;
        public float clickTime;
        public int clickCount;
        public bool eligibleForClick;
        public InputButton button = InputButton.Left;
    }

    /// <summary>Base of the UI components; lifecycle methods are virtual as in Unity.</summary>
    public abstract class UIBehaviour : MonoBehaviour
    {
        protected virtual void Awake() { }
        protected virtual void OnEnable() { }
        protected virtual void OnDisable() { }
        public virtual bool IsActive() => isActiveAndEnabled;
    }

    /// <summary>The scene's event system. When none is enabled, `current` is a stand-in kept outside the scene.</summary>
    public class EventSystem : UIBehaviour
    {
        private static EventSystem s_Current;
        private GameObject m_Selected;

        public static EventSystem current
        {
            get
            {
                if (s_Current == null)
                    s_Current = Player.NewAsset("EventSystem").AddComponent<EventSystem>();
                return s_Current;
            }
            set => s_Current = value;
        }

        public GameObject currentSelectedGameObject => m_Selected != null ? m_Selected : null;
        public bool alreadySelecting { get; private set; }

        protected override void OnEnable() { s_Current = this; }
        protected override void OnDisable() { if (ReferenceEquals(s_Current, this)) s_Current = null; }

        public void SetSelectedGameObject(GameObject selected) => SetSelectedGameObject(selected, new BaseEventData(this));

        public void SetSelectedGameObject(GameObject selected, BaseEventData pointer)
        {
            // A nested call during a selection returns silently here, where Unity logs an error
            // first.
            if (alreadySelecting) return;
            if (selected == currentSelectedGameObject) return;
            alreadySelecting = true;
            try
            {
                UIInput.Execute<IDeselectHandler>(currentSelectedGameObject, h => h.OnDeselect(pointer));
                m_Selected = selected;
                UIInput.Execute<ISelectHandler>(selected, h => h.OnSelect(pointer));
            }
            finally { alreadySelecting = false; }
        }
    }
}
