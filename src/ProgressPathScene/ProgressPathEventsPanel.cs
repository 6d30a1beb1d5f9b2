/*
 * Forwards clicks on this UI panel to the progress path. The raycast's screen position is
 * converted through the main camera into a 2D world point.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace ProgressPathScene
{
    public class ProgressPathEventsPanel : MonoBehaviour, IPointerClickHandler
    {
        public LevelsProgressPath progressPath;

        public void OnPointerClick(PointerEventData eventData)
        {
            var pointerPosition = eventData.pointerCurrentRaycast.screenPosition;
            var worldPosition = (Vector2)Camera.main.ScreenToWorldPoint(pointerPosition);
            progressPath.OnPointerClick(worldPosition);
        }
    }
}
