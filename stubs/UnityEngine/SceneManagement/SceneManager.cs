// Stand-in for UnityEngine.SceneManagement: scenes are builders registered by the host; loading one replaces the scene objects.
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
	public struct Scene
	{
		internal Scene(string name)
		{
			this.name = name;
		}

		public string name { get; }
	}

	public static class SceneManager
	{
		static readonly List<KeyValuePair<string, Action>> builders = new List<KeyValuePair<string, Action>>();
		static Scene active = new Scene(string.Empty);
		static string pending;
		static AsyncOperation pendingOperation;

		public static Scene GetActiveScene()
		{
			return active;
		}

		/// <summary>Loads the scene at the end of the current frame (or at the start of the next frame when called between frames).</summary>
		public static void LoadScene(string sceneName)
		{
			if (Find(sceneName) < 0)
			{
				Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings.");
				return;
			}
			pending = sceneName;
			pendingOperation = null;
		}

		/// <summary>Loads the scene at the start of the next frame; the operation is done from then on.</summary>
		public static AsyncOperation LoadSceneAsync(string sceneName)
		{
			if (Find(sceneName) < 0)
			{
				Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings.");
				return null;
			}
			pending = sceneName;
			pendingOperation = new AsyncOperation();
			return pendingOperation;
		}

		static int Find(string sceneName)
		{
			for (int i = 0; i < builders.Count; i++)
			{
				if (builders[i].Key == sceneName)
				{
					return i;
				}
			}
			return -1;
		}

		internal static void Register(string sceneName, Action build)
		{
			int index = Find(sceneName);
			if (index >= 0)
			{
				builders[index] = new KeyValuePair<string, Action>(sceneName, build);
			}
			else
			{
				builders.Add(new KeyValuePair<string, Action>(sceneName, build));
			}
		}

		/// <summary>Runs a requested load: a synchronous one at either point of the frame, an asynchronous one only at the frame's start.</summary>
		internal static void LoadPending(bool frameStart)
		{
			if (pending == null || (!frameStart && pendingOperation != null))
			{
				return;
			}
			string sceneName = pending;
			AsyncOperation operation = pendingOperation;
			pending = null;
			pendingOperation = null;
			Load(sceneName);
			if (operation != null)
			{
				operation.isDone = true;
			}
		}

		/// <summary>Destroys the scene objects (not those kept with DontDestroyOnLoad), then builds the scene.</summary>
		internal static void Load(string sceneName)
		{
			int index = Find(sceneName);
			EngineLoop.DestroyRoots(go => !go.dontDestroyOnLoad);
			active = new Scene(sceneName);
			Time.levelLoadClock = Time.scaledClock;
			try
			{
				builders[index].Value();
			}
			catch (Exception e)
			{
				Debug.LogException(e);
			}
		}

		internal static void Reset()
		{
			builders.Clear();
			active = new Scene(string.Empty);
			pending = null;
			pendingOperation = null;
		}
	}
}
