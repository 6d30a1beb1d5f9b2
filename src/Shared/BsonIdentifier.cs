/*
 * Wraps one string; only the constructor sets it, other classes may only read it.
 */
namespace Shared
{
    public class BsonIdentifier
    {
        public string value { get; private set; }

        public BsonIdentifier(string value)
        {
            this.value = value;
        }
    }
}
