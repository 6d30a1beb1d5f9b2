/*
 * Holds the level skin catalog data and builds the gameplay scene from its prefabs. Awake wraps
 * the assigned skin data in a LevelSkinCatalog, which is then exposed statically.
 * CreateGamePlayObjects sets the tutorial flag and finds the camera controller. Depending on its
 * flags it then instantiates the background, star field, active point and GUI objects under a
 * shared "LevelPlay" root, which is found or created lazily. levelPlayCanvas instantiates its
 * canvas only once, on first access.
 */
#region

using System;
using Common;
using Shared;
using UnityEngine;
using UnityEngine.Analytics;

#endregion

public class InstancesLevelPlay : SingletonMonoBehaviour<InstancesLevelPlay>
{
    public DecorationsCatalogData decorations;

    public LevelSkinCatalogData levelSkinData;

    LevelSkinCatalog _levelSkinCatalog;

    GameObject _goLevelPlayRoot;

    GameObject _goGuiRoot;

    CameraController _cameraController;

    protected void Awake()
    {
        // levelSkin reads instance.levelSkinData through the static property, so the singleton
        // must already resolve to this object here. A skin that is not assigned fails at startup
        // rather than at the first prefab use.
        if (levelSkin == null)
        {
            throw new Exception("LevelObjects is not defined!");
        }
        _levelSkinCatalog = new LevelSkinCatalog(levelSkin);
    }

    public static LevelSkinCatalogData levelSkin
    {
        get { return instance.levelSkinData; }
    }

    internal static LevelSkinCatalog levelSkinCatalog
    {
        get { return instance._levelSkinCatalog; }
    }

    /// <summary>
    /// Safe to repeat: it reuses a scene object named "LevelPlay" if one exists, adds each script
    /// only when it is missing, and does nothing once the field is cached. Each branch of
    /// CreateGamePlayObjects calls it, so any flag combination gets a root.
    /// </summary>
    void CreateEnvironmentRoot()
    {
        if (_goLevelPlayRoot == null)
        {
            _goLevelPlayRoot = GameObject.Find("LevelPlay");
            if (_goLevelPlayRoot == null)
            {
                _goLevelPlayRoot = new GameObject("LevelPlay");
            }
            if (_goLevelPlayRoot.GetComponent<TouchController>() == null)
            {
                _goLevelPlayRoot.AddComponent<TouchController>();
            }
            if (_goLevelPlayRoot.GetComponent<LevelPlayScript>() == null)
            {
                _goLevelPlayRoot.AddComponent<LevelPlayScript>();
            }
            
            _goLevelPlayRoot.transform.localPosition = Vector3.zero;
        }
    }

    /// <summary>
    /// Needs CreateEnvironmentRoot to have run first, because it parents itself to
    /// _goLevelPlayRoot.
    /// </summary>
    void CreateGuiRoot()
    {
        if (_goGuiRoot == null)
        {
            _goGuiRoot = new GameObject("GuiRoot");
            _goGuiRoot.transform.SetParent(_goLevelPlayRoot.transform);
            _goGuiRoot.transform.localPosition = Vector3.zero;
        }
    }

    /// <summary>
    /// Static, so the value from the last CreateGamePlayObjects call stays readable by other code
    /// until the next call.
    /// </summary>
    public static bool isTutorial { get; set; }

    public void CreateGamePlayObjects(bool createEnvironment = true, 
        bool createPlayerPointController = true, 
        bool guiEnabled = true, 
        bool debugEnabled = false, bool aIsTutorial = false)
    {   
        isTutorial = aIsTutorial;
        
        // May be null. In that case the star field is left without a parent and the offset below
        // applies in world space.
        _cameraController = FindObjectOfType<CameraController>();
        
        if (createEnvironment)
        {
            CreateEnvironmentRoot();
            
            GameObject goBackgroundBase = (GameObject) Instantiate(levelSkin.backgroundBasePrefab);
            
            goBackgroundBase.transform.SetParent(_goLevelPlayRoot.transform);
            goBackgroundBase.transform.localPosition = Vector3.zero;
            
            if (!isTutorial)
            {
                GameObject goStarField = (GameObject) Instantiate(levelSkin.starFieldPrefab);
                
                if (_cameraController != null)
                {
                    goStarField.transform.SetParent(_cameraController.transform);
                }
                
                // When parented, this offset is relative to the camera controller's transform, so
                // the star field follows the camera.
                goStarField.transform.localPosition = new Vector3(0, 23, -4);
                goStarField.transform.localRotation = Quaternion.LookRotation(new Vector3(0, -90, 0));
            }
        }

        if (debugEnabled && Debug.isDebugBuild)
        {
            gameObject.AddComponent<ShowFpsGuiScript>();
        }

        if (createPlayerPointController)
        {
            CreateEnvironmentRoot();
            
            var goActivePoint = (GameObject) Instantiate(levelSkin.activePointPrefab);
            goActivePoint.transform.SetParent(_goLevelPlayRoot.transform);
            goActivePoint.transform.localPosition = new Vector3(0, 0, -1);
        }

        if (guiEnabled)
        {
            CreateEnvironmentRoot();
            CreateGuiRoot();

            // In a tutorial only the info canvas is skipped; GuiRootScript and
            // GuiNotificationManager are still added to the GUI root.
            if (!isTutorial)
            {
                LevelPlayInfoCanvas levelPlayInfoCanvas = ((GameObject) Instantiate(levelSkin.levelPlayInfoCanvasPrefab.gameObject)).GetComponent<LevelPlayInfoCanvas>();
                levelPlayInfoCanvas.transform.SetParent(_goGuiRoot.transform);
                levelPlayInfoCanvas.transform.localPosition = Vector3.zero;
                levelPlayInfoCanvas.SetCamera();
            }

            _goGuiRoot.AddComponent<GuiRootScript>();

            _goGuiRoot.AddComponent<GuiNotificationManager>();
        }
        
        // CreateEnvironmentRoot runs first so the root is sure to carry a TouchController.
        // FindObjectOfType returns the first one found, and that one is disabled to block touch
        // input.
        if (isTutorial)
        {
            CreateEnvironmentRoot();
            var touchController = GameObject.FindObjectOfType<TouchController>();
            touchController.enabled = false;
        }  
        
    }

    LevelPlayCanvas _levelPlayCanvas;
    /// <summary>
    /// Created lazily on first access and cached, but not parented to any root. If the object is
    /// destroyed, Unity's null comparison makes the next access instantiate a new one.
    /// </summary>
    public LevelPlayCanvas levelPlayCanvas
    {
        get
        {
            if (_levelPlayCanvas == null)
            {
                _levelPlayCanvas = ((GameObject) Instantiate(levelSkin.levelPlayCanvasPrefab.gameObject)).GetComponent<LevelPlayCanvas>();
            }
            return _levelPlayCanvas;
        }
    }
    
   
    
}
