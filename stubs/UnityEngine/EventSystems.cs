// Stand-in for the Unity engine (not the engine): the UnityEngine.EventSystems types that scripts use.
namespace UnityEngine.EventSystems
{
    /// <summary>
    /// Empty here; Unity's EventSystem runs its input modules each frame.
    /// </summary>
    public class EventSystem : MonoBehaviour
    {
    }

    public class BaseEventData
    {
        /// <summary>
        /// The argument is dropped; Unity's event data keeps it.
        /// </summary>
        public BaseEventData(EventSystem pEventSystem)
        {
        }
    }

    public class PointerEventData : BaseEventData
    {
        public enum InputButton
        {
            Left,
            Right,
            Middle
        }

        public InputButton button { get; set; }

        public PointerEventData(EventSystem pEventSystem) : base(pEventSystem)
        {
        }
    }

    public interface IPointerEnterHandler
    {
        void OnPointerEnter(PointerEventData pEventData);
    }

    public interface IPointerExitHandler
    {
        void OnPointerExit(PointerEventData pEventData);
    }

    public interface IPointerDownHandler
    {
        void OnPointerDown(PointerEventData pEventData);
    }

    public interface IPointerUpHandler
    {
        void OnPointerUp(PointerEventData pEventData);
    }

    public interface IPointerClickHandler
    {
        void OnPointerClick(PointerEventData pEventData);
    }

    public interface IBeginDragHandler
    {
        void OnBeginDrag(PointerEventData pEventData);
    }

    public interface IEndDragHandler
    {
        void OnEndDrag(PointerEventData pEventData);
    }

    public interface ISelectHandler
    {
        void OnSelect(BaseEventData pEventData);
    }
}
