// Stand-in for the Facebook SDK for Unity (sign-in and social, not available here): the callback
// handler interface that src/Facebook/Unity/Mobile/IMobileFacebookCallbackHandler.cs extends. No line
// calls a member of it.
namespace Facebook.Unity
{
    public interface IFacebookCallbackHandler
    {
    }
}
