/*
 * Static fields carry the chosen level across scene loads. GetLoadLevelFile prefers loadLevel's
 * file and falls back to loadLevelFile when loadLevel is null.
 */
#region

using UnityEngine;
using UnityEngine.SceneManagement;

#endregion

public static class LevelLoadingStaticData
{
    public const string cMainSceneName = "ProgressPath";

    public static string mainStartInSelectedLevelId;

    public static MainSceneStartType mainSceneStartType;

    public static string loadLevelFile;

    public static ProgressPathLevel loadLevel;

    internal static string GetLoadLevelFile()
    {
        return loadLevel == null ? loadLevelFile : loadLevel.levelFile;
    }
}
