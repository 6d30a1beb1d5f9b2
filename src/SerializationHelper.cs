using Shared;

public class SerializationHelper
{
    public static void SaveToXdocBasicLayout(UnityEngine.Transform transform, XdocObject xdocObject)
    {
        // Only x and y are stored; on load, z keeps its current scene value.
        xdocObject["transform.position"] = (XdocValue)(UnityEngine.Vector2)transform.position;
        xdocObject["transform.rotation.z"] = (XdocValue)transform.localRotation.eulerAngles.z;
        xdocObject["transform.scale"] = (XdocValue)(UnityEngine.Vector2)transform.localScale;
    }

    public static void LoadFromXdocBasicLayout(UnityEngine.Transform transform, XdocObject xdocObject)
    {
        var posXY = (UnityEngine.Vector2)xdocObject["transform.position"];
        transform.position = new UnityEngine.Vector3(posXY.x, posXY.y, transform.position.z);

        var rotationZ = (float)xdocObject["transform.rotation.z"];
        // Only the z rotation is kept. X and y rotation are reset to zero and the z scale is reset
        // to 1.
        transform.localRotation = UnityEngine.Quaternion.Euler(0, 0, rotationZ);

        var scaleXY = (UnityEngine.Vector2)xdocObject["transform.scale"];
        transform.localScale = new UnityEngine.Vector3(scaleXY.x, scaleXY.y, 1);
    }
}
