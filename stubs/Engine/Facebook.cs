// Stand-in for the Facebook SDK (Facebook.Unity), a sign-in service that cannot be had here: its dialogs
// answer from the settings FB_USER_ID and FB_USER_NAME (the account that logs in) and FB_INVITE_TO (the
// friends picked, comma-separated); unset, the dialog is cancelled.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Facebook.Unity {
	public enum HttpMethod { GET }

	public class AccessToken {
		public string UserId;
	}

	public class FacebookResult {
		public bool Cancelled;
		public string Error;
		public IDictionary<string, object> ResultDictionary = new Dictionary<string, object>();
		public IEnumerable<string> To;
		public AccessToken AccessToken;
	}

	public static class FB {
		public static bool IsLoggedIn { get; private set; }

		public static void Init(Action onInitComplete) { onInitComplete(); }

		public static void LogInWithReadPermissions(IEnumerable<string> permissions, Action<FacebookResult> callback) {
			string userId = Environment.GetEnvironmentVariable("FB_USER_ID");
			IsLoggedIn = !string.IsNullOrEmpty(userId);
			callback(IsLoggedIn ? new FacebookResult { AccessToken = new AccessToken { UserId = userId } } : new FacebookResult { Cancelled = true });
		}

		// Answers the logged-in user's id and name, whatever fields the query names.
		public static void API(string query, HttpMethod method, Action<FacebookResult> callback) {
			callback(new FacebookResult { ResultDictionary = { ["id"] = Environment.GetEnvironmentVariable("FB_USER_ID"), ["name"] = Environment.GetEnvironmentVariable("FB_USER_NAME") ?? "" } });
		}

		public static void AppRequest(string message, IEnumerable<string> to, IEnumerable<object> filters, IEnumerable<string> excludeIds, int? maxRecipients, string data, string title, Action<FacebookResult> callback) {
			var picked = (Environment.GetEnvironmentVariable("FB_INVITE_TO") ?? "").Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries).Take(maxRecipients ?? int.MaxValue).ToList();
			callback(picked.Count == 0 ? new FacebookResult { Cancelled = true } : new FacebookResult { To = picked, ResultDictionary = { ["to"] = string.Join(",", picked) } });
		}

		public static void FeedShare(string toId, Uri link, string linkName, string linkCaption, string linkDescription, Uri picture, string mediaSource, Action<FacebookResult> callback) {
			Console.WriteLine("[Facebook] posted " + link);
			callback(new FacebookResult { ResultDictionary = { ["postId"] = Guid.NewGuid().ToString() } });
		}
	}
}
