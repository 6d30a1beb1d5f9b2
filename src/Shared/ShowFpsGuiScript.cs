/*
 * Shows a frames-per-second label near the bottom-right corner: Update counts frames in windows of
 * just over a second and publishes each count to lastFps, which OnGUI draws once two seconds have
 * passed since the level loaded.
 */
using UnityEngine;

namespace Shared
{
    public class ShowFpsGuiScript : MonoBehaviour
    {
        float _countStartTime;
        private float _startTime;
        int _fpsCounter;
        public int lastFps;
        private GUIStyle _guiStyle;
        private Rect _viewRect;

        void Awake()
        {
            _guiStyle = new GUIStyle() {fontSize = 17};
            _guiStyle.normal.textColor = Color.Lerp(Color.black, Color.white, 0.8f);
            _viewRect = new Rect(Screen.width - 80, Screen.height - 30, 55, 30);
        }

        void Start()
        {
            _startTime = Time.timeSinceLevelLoad;
            _countStartTime = Time.timeSinceLevelLoad;
        }

        void Update()
        {
            if (Time.timeSinceLevelLoad - _countStartTime <= 1)
            {
                _fpsCounter++;
            }
            else
            {
                // The frame that closes the window is counted too, so 60 frames within the second
                // followed by this one give 61.
                lastFps = _fpsCounter + 1;
                _countStartTime = Time.timeSinceLevelLoad;
                _fpsCounter = 0;
            }
        }

        void OnGUI()
        {
            if (_startTime + 2 < Time.timeSinceLevelLoad)
            {
                GUI.Label(_viewRect, "FPS: " + lastFps, _guiStyle);
            }
        }
    }
}
