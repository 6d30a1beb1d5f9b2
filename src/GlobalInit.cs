/*
 * Runs GlobalManager.InstanceInit from Unity's Awake when this object loads.
 */
using UnityEngine;

public class GlobalInit : MonoBehaviour
{

    protected void Awake()
    {
        GlobalManager.InstanceInit();
    }
}
