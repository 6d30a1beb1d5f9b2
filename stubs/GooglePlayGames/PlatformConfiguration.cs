// Stand-in for the Google Play Games plugin (sign-in and leaderboards, not available here): the
// native platform configuration type that src/GooglePlayGames/IClientImpl.cs names. No line reads a
// member of it.
namespace GooglePlayGames.Native.PInvoke
{
    public class PlatformConfiguration
    {
    }
}
