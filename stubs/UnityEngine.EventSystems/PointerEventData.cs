// Stand-in for UnityEngine.EventSystems' PointerEventData and the pointer and drag handler
// interfaces. There is no event system: the host builds the event and calls the handlers.
namespace UnityEngine.EventSystems
{
    public class PointerEventData
    {
        public GameObject pointerDrag;
        public Vector2 position;
    }

    public interface IBeginDragHandler
    {
        void OnBeginDrag(PointerEventData eventData);
    }

    public interface IDragHandler
    {
        void OnDrag(PointerEventData eventData);
    }

    public interface IEndDragHandler
    {
        void OnEndDrag(PointerEventData eventData);
    }

    public interface IDropHandler
    {
        void OnDrop(PointerEventData eventData);
    }

    public interface IPointerEnterHandler
    {
        void OnPointerEnter(PointerEventData eventData);
    }

    public interface IPointerClickHandler
    {
        void OnPointerClick(PointerEventData eventData);
    }
}
