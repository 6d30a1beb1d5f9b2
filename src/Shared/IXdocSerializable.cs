namespace Shared
{
    public interface IXdocSerializable
    {
        /// <summary>
        /// Save and load must use the same XdocObject layout to round-trip.
        /// </summary>
        void SaveToXdoc(XdocObject xdocObject);

        void LoadFromXdoc(XdocObject xdocObject);
    }
}
