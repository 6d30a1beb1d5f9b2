using UnityEngine;
using Common;

///<summary>
/// Singleton static instance created in editor.
/// </summary>
public class InstancesProgressPath : SingletonMonoBehaviour<InstancesProgressPath>
{
    public ProgressPathData progressPathDataInstance;
    /// <summary>
    /// Shared path data assigned in the editor, read through the singleton instance.
    /// </summary>
    public static ProgressPathData progressPathData
    {
        get { return instance.progressPathDataInstance; }
    }
}
