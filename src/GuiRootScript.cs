/*
 * Keeps this GUI root at x 0, z -5 and the world height of the screen's top edge, and places it
 * again whenever the level reports a camera move.
 */
using Common;
using UnityEngine;

public class GuiRootScript : MonoBehaviour {
    protected void Start() {
        LevelPlayScript.instance.CameraPositionUpdated += () => {
            UpdatePosition();
        };
        UpdatePosition();
    }

    private void UpdatePosition() {
        var topRightRay = Camera.main.ScreenPointToRay(new Vector3(Camera.main.pixelWidth, Camera.main.pixelHeight, 0));
        transform.position = new Vector3(0, topRightRay.origin.y, -5);
    }
}
