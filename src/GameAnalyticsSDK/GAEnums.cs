/*
 * GameAnalyticsSDK enums; four of them start at 1, so a zero default names no member.
 * GAPlatformSignUp lacks GAPlatform's None, so iOS is 0 there but 1 in GAPlatform.
 */
namespace GameAnalyticsSDK
{
	public enum GAErrorSeverity
	{
		Debug = 1,
		Info,
		Warning,
		Error,
		Critical
	}
}

namespace GameAnalyticsSDK
{
	public enum GAGender
	{
		Male = 1,
		Female
	}
}

namespace GameAnalyticsSDK
{
	public enum GAPlatform
	{
		None,
		iOS,
		Android
	}
}

namespace GameAnalyticsSDK
{
	public enum GAPlatformSignUp
	{
		iOS,
		Android
	}
}

namespace GameAnalyticsSDK
{
	public enum GAProgressionStatus
	{
		Start = 1,
		Complete,
		Fail
	}
}

namespace GameAnalyticsSDK
{
	public enum GAResourceFlowType
	{
		Source = 1,
		Sink
	}
}
