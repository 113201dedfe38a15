// Stand-in for Prime31's Facebook plug-in, a sign-in service that is not rebuilt here. Login opens a
// session for the stand-in user that the example's setting names; with none set, login fails. getMe
// answers that user, the profile picture is a blank texture, and the share dialog succeeds and keeps
// what it was given.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Prime31 {
	public enum FacebookSessionLoginBehavior { SSO_WITH_FALLBACK, SSO_ONLY, SUPPRESS_SSO, SSO_AND_WEBVIEW }

	public class P31Error {
		public string message;
	}

	public class FacebookMeResult {
		public string id;
		public string name;
	}

	public static class Utils {
		public static void logObject(object o) { Console.WriteLine(o); }
	}

	public static class FacebookManager {
		public static event Action sessionOpenedEvent;
		public static event Action<P31Error> loginFailedEvent;
		public static event Action<string> shareDialogSucceededEvent;

		internal static void SessionOpened() { sessionOpenedEvent?.Invoke(); }
		internal static void LoginFailed(string message) { loginFailedEvent?.Invoke(new P31Error { message = message }); }
		internal static void Shared(string postId) { shareDialogSucceededEvent?.Invoke(postId); }
	}

	public static class FacebookAndroid {
		/// <summary>The stand-in user's full name; null when the setting names none.</summary>
		public static string user;
		/// <summary>What the last share dialog was given.</summary>
		public static Dictionary<string, object> shared;
		static bool session;

		static FacebookAndroid() { Engine.onReset += () => { session = false; shared = null; }; }

		public static void init(bool printDebug) { }
		public static bool isSessionValid() { return session; }
		public static void setSessionLoginBehavior(FacebookSessionLoginBehavior behavior) { }
		public static void loginWithReadPermissions(string[] permissions) { }

		public static void login() {
			if (user == null) { FacebookManager.LoginFailed("No Facebook user to log in"); return; }
			session = true;
			FacebookManager.SessionOpened();
		}

		public static void showFacebookShareDialog(Dictionary<string, object> parameters) {
			shared = parameters;
			FacebookManager.Shared("post" + parameters.Count);
		}
	}

	public class Facebook {
		public static Facebook instance = new Facebook();

		public void getMe(Action<string, FacebookMeResult> completionHandler) {
			completionHandler(null, new FacebookMeResult { id = "1", name = FacebookAndroid.user });
		}

		public void fetchProfileImageForUserId(string userId, Action<Texture2D> completionHandler) {
			completionHandler(new Texture2D(50, 50));
		}
	}
}
