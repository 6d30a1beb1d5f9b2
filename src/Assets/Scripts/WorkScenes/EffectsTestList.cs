/*
 * Builds a clickable list of the effects array at Start, sorted by name, and plays the clicked
 * effect at a spot below startPoint. Each row is a grey LayoutElement under the child
 * VerticalLayoutGroup, with a stretched text label and a Button whose listener calls DoEffect.
 * DoEffect moves each play down by shiftY times a counter that cycles 0..3, so four clicks land in
 * four stacked slots before the first is reused.
 */
using UnityEngine;
 
using UnityEngine.UI;
using System.Linq;

namespace Assets.Scripts.WorkScenes
{
    /// <summary>
    /// Effects test list.
    /// </summary>
    public class EffectsTestList : MonoBehaviour
    {
        public Font font;
        public float shiftY = 1;
        public Transform startPoint;
        public SpriteSheetMinimal[] effects;


        int _index;


        /// <summary>
        /// Start this instance.
        /// </summary>
        protected void Start()
        {

            // Takes the first VerticalLayoutGroup found on this object or its children; that group
            // lays out the rows, so the 40-unit height on each LayoutElement sets the row size.
            var verticalLayoutGroup = transform.GetComponentInChildren<VerticalLayoutGroup>();
            foreach (var effect in effects.OrderBy(e => e.transform.name))
            {
                var layer = new GameObject();
                layer.transform.name = effect.transform.name;
                var layoutElement = layer.AddComponent<LayoutElement>();
                layoutElement.minHeight = 40;
                layoutElement.preferredHeight = 40;
                // Passing false keeps local values, so the layout group places the row rather than
                // its world coordinates.
                layer.transform.SetParent(verticalLayoutGroup.transform, false);
                var image = layer.AddComponent<Image>();
                image.color = new Color(0.5f, 0.5f, 0.5f, 0.5f);

                var text = new GameObject();
                text.transform.name = "Text";
                var textControl = text.AddComponent<Text>();
                textControl.text = effect.transform.name;
                textControl.color = new Color(0.7f, 0.7f, 0.7f);
                textControl.horizontalOverflow = HorizontalWrapMode.Overflow;
                textControl.verticalOverflow = VerticalWrapMode.Truncate;
                textControl.font = font;
                textControl.fontSize = 20;
                textControl.alignment = TextAnchor.MiddleLeft;
                textControl.rectTransform.anchorMin = new Vector2(0f, 0);
                textControl.rectTransform.anchorMax = new Vector2(1, 1);
                textControl.rectTransform.pivot = new Vector2(0.5f, 0.5f);
                textControl.rectTransform.offsetMin = new Vector2(10, 0);
                textControl.rectTransform.offsetMax = new Vector2(-10, 0);

                text.transform.SetParent(layer.transform, false);

                var button = layer.AddComponent<Button>();
                var goEffectPrefab = effect.gameObject;
                // Each closure holds its own row's prefab object, so a click plays that row's
                // effect.
                button.onClick.AddListener(() => DoEffect(goEffectPrefab));
            }
        }


        /// <summary>
        /// Incs the index.
        /// </summary>
        private void IncIndex()
        {
            _index++;
            // Keeps _index in the range 0..3.
            if (_index >= 4)
            _index = 0;

        }

        /// <summary>
        /// Dos the effect.
        /// </summary>
        private void DoEffect(GameObject goEffectPrefab)
        {
            // With shiftY 1 and startPoint at y 5, successive clicks play at y 5, 4, 3, 2, then 5
            // again; z is always 0.
            var point = new Vector3(startPoint.position.x, startPoint.position.y - shiftY * _index, 0);
            var effectControl = goEffectPrefab.GetComponent<EffectPrefab>();
            effectControl.PlayEffectAtPoint(point);
            IncIndex();
        }

    }
}
