// Stand-in for the Facebook SDK (Facebook.Unity), a sign-in and share service that cannot be had here:
// log-in always succeeds, and a share prints what it would post and answers with no error.
using System;
using System.Collections.Generic;

namespace Facebook.Unity
{
	public delegate void FacebookDelegate<T>(T result);

	public interface IResult
	{
		string Error { get; }
		bool Cancelled { get; }
	}

	public interface ILoginResult : IResult { }

	public interface IShareResult : IResult { }

	class Result : ILoginResult, IShareResult
	{
		public string Error => null;
		public bool Cancelled => false;
	}

	public static class FB
	{
		public static bool IsInitialized { get; private set; }
		public static bool IsLoggedIn { get; private set; }

		public static void Init(Action onInitComplete, Action<bool> onHideUnity)
		{
			IsInitialized = true;
			onInitComplete();
		}

		public static void ActivateApp() { }

		public static void LogInWithReadPermissions(IEnumerable<string> permissions, FacebookDelegate<ILoginResult> callback)
		{
			IsLoggedIn = true;
			callback(new Result());
		}

		public static void ShareLink(Uri contentURL, string contentTitle, string contentDescription, Uri photoURL, FacebookDelegate<IShareResult> callback)
		{
			Console.WriteLine("Facebook share: " + contentURL + " | " + contentTitle + " | " + contentDescription + " | " + photoURL);
			callback(new Result());
		}
	}
}
