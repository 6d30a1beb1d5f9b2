// Stand-in for the Google Play Games plugin (sign-in and leaderboards, not available here): the
// multiplayer invitation type that src/GooglePlayGames/BasicApi/InvitationsReceivedListener.cs names.
// No line reads a member of it.
namespace GooglePlayGames.BasicApi.Multiplayer
{
    public class Invitation
    {
    }
}
