/*
 * Binds this canvas to the shared UI camera when SetCamera is called.
 */
using Common;
using UnityEngine;

public class LevelPlayInfoCanvas : MonoBehaviour
{
    #region unity events

    public void SetCamera()
    {
        GetComponent<Canvas>().worldCamera = GlobalManager.GetUiCamera();
    }

    #endregion
}
