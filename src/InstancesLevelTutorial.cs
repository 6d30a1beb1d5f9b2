using UnityEngine;
using Common;

///<summary>
/// Singleton static instance created in editor.
/// </summary>
public class InstancesLevelTutorial : SingletonMonoBehaviour<InstancesLevelTutorial>
{
}
