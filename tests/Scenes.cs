/*
 * Builds the engine scenes that the tests start in, fills each scene's fields, and drives input on
 * them. Load hands the three builders (Intro, ProgressPath and LevelPlay) to Host under their
 * scene names, asks SceneManager for the scene, and steps Host once. PlayLevel writes the chosen
 * level into LevelLoadingStaticData before it calls Load. Components whose fields must be set
 * before they wake are added to inactive objects, and those objects are activated only after the
 * fields are filled. ScreenOf turns world points into screen pixels for the main camera, and Swipe
 * feeds those pixels to Host as mouse states, one state per step.
 */
using System.Linq;
using ProgressPathScene;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace Tests
{
    // The set-ups of the engine scenes that the tests start in: the root objects and fields a scene would hold,
    // pointing at the shipped prefabs and data. The scripts create the rest themselves.
    public static class Scenes
    {
        /// <summary>
        /// Creates the camera that Camera.main returns, which ProgressPath and ScreenOf rely on, so
        /// every builder calls this first.
        /// </summary>
        public static void Camera()
        {
            var camera = new GameObject("Main Camera");
            // Camera.main finds a camera only through the MainCamera tag, so an untagged camera
            // would leave ProgressPath's cameraObject and ScreenOf with null.
            camera.tag = "MainCamera";
            camera.AddComponent<UnityEngine.Camera>();
            // A z of -10 puts the camera in front of the z = 0 plane where AddLevel places items.
            camera.transform.position = new Vector3(0, 0, -10);
        }

        public static void Intro()
        {
            Camera();
            new GameObject("GlobalInit").AddComponent<GlobalInit>();
            var canvas = new GameObject("IntroCanvas", typeof(RectTransform));
            // The canvas stays inactive until 36, so IntroScript only wakes after expiredPanel and
            // versionText are assigned.
            canvas.SetActive(false);
            var expired = (RectTransform)new GameObject("ExpiredPanel", typeof(RectTransform)).transform;
            // Passing false to SetParent keeps the child's local layout rather than its world
            // position.
            expired.SetParent(canvas.transform, false);
            var version = new GameObject("VersionText", typeof(RectTransform)).AddComponent<Text>();
            version.transform.SetParent(canvas.transform, false);
            var intro = canvas.AddComponent<IntroScript>();
            intro.expiredPanel = expired;
            intro.versionText = version;
            canvas.SetActive(true);
        }

        public static ProgressPathData progressPathData
        {
            // Loads the asset again on each read, so every caller gets it through this one
            // resource path.
            get { return Resources.Load<ProgressPathData>("ProgressPath/ProgressPathData"); }
        }

        /// <summary>
        /// A null bonusName picks the plain LevelItem prefab; any other name picks the bonus prefab
        /// and sets the Diamond bonus type.
        /// </summary>
        static void AddLevel(Transform parent, int number, float x, float y, string bonusName = null)
        {
            var prefab = (GameObject)Resources.Load(bonusName == null ? "ProgressPath/LevelItem" : "ProgressPath/LevelItemBonus");
            var item = Object.Instantiate(prefab, parent).GetComponent<LevelItem>();
            item.levelNumber = number;
            item.bonusName = bonusName;
            if (bonusName != null)
            {
                item.levelBonusType = LevelBonusType.Diamond;
            }
            // The position is set in world space after parenting; for example, AddLevel(root, 2,
            // 2, 5, "Diamonds") places a bonus item for level 2 at (2, 5).
            item.transform.position = new Vector3(x, y, 0);
        }

        public static void ProgressPath()
        {
            Camera();
            new GameObject("GlobalInit").AddComponent<GlobalInit>();
            // InstancesProgressPath is given the same data asset that LevelsProgressPath gets at
            // 67.
            new GameObject("InstancesProgressPath").AddComponent<InstancesProgressPath>().progressPathDataInstance = progressPathData;
            var scrollRect = new GameObject("ScrollView").AddComponent<ScrollRect>();

            var root = new GameObject("LevelsProgressPath");
            // The root stays inactive while it is filled, so LevelsProgressPath and the items
            // below it wake together at 84 with their fields set.
            root.SetActive(false);
            var path = root.AddComponent<LevelsProgressPath>();
            path.progressPathData = progressPathData;
            path.activePointPrefab = (GameObject)Resources.Load("ProgressPath/ActivePoint");
            path.scrollView = scrollRect;
            // This needs the Camera() call at 59; without it Camera.main is null and this line
            // throws.
            path.cameraObject = UnityEngine.Camera.main.transform;
            for (var n = 1; n <= 6; n++)
            {
                // Levels 1 to 6 form a vertical column at x = 0; level n sits at y = 2n, so level
                // 3 is at (0, 6).
                AddLevel(root.transform, n, 0, n * 2);
            }
            // The bonus item carries number 2 and sits off the column at (2, 5), between levels 2
            // and 3.
            AddLevel(root.transform, 2, 2, 5, "Diamonds");
            for (var s = 1; s <= 3; s++)
            {
                Object.Instantiate((GameObject)Resources.Load("ProgressPath/SectionInfo"), root.transform).GetComponent<SectionInfo>().sectionNumber = s;
                // Sections 1 to 3 each get a SectionInfo, but only sections 2 and 3 get a gate.
                if (s > 1)
                {
                    Object.Instantiate((GameObject)Resources.Load("ProgressPath/SectionGate"), root.transform).GetComponent<SectionGate>().sectionNumber = s;
                }
            }
            root.SetActive(true);
            // The ProgressPathScene object is added only after the path root is active.
            new GameObject("ProgressPathScene").AddComponent<ProgressPathScene.ProgressPathScene>();
        }

        public static void LevelPlay()
        {
            Camera();
            new GameObject("GlobalInit").AddComponent<GlobalInit>();
            var instances = new GameObject("InstancesLevelPlay");
            // Both objects are filled while inactive, for the same wake-order reason as in
            // ProgressPath.
            instances.SetActive(false);
            var levelPlay = instances.AddComponent<InstancesLevelPlay>();
            levelPlay.levelSkinData = Resources.Load<LevelSkinCatalogData>("LevelPlay/LevelSkin");
            levelPlay.decorations = Resources.Load<DecorationsCatalogData>("LevelPlay/Decorations");
            instances.SetActive(true);
            var testing = new GameObject("LevelPlayTesting");
            testing.SetActive(false);
            var t = testing.AddComponent<LevelPlayTesting>();
            t.modifierMirrorControlPrefab = Resources.Load<ModifierMirrorControl>("LevelPlay/Modifiers/MirrorControl");
            t.modifierSlowDownPrefab = Resources.Load<ModifierSlowDown>("LevelPlay/Modifiers/SlowDown");
            t.modifierTurboSpeedPrefab = Resources.Load<ModifierTurboSpeed>("LevelPlay/Modifiers/TurboSpeed");
            testing.SetActive(true);
        }

        // Registers every set-up, clears what the game keeps in statics, and loads the scene.
        public static void Load(string scene)
        {
            Host.RegisterScene("Intro", Intro);
            Host.RegisterScene("ProgressPath", ProgressPath);
            Host.RegisterScene("LevelPlay", LevelPlay);
            // The Host.Step at 114 advances one frame after the load request, so callers see the
            // loaded scene once Load returns.
            SceneManager.LoadScene(scene);
            Host.Step();
        }

        public static void PlayLevel(string levelFile)
        {
            // FirstOrDefault leaves loadLevel null when no level in the data has this file, while
            // loadLevelFile is still set.
            LevelLoadingStaticData.loadLevel = progressPathData.levels.FirstOrDefault(l => l.levelFile == levelFile);
            LevelLoadingStaticData.loadLevelFile = levelFile;
            Load("LevelPlay");
        }

        public static T Find<T>() where T : Object
        {
            // Returns null when no active object of type T exists; the tests use this to see
            // whether a dialog has closed.
            return Object.FindObjectOfType<T>();
        }

        // Screen pixel of a world point for the main camera.
        public static Vector3 ScreenOf(Vector2 world)
        {
            var cam = UnityEngine.Camera.main;
            var p = cam.transform.position;
            // Uses an orthographic view that is 2·orthographicSize units tall and that times
            // aspect wide, centred on the camera. With size 5, a 1920×1080 screen and the camera
            // at (0, 0), world (0, 2.5) maps to y = 2.5/10·1080 + 540 = 810 and x = 960.
            return new Vector3((world.x - p.x) / (2f * cam.orthographicSize * cam.aspect) * Screen.width + Screen.width * 0.5f,
                (world.y - p.y) / (2f * cam.orthographicSize) * Screen.height + Screen.height * 0.5f, 0);
        }

        // A mouse swipe from a world point along a world vector, as the player makes it.
        public static void Swipe(Vector2 from, Vector2 along)
        {
            // Presses at the start, moves through the midpoint and the end with the button held,
            // then releases at the end, stepping one frame after each state: four frames in all.
            var a = ScreenOf(from);
            var b = ScreenOf(from + along);
            Host.SetMouse(a, true);
            Host.Step();
            Host.SetMouse((a + b) * 0.5f, true);
            Host.Step();
            Host.SetMouse(b, true);
            Host.Step();
            Host.SetMouse(b, false);
            Host.Step();
        }
    }
}
