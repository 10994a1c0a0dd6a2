// Stand-in for the Facebook SDK's results: a parsed answer, or an error.
using System.Collections.Generic;
using System.Text.Json;
using UnityEngine;

namespace Facebook.Unity
{
	sealed class FacebookResult : IGraphResult, ILoginResult, IAppInviteResult
	{
		public IDictionary<string, object> ResultDictionary { get; }
		public string Error { get; }
		/// <summary>
		/// Fixed at false here. In the SDK, results set Cancelled when the user cancels.
		/// </summary>
		public bool Cancelled { get { return false; } }
		public string RawResult { get; }
		public Texture2D Texture { get { return null; } }

		public FacebookResult(Dictionary<string, object> answer, string error = null)
		{
			ResultDictionary = answer;
			Error = error;
			RawResult = JsonSerializer.Serialize(answer);
		}

		public static FacebookResult Failed(string error)
		{
			return new FacebookResult(new Dictionary<string, object> { { "error", error } }, error);
		}
	}
}
