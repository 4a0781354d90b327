// Stand-in for the Facebook SDK for Unity (namespace Facebook.Unity): FB, FB.Mobile, AccessToken,
// AppEventName, the result interfaces and delegates, HttpMethod, OGActionType.
// Nobody can sign in here: Init marks the SDK initialized and calls back, nobody is ever logged in,
// login and app requests answer "cancelled", Graph calls answer an error, and app events and
// purchases are recorded in memory.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Facebook.Unity
{
	public delegate void InitDelegate();

	public delegate void HideUnityDelegate(bool isUnityShown);

	public delegate void FacebookDelegate<T>(T result) where T : IResult;

	public enum HttpMethod
	{
		GET,
		POST
	}

	public enum OGActionType
	{
	}

	public interface IResult
	{
		string Error { get; }

		string RawResult { get; }
	}

	public interface ILoginResult : IResult
	{
	}

	public interface IGraphResult : IResult
	{
	}

	public interface IAppRequestResult : IResult
	{
	}

	public interface IAppInviteResult : IResult
	{
	}

	public static class AppEventName
	{
		public const string AchievedLevel = "fb_mobile_level_achieved";
		public const string CompletedRegistration = "fb_mobile_complete_registration";
		public const string CompletedTutorial = "fb_mobile_tutorial_completion";
		public const string SpentCredits = "fb_mobile_spent_credits";
	}

	public class AccessToken
	{
		public IEnumerable<string> Permissions { get; private set; }

		/// <summary>
		/// Nobody is logged in, so there is no token.
		/// </summary>
		public static AccessToken CurrentAccessToken
		{
			get { return null; }
		}
	}

	public sealed class FB : ScriptableObject
	{
		/// <summary>
		/// One logged app event or purchase, as the game sent it.
		/// </summary>
		internal sealed class LoggedEvent
		{
			public string Name;
			public float? Value;
			public string Currency;
			public Dictionary<string, object> Parameters;
		}

		internal static readonly List<LoggedEvent> LoggedEvents = new List<LoggedEvent>();
		internal static int ActivateCount;

		private static bool initialized;

		public static bool IsInitialized
		{
			get { return initialized; }
		}

		public static bool IsLoggedIn
		{
			get { return false; }
		}

		/// <summary>
		/// Init never calls onHideUnity and ignores authResponse in this stub, unlike the SDK,
		/// which calls onHideUnity when its own screens hide or show the game.
		/// </summary>
		public static void Init(InitDelegate onInitComplete = null, HideUnityDelegate onHideUnity = null, string authResponse = null)
		{
			initialized = true;
			if (onInitComplete != null)
				onInitComplete();
		}

		public static void ActivateApp()
		{
			// ActivateApp only counts its calls here, where the SDK logs an app activation event.
			ActivateCount++;
		}

		public static void LogInWithReadPermissions(IEnumerable<string> permissions = null, FacebookDelegate<ILoginResult> callback = null)
		{
			Answer(callback, Result.Cancelled());
		}

		public static void LogInWithPublishPermissions(IEnumerable<string> permissions = null, FacebookDelegate<ILoginResult> callback = null)
		{
			Answer(callback, Result.Cancelled());
		}

		/// <summary>
		/// LogOut does nothing in this stub, unlike the SDK, which clears the current access token.
		/// </summary>
		public static void LogOut()
		{
		}

		public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback = null, IDictionary<string, string> formData = null)
		{
			Answer(callback, Result.Failed("Graph request " + method + " " + query + " refused: not logged in"));
		}

		public static void AppRequest(string message, IEnumerable<string> to = null, IEnumerable<object> filters = null, IEnumerable<string> excludeIds = null, int? maxRecipients = null, string data = "", string title = "", FacebookDelegate<IAppRequestResult> callback = null)
		{
			Answer(callback, Result.Cancelled());
		}

		public static void AppRequest(string message, OGActionType actionType, string objectId, IEnumerable<object> filters = null, IEnumerable<string> excludeIds = null, int? maxRecipients = null, string data = "", string title = "", FacebookDelegate<IAppRequestResult> callback = null)
		{
			Answer(callback, Result.Cancelled());
		}

		public static void AppRequest(string message, OGActionType actionType, string objectId, IEnumerable<string> to, string data = "", string title = "", FacebookDelegate<IAppRequestResult> callback = null)
		{
			Answer(callback, Result.Cancelled());
		}

		public static void LogAppEvent(string logEvent, float? valueToSum = null, Dictionary<string, object> parameters = null)
		{
			LoggedEvents.Add(new LoggedEvent { Name = logEvent, Value = valueToSum, Parameters = parameters });
		}

		public static void LogPurchase(float logPurchase, string currency = null, Dictionary<string, object> parameters = null)
		{
			LoggedEvents.Add(new LoggedEvent { Name = "purchase", Value = logPurchase, Currency = currency, Parameters = parameters });
		}

		/// <summary>
		/// Each callback runs at once, before the calling method returns, where the SDK answers
		/// only after its dialog closes or its request returns.
		/// </summary>
		private static void Answer<T>(FacebookDelegate<T> callback, Result result) where T : IResult
		{
			if (callback != null)
				callback((T)(IResult)result);
		}

		public sealed class Mobile
		{
			public static void AppInvite(Uri appLinkUrl, Uri previewImageUrl = null, FacebookDelegate<IAppInviteResult> callback = null)
			{
				Answer(callback, Result.Cancelled());
			}
		}

		/// <summary>
		/// The answer handed to every callback: either cancelled by the user (no error) or an error.
		/// </summary>
		private sealed class Result : ILoginResult, IGraphResult, IAppRequestResult, IAppInviteResult
		{
			public string Error { get; private set; }

			public string RawResult { get; private set; }

			public static Result Cancelled()
			{
				return new Result { RawResult = "{\"cancelled\":true}" };
			}

			public static Result Failed(string error)
			{
				return new Result { Error = error, RawResult = "{\"error\":{\"message\":\"" + error + "\"}}" };
			}
		}
	}
}
