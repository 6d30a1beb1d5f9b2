/*
 * Three Flurry enums, all numbered from 0: event record outcomes, log levels rising from None to
 * All, and user gender.
 */
namespace Flurry
{
	public enum EventRecordStatus
	{
		Failed,
		Recorded,
		UniqueCountExceeded,
		ParamsCountExceeded,
		LogCountExceeded,
		LoggingDelayed
	}
}

namespace Flurry
{
	public enum LogLevel
	{
		None,
		CriticalOnly,
		Debug,
		All
	}
}

namespace Flurry
{
	public enum UserGender
	{
		None,
		Male,
		Female
	}
}
