// Stand-in for UnityEngine.Input: the touches of the current frame, fed by the Host; no keyboard or mouse.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum TouchPhase
	{
		Began = 0,
		Moved = 1,
		Stationary = 2,
		Ended = 3,
		Canceled = 4
	}

	public struct Touch
	{
		public int fingerId { get; set; }

		public Vector2 position { get; set; }

		public TouchPhase phase { get; set; }
	}

	public static class Input
	{
		// A touch of a coming frame, with the UI object under it (if any).
		internal struct FedTouch
		{
			public Touch touch;
			public GameObject target;
		}

		// The touches of the coming frames, one list per frame; the first is the current frame's.
		static readonly List<List<FedTouch>> frames = new List<List<FedTouch>>();
		static readonly List<FedTouch> none = new List<FedTouch>();

		static List<FedTouch> Current => frames.Count > 0 ? frames[0] : none;

		public static int touchCount => Current.Count;

		public static Touch[] touches
		{
			get
			{
				List<FedTouch> current = Current;
				Touch[] result = new Touch[current.Count];
				for (int i = 0; i < result.Length; i++)
				{
					result[i] = current[i].touch;
				}
				return result;
			}
		}

		public static Touch GetTouch(int index)
		{
			return Current[index].touch;
		}

		/// <summary>True while a finger is down.</summary>
		public static bool anyKey => Current.Count > 0;

		/// <summary>True on the frame a finger went down.</summary>
		public static bool anyKeyDown
		{
			get
			{
				foreach (FedTouch fed in Current)
				{
					if (fed.touch.phase == TouchPhase.Began)
					{
						return true;
					}
				}
				return false;
			}
		}

		internal static GameObject Target(int fingerId)
		{
			foreach (FedTouch fed in Current)
			{
				if (fed.touch.fingerId == fingerId)
				{
					return fed.target;
				}
			}
			return null;
		}

		/// <summary>Adds one finger's touches to the coming frames, starting with the current one.</summary>
		internal static void Feed(IList<Touch> perFrame, GameObject target)
		{
			for (int i = 0; i < perFrame.Count; i++)
			{
				if (i >= frames.Count)
				{
					frames.Add(new List<FedTouch>());
				}
				frames[i].Add(new FedTouch { touch = perFrame[i], target = target });
			}
		}

		internal static int PendingFrames => frames.Count;

		internal static void EndFrame()
		{
			if (frames.Count > 0)
			{
				frames.RemoveAt(0);
			}
		}

		internal static void Reset()
		{
			frames.Clear();
		}
	}
}
