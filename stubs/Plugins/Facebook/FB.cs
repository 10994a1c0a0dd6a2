// Stand-in for the Facebook SDK's FB: a plain local social service. Logging in succeeds as one local player with
// no friends, and the login is kept on the device (FacebookLogin in Application.persistentDataPath) until LogOut;
// the scores that player posts are kept in Facebook.json beside it. Pictures and app invites answer with an error.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Facebook.Unity
{
	public static class FB
	{
		const string PlayerId = "1";
		const string PlayerName = "Player";

		static FacebookGameObject sdk;

		public static bool IsInitialized
		{
			get { return sdk != null; }
		}

		public static bool IsLoggedIn
		{
			get { return sdk != null && File.Exists(LoginPath); }
		}

		static string LoginPath
		{
			get { return Path.Combine(Application.persistentDataPath, "FacebookLogin"); }
		}

		static string ScoresPath
		{
			get { return Path.Combine(Application.persistentDataPath, "Facebook.json"); }
		}

		public static void Init(InitDelegate onInitComplete)
		{
			GameObject host = new GameObject("FacebookGameObject");
			Object.DontDestroyOnLoad(host);
			sdk = host.AddComponent<FacebookGameObject>();
			onInitComplete?.Invoke();
		}

		/// <summary>
		/// Does nothing in this stub, unlike the SDK, which logs an app activation event.
		/// </summary>
		public static void ActivateApp()
		{
		}

		/// <summary>
		/// In this stub the permissions are ignored and no login dialog is shown, so the user
		/// cannot cancel as they can with the SDK.
		/// </summary>
		public static void LogInWithReadPermissions(IEnumerable<string> permissions, FacebookDelegate<ILoginResult> callback)
		{
			LogIn(callback);
		}

		public static void LogInWithPublishPermissions(IEnumerable<string> permissions, FacebookDelegate<ILoginResult> callback)
		{
			LogIn(callback);
		}

		public static void LogOut()
		{
			File.Delete(LoginPath);
		}

		public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback, IDictionary<string, string> formData = null)
		{
			string path = query.Split('?')[0];
			FacebookResult result;
			if (method == HttpMethod.GET && path == "/me")
			{
				result = new FacebookResult(new Dictionary<string, object> { { "name", PlayerName }, { "id", PlayerId } });
			}
			else if (method == HttpMethod.GET && path == "/app/scores")
			{
				result = new FacebookResult(new Dictionary<string, object> { { "data", KeptScores() } });
			}
			else if (method == HttpMethod.POST && path == "/me/scores")
			{
				File.WriteAllText(ScoresPath, JsonSerializer.Serialize(new Dictionary<string, long> { { PlayerId, long.Parse(formData["score"]) } }));
				result = new FacebookResult(new Dictionary<string, object> { { "success", true } });
			}
			else
			{
				result = FacebookResult.Failed("No answer for " + method + " " + query);
			}
			callback?.Invoke(result);
		}

		static List<object> KeptScores()
		{
			List<object> scores = new List<object>();
			if (File.Exists(ScoresPath))
			{
				foreach (KeyValuePair<string, long> score in JsonSerializer.Deserialize<Dictionary<string, long>>(File.ReadAllText(ScoresPath)))
				{
					Dictionary<string, object> user = new Dictionary<string, object> { { "name", PlayerName }, { "id", score.Key } };
					scores.Add(new Dictionary<string, object> { { "score", score.Value }, { "user", user } });
				}
			}
			return scores;
		}

		static void LogIn(FacebookDelegate<ILoginResult> callback)
		{
			File.WriteAllText(LoginPath, PlayerId);
			callback?.Invoke(new FacebookResult(new Dictionary<string, object> { { "user_id", PlayerId } }));
		}

		public static class Mobile
		{
			public static void AppInvite(Uri appLinkUrl, Uri previewImageUrl, FacebookDelegate<IAppInviteResult> callback)
			{
				callback?.Invoke(FacebookResult.Failed("App invites are not available."));
			}
		}
	}
}
