/*
 * Lets a type save its state to, and load it from, a BsonObject.
 */
namespace Shared
{
    public interface IBsonSerializable
    {
        void SaveToBson(BsonObject bsonObject);

        void LoadFromBson(BsonObject bsonObject);
    }
}
