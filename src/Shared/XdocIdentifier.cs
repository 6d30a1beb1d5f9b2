namespace Shared
{
    /// <summary>
    /// Only the constructor sets value, so it never changes afterwards.
    /// </summary>
    public class XdocIdentifier
    {
        public string value { get; private set; }

        public XdocIdentifier(string value)
        {
            this.value = value;
        }
    }
}
