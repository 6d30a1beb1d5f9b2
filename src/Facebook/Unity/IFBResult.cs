/*
 * Facebook.Unity result interfaces: IResult holds the shared error, raw text, parsed dictionary
 * and cancel flag. Every other interface here extends IResult with the few fields of one call
 * kind, such as an AccessToken, app link URLs, request recipients, a graph list and Texture2D, or
 * a group or post id.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Facebook.Unity
{
	public interface IAccessTokenRefreshResult : IResult
	{
		AccessToken AccessToken { get; }
	}
}

namespace Facebook.Unity
{
	public interface IAppLinkResult : IResult
	{
		string Url { get; }

		string TargetUrl { get; }

		string Ref { get; }

		IDictionary<string, object> Extras { get; }
	}
}

namespace Facebook.Unity
{
	public interface IAppRequestResult : IResult
	{
		string RequestID { get; }

		IEnumerable<string> To { get; }
	}
}

namespace Facebook.Unity
{
	public interface IGraphResult : IResult
	{
		IList<object> ResultList { get; }

		Texture2D Texture { get; }
	}
}

namespace Facebook.Unity
{
	public interface IGroupCreateResult : IResult
	{
		string GroupId { get; }
	}
}

namespace Facebook.Unity
{
	/// <summary>
	/// Internal-only result variant that adds a CallbackId.
	/// </summary>
	internal interface IInternalResult : IResult
	{
		string CallbackId { get; }
	}
}

namespace Facebook.Unity
{
	public interface ILoginResult : IResult
	{
		AccessToken AccessToken { get; }
	}
}

namespace Facebook.Unity
{
	public interface IResult
	{
		string Error { get; }

		IDictionary<string, object> ResultDictionary { get; }

		string RawResult { get; }

		bool Cancelled { get; }
	}
}

namespace Facebook.Unity
{
	public interface IShareResult : IResult
	{
		string PostId { get; }
	}
}
