// Stand-in for Unity's coroutines and yield instructions: Coroutine, WaitForSeconds(Realtime), WaitForEndOfFrame, WaitForFixedUpdate.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class YieldInstruction
	{
	}

	/// <summary>Waits this many seconds of scaled game time.</summary>
	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float m_Seconds;

		public WaitForSeconds(float seconds)
		{
			m_Seconds = seconds;
		}
	}

	public sealed class WaitForEndOfFrame : YieldInstruction
	{
	}

	public sealed class WaitForFixedUpdate : YieldInstruction
	{
	}

	/// <summary>A yield that waits as long as keepWaiting is true, asked once a frame.</summary>
	public abstract class CustomYieldInstruction : IEnumerator
	{
		public abstract bool keepWaiting { get; }

		public object Current => null;

		public bool MoveNext()
		{
			return keepWaiting;
		}

		public virtual void Reset()
		{
		}
	}

	/// <summary>Waits this many seconds of unscaled game time (it runs on while the game is paused).</summary>
	public class WaitForSecondsRealtime : CustomYieldInstruction
	{
		float m_WaitUntil = -1f;

		public WaitForSecondsRealtime(float time)
		{
			waitTime = time;
		}

		public float waitTime { get; set; }

		public override bool keepWaiting
		{
			get
			{
				if (m_WaitUntil < 0f)
				{
					m_WaitUntil = Time.realtimeSinceStartup + waitTime;
				}
				bool wait = Time.realtimeSinceStartup < m_WaitUntil;
				if (!wait)
				{
					m_WaitUntil = -1f;
				}
				return wait;
			}
		}
	}

	/// <summary>A running routine; yielding it waits until it has finished.</summary>
	public sealed class Coroutine : YieldInstruction
	{
		internal enum Wait
		{
			NextFrame,
			Seconds,
			EndOfFrame,
			FixedUpdate,
			Routine,
			Operation
		}

		internal readonly MonoBehaviour owner;
		readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal Wait wait;
		int yieldFrame;
		double resumeAt;
		Coroutine awaited;
		AsyncOperation operation;
		internal bool done;
		bool running;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine)
		{
			this.owner = owner;
			stack.Push(routine);
		}

		internal void Stop()
		{
			done = true;
			stack.Clear();
			owner.coroutines.Remove(this);
		}

		/// <summary>Whether the routine may go on in this phase of the frame.</summary>
		internal bool Ready(Wait phase)
		{
			if (done || running)
			{
				return false;
			}
			switch (wait)
			{
				case Wait.NextFrame:
					return phase == Wait.NextFrame && Time.frames > yieldFrame;
				case Wait.Seconds:
					return phase == Wait.NextFrame && Time.frames > yieldFrame && Time.scaledClock + 1E-07 >= resumeAt;
				case Wait.Routine:
					return phase == Wait.NextFrame && Time.frames > yieldFrame && awaited.done;
				case Wait.Operation:
					return phase == Wait.NextFrame && Time.frames > yieldFrame && operation.isDone;
				default:
					return phase == wait;
			}
		}

		/// <summary>Runs the routine up to its next yield.</summary>
		internal void Step()
		{
			running = true;
			try
			{
				while (!done)
				{
					if (owner.isDestroyed)
					{
						Stop();
						return;
					}
					IEnumerator top = stack.Peek();
					bool moved;
					try
					{
						moved = top.MoveNext();
					}
					catch (Exception e)
					{
						Debug.LogException(e, owner);
						Stop();
						return;
					}
					if (done)
					{
						return;
					}
					if (!moved)
					{
						stack.Pop();
						if (stack.Count == 0)
						{
							Stop();
							return;
						}
						continue;
					}
					if (!Yielded(top.Current))
					{
						return;
					}
				}
			}
			finally
			{
				running = false;
			}
		}

		// Sets what the routine waits for; true when it goes on at once (a nested routine was pushed).
		bool Yielded(object current)
		{
			yieldFrame = Time.frames;
			if (current is WaitForSeconds seconds)
			{
				wait = Wait.Seconds;
				resumeAt = Time.scaledClock + seconds.m_Seconds;
			}
			else if (current is WaitForEndOfFrame)
			{
				wait = Wait.EndOfFrame;
			}
			else if (current is WaitForFixedUpdate)
			{
				wait = Wait.FixedUpdate;
			}
			else if (current is Coroutine other)
			{
				awaited = other;
				wait = Wait.Routine;
			}
			else if (current is AsyncOperation op)
			{
				operation = op;
				wait = Wait.Operation;
			}
			else if (current is IEnumerator nested)
			{
				stack.Push(nested);
				return true;
			}
			else
			{
				wait = Wait.NextFrame;
			}
			return false;
		}
	}
}
