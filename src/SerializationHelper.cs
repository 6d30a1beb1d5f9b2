/*
 * Saves and restores a transform's 2D layout under fixed BSON keys: world x and y position, local
 * z rotation, and local x and y scale.
 */
using Shared;

public class SerializationHelper
{
    public static void SaveToBsonBasicLayout(UnityEngine.Transform transform, BsonObject bsonObject)
    {
        bsonObject["transform.position"] = (BsonValue)(UnityEngine.Vector2)transform.position;
        bsonObject["transform.rotation.z"] = (BsonValue)transform.localRotation.eulerAngles.z;
        bsonObject["transform.scale"] = (BsonValue)(UnityEngine.Vector2)transform.localScale;
    }

    public static void LoadFromBsonBasicLayout(UnityEngine.Transform transform, BsonObject bsonObject)
    {
        var posXY = (UnityEngine.Vector2)bsonObject["transform.position"];
        // Loading keeps the current z position, clears the x and y rotation, and sets the z scale
        // to 1.
        transform.position = new UnityEngine.Vector3(posXY.x, posXY.y, transform.position.z);

        var rotationZ = (float)bsonObject["transform.rotation.z"];
        transform.localRotation = UnityEngine.Quaternion.Euler(0, 0, rotationZ);

        var scaleXY = (UnityEngine.Vector2)bsonObject["transform.scale"];
        transform.localScale = new UnityEngine.Vector3(scaleXY.x, scaleXY.y, 1);
    }
}
