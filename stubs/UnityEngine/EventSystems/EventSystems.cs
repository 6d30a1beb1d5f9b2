// Stand-in for UnityEngine.EventSystems (Unity engine is not available here): the event system holds its fields; a
// test delivers a click by calling the handler with a PointerEventData.
namespace UnityEngine.EventSystems
{
    public class EventSystem : Behaviour
    {
        public int pixelDragThreshold = 10;
    }

    public struct RaycastResult
    {
        public Vector2 screenPosition;
    }

    public class PointerEventData
    {
        public RaycastResult pointerCurrentRaycast;
    }

    public interface IPointerClickHandler
    {
        void OnPointerClick(PointerEventData eventData);
    }
}
