/*
 * Facebook.Unity delegates and enums: a result callback limited to IResult types, init and
 * Unity-shown callbacks, and values for platform, HTTP method, OGActionType and share dialog mode.
 */
using UnityEngine;

namespace Facebook.Unity
{
	public delegate void FacebookDelegate<T>(T result) where T : IResult;
}

namespace Facebook.Unity
{
	public enum FacebookUnityPlatform
	{
		Unknown,
		Android,
		IOS,
		WebGL,
		WebPlayer
	}
}

namespace Facebook.Unity
{
	public delegate void HideUnityDelegate(bool isUnityShown);
}

namespace Facebook.Unity
{
	public enum HttpMethod
	{
		GET,
		POST,
		DELETE
	}
}

namespace Facebook.Unity
{
	public delegate void InitDelegate();
}

namespace Facebook.Unity
{
	public enum OGActionType
	{
		SEND,
		ASKFOR,
		TURN
	}
}

namespace Facebook.Unity
{
	public enum ShareDialogMode
	{
		AUTOMATIC,
		NATIVE,
		WEB,
		FEED
	}
}
