// Stand-in for the PlayFab client SDK (game backend, not available here): PlayFab.Internal, the base
// class of the result models (the project's own models in src/PlayFab/ClientModels derive from it).
namespace PlayFab.Internal
{
    public class PlayFabResultCommon
    {
    }
}
