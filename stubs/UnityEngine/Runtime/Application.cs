// Stand-in for UnityEngine.Application: an Android player whose data folder is named by WILDCITY_DATA.
using System;
using System.IO;

namespace UnityEngine
{
	public enum RuntimePlatform
	{
		Android = 11
	}

	public static class Application
	{
		/// <summary>The folder named by the environment variable WILDCITY_DATA (default: .wildcity in the working folder), created if missing.</summary>
		public static string persistentDataPath
		{
			get
			{
				string path = Environment.GetEnvironmentVariable("WILDCITY_DATA");
				if (string.IsNullOrEmpty(path))
				{
					path = Path.Combine(Directory.GetCurrentDirectory(), ".wildcity");
				}
				path = Path.GetFullPath(path);
				Directory.CreateDirectory(path);
				return path;
			}
		}

		public static RuntimePlatform platform => RuntimePlatform.Android;

		public static bool isPlaying => true;

		public static int targetFrameRate { get; set; } = -1;

		public static void OpenURL(string url)
		{
			Debug.Log("OpenURL: " + url);
		}
	}
}
