/*
 * Makes an Image ignore raycasts on its transparent pixels by mapping the screen point into the
 * sprite's texture and accepting it only where that pixel's alpha is above zero.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Shared
{
    [RequireComponent(typeof(RectTransform))]
    [RequireComponent(typeof(Image))]
    public class RaycastMask : MonoBehaviour, ICanvasRaycastFilter
    {
        private Sprite _sprite;

        void Start()
        {
            _sprite = GetComponent<Image>().sprite;
        }

        public bool IsRaycastLocationValid(Vector2 sp, Camera eventCamera)
        {
            var thisRectTr = (RectTransform) transform;

            Vector2 localPos;
            RectTransformUtility.ScreenPointToLocalPointInRectangle((RectTransform) transform, sp, eventCamera,
                                                                    out localPos);
            // Local coordinates are measured from the pivot, so adding pivot times size puts the
            // origin at the bottom-left; for example width 100, pivot 0.5 and x 25 give
            // (25+50)/100 = 0.75.
            var normalizedPos = new Vector2((localPos.x + thisRectTr.pivot.x*thisRectTr.rect.width)/thisRectTr.rect.width,
                                       (localPos.y + thisRectTr.pivot.y*thisRectTr.rect.height)/thisRectTr.rect.height);
            var tr = _sprite.textureRect;
            var x = Mathf.FloorToInt(tr.x + tr.width*normalizedPos.x);
            var y = Mathf.FloorToInt(tr.y + tr.height*normalizedPos.y);
            bool result;
            try
            {
                result = _sprite.texture.GetPixel(x, y).a > 0;
            }
            catch (UnityException)
            {
                // GetPixel throws for a texture without read access, and the component then
                // removes itself, so this Image stops being filtered.
                Debug.LogError("Mask texture not readable, set your sprite to Texture Type 'Advanced' and check 'Read/Write Enabled'");
                Destroy(this);
                result = false;
            }
            return result;
        }
    }
}
