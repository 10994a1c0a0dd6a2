// Stand-in for the Unity player's host side: registers scenes, runs frames, feeds touches and sends the application's life events.
using System;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	/// <summary>
	/// What the Unity player does around the game: scenes built by registered builders, the frame loop, the touch screen,
	/// pause and quit. Used by the start program and the tests, never by the game itself.
	/// </summary>
	public static class Host
	{
		internal const int DefaultSeed = 1;

		const int FingerId = 0;

		/// <summary>Registers the builder of a scene: it creates that scene's objects with new GameObject(...), AddComponent and field values.</summary>
		/// <param name="name">The scene's name, as SceneManager.LoadScene is given it.</param>
		/// <param name="build">Creates the scene's objects; a behaviour added there is live at once (Awake, OnEnable).</param>
		public static void RegisterScene(string name, Action build)
		{
			SceneManager.Register(name, build);
		}

		/// <summary>Loads the first scene, as the player does at start-up, then runs one frame.</summary>
		public static void LoadFirstScene(string name)
		{
			SceneManager.LoadScene(name);
			Step(1);
		}

		/// <summary>
		/// Runs frames of 1/60 s: pending scene load, Start, FixedUpdate steps, Update, coroutines, LateUpdate,
		/// end-of-frame coroutines, the Destroy queue, then input and time advance.
		/// </summary>
		public static void Step(int frames = 1)
		{
			for (int i = 0; i < frames; i++)
			{
				EngineLoop.RunFrame();
			}
		}

		/// <summary>Runs frames until this many seconds of unscaled game time have passed (waiting works while the game is paused).</summary>
		public static void Wait(float seconds)
		{
			int frames = (int)Math.Ceiling(seconds / Time.FrameStep - 1E-04);
			Step(Math.Max(frames, 0));
		}

		/// <summary>A tap on no UI object: a finger down (Began), Stationary for two frames, then Ended; runs those frames.</summary>
		/// <param name="screenPosition">Where, in pixels; the screen's centre by default.</param>
		public static void Tap(Vector2? screenPosition = null)
		{
			Vector2 p = screenPosition ?? Centre;
			Play(new List<Touch>
			{
				Make(TouchPhase.Began, p),
				Make(TouchPhase.Stationary, p),
				Make(TouchPhase.Stationary, p),
				Make(TouchPhase.Ended, p)
			}, null);
		}

		/// <summary>
		/// A swipe: Began, Moved over four frames to about 400 px away in that direction, then Ended; runs those frames.
		/// It starts from the screen's centre on no UI object, or on the UI object given, at its screen position.
		/// </summary>
		public static void Swipe(Vector2 direction, GameObject uiObject = null)
		{
			Vector2 start = uiObject == null ? Centre : (Vector2)uiObject.transform.position;
			Vector2 offset = direction.normalized * 400f;
			List<Touch> touches = new List<Touch> { Make(TouchPhase.Began, start) };
			const int steps = 4;
			for (int i = 1; i <= steps; i++)
			{
				touches.Add(Make(TouchPhase.Moved, start + offset * (i / (float)steps)));
			}
			touches.Add(Make(TouchPhase.Ended, start + offset));
			Play(touches, uiObject);
		}

		/// <summary>
		/// A press on a UI object, at its screen position: Began, Stationary for two frames, then Ended; runs those frames.
		/// Meanwhile <see cref="PointerTarget"/> names the object for the finger.
		/// </summary>
		public static void Press(GameObject uiObject)
		{
			Vector3 world = uiObject.transform.position;
			Vector2 p = new Vector2(world.x, world.y);
			Play(new List<Touch>
			{
				Make(TouchPhase.Began, p),
				Make(TouchPhase.Stationary, p),
				Make(TouchPhase.Stationary, p),
				Make(TouchPhase.Ended, p)
			}, uiObject);
		}

		/// <summary>The UI object under the finger in this frame (the one being pressed), or null.</summary>
		public static GameObject PointerTarget(int fingerId)
		{
			return Input.Target(fingerId);
		}

		/// <summary>Sends OnApplicationQuit to every live behaviour, then saves the PlayerPrefs.</summary>
		public static void Quit()
		{
			foreach (Behaviour b in LiveBehaviours())
			{
				EngineLoop.Call(b.messages.OnApplicationQuit, b);
			}
			PlayerPrefs.Save();
		}

		/// <summary>Sends OnApplicationPause(paused) to every live behaviour.</summary>
		public static void Pause(bool paused)
		{
			foreach (Behaviour b in LiveBehaviours())
			{
				if (b.messages.OnApplicationPause != null && !b.isDestroyed)
				{
					try
					{
						b.messages.OnApplicationPause(paused);
					}
					catch (Exception e)
					{
						Debug.LogException(e, b);
					}
				}
			}
		}

		/// <summary>Raised at the end of <see cref="Reset"/>: a plug-in that keeps state outside the engine's objects forgets it, as a new process would.</summary>
		public static event Action EngineReset;

		/// <summary>
		/// A fresh engine, for tests: destroys every object (scene and DontDestroyOnLoad), forgets the registered scenes, the loaded
		/// assets and the PlayerPrefs in memory, and resets Time (timeScale 1, fixedDeltaTime 0.02, clocks and frameCount 0), the master volume and the Random seed (a fixed one);
		/// then raises <see cref="EngineReset"/>.
		/// </summary>
		public static void Reset()
		{
			EngineLoop.Reset();
			AssetLoader.Reset();
			SceneManager.Reset();
			PlayerPrefs.Reset();
			Input.Reset();
			Time.Reset();
			AudioListener.volume = 1f;
			Random.InitState(DefaultSeed);
			EngineReset?.Invoke();
		}

		/// <summary>Every live GameObject, roots and children, active or not, in the scene and kept across scene loads.</summary>
		public static IEnumerable<GameObject> SceneObjects()
		{
			List<GameObject> result = new List<GameObject>();
			foreach (GameObject go in EngineLoop.objects)
			{
				if (!go.isDestroyed)
				{
					result.Add(go);
				}
			}
			return result;
		}

		static Vector2 Centre => new Vector2(Screen.width / 2f, Screen.height / 2f);

		static Touch Make(TouchPhase phase, Vector2 position)
		{
			return new Touch { fingerId = FingerId, phase = phase, position = position };
		}

		// Feeds the finger's touches to the coming frames and runs them.
		static void Play(List<Touch> touches, GameObject target)
		{
			Input.Feed(touches, target);
			Step(Input.PendingFrames);
		}

		static List<Behaviour> LiveBehaviours()
		{
			List<Behaviour> result = new List<Behaviour>();
			foreach (Behaviour b in EngineLoop.behaviours)
			{
				if (b.awoken && !b.isDestroyed)
				{
					result.Add(b);
				}
			}
			return result;
		}
	}
}
