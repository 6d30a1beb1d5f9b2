// Stand-in only (not part of Unity): the host side of the engine stand-in. A test or the example registers scene
// set-ups, steps frames and feeds input through this class.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class Host
    {
        // Exceptions thrown by scripts since the last Reset (logged and skipped, as Unity does).
        public static IReadOnlyList<Exception> exceptions
        {
            get { return Engine.exceptions; }
        }

        public static void RegisterScene(string name, Action setup)
        {
            Engine.sceneSetups[name] = setup;
        }

        public static void Step(float deltaTime = 1f / 60f)
        {
            Engine.Frame(deltaTime);
        }

        public static void Run(int frames, float deltaTime = 1f / 60f)
        {
            for (var i = 0; i < frames; i++)
            {
                Engine.Frame(deltaTime);
            }
        }

        public static void PressKey(KeyCode key)
        {
            Input.keysNext.Add(key);
        }

        public static void SetMouse(Vector3 position, bool leftHeld, bool rightHeld = false)
        {
            Input.mousePosition = position;
            Input.mouseHeld[0] = leftHeld;
            Input.mouseHeld[1] = rightHeld;
        }

        public static void SetTouches(params Touch[] touches)
        {
            Input.touchesNext = touches;
        }

        public static void SetSystemLanguage(SystemLanguage language)
        {
            Application.systemLanguage = language;
        }

        // Destroys every object, clears prefs, time, input and scene set-ups: a fresh start for the next test.
        public static void Reset()
        {
            foreach (var go in Engine.objects.ToArray().Where(g => g.transform.parent == null))
            {
                Engine.DestroyNow(go);
            }
            Engine.objects.Clear();
            Engine.sceneSetups.Clear();
            Engine.pendingScene = null;
            Engine.exceptions.Clear();
            Engine.activeScene = "";
            PlayerPrefs.values.Clear();
            Time.Reset();
            Input.keysNext.Clear();
            Input.touchesNext = new Touch[0];
            Array.Clear(Input.mouseHeld, 0, Input.mouseHeld.Length);
            Input.BeginFrame();
            Application.systemLanguage = SystemLanguage.English;
            Application.quitRequested = false;
            Random.generator = new System.Random(1);
        }
    }
}
