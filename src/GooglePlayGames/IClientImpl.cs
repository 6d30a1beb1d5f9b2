/*
 * Internal factory for a PlatformConfiguration and a TokenClient, with an optional reset.
 */
using GooglePlayGames.Native.PInvoke;

namespace GooglePlayGames
{
	internal interface IClientImpl
	{
		PlatformConfiguration CreatePlatformConfiguration();

		TokenClient CreateTokenClient(bool reset);
	}
}
