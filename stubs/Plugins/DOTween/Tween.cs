// Stand-in for DOTween's Tween: something that plays over time on the frame loop until it completes or is killed.
using UnityEngine;

namespace DG.Tweening
{
	public abstract class Tween
	{
		internal readonly Object target;
		internal readonly bool hasTarget;
		internal float duration;
		internal bool isIndependentUpdate;
		internal bool isSequenced;
		internal TweenCallback onComplete;
		internal bool started;
		internal bool completed;
		internal bool killed;
		private float _elapsed;

		protected Tween(Object target, float duration)
		{
			this.target = target;
			hasTarget = !ReferenceEquals(target, null);
			this.duration = duration;
			DOTween.Register(this);
		}

		/// <summary>The whole playing time, loops included; infinite for endless loops.</summary>
		internal virtual float FullDuration => duration;

		internal bool TargetDestroyed => hasTarget && target == null;

		public void Kill(bool complete = false)
		{
			if (killed)
			{
				return;
			}
			if (complete)
			{
				Complete();
			}
			killed = true;
		}

		public void Complete()
		{
			Complete(false);
		}

		/// <summary>Jumps to the end and completes; withCallbacks also fires the callbacks placed inside a sequence on the way.</summary>
		public void Complete(bool withCallbacks)
		{
			if (killed || completed)
			{
				return;
			}
			Startup();
			Render(FullDuration, withCallbacks);
			Finish();
		}

		public bool IsActive()
		{
			return !killed;
		}

		public bool IsComplete()
		{
			return completed;
		}

		public bool IsPlaying()
		{
			return !killed && !completed;
		}

		internal void Startup()
		{
			if (!started)
			{
				started = true;
				OnStartup();
			}
		}

		/// <summary>Advances a tween that plays on its own by dt seconds.</summary>
		internal void Advance(float dt)
		{
			if (TargetDestroyed)
			{
				killed = true;
				return;
			}
			Startup();
			_elapsed += dt;
			if (_elapsed >= FullDuration)
			{
				Render(FullDuration, true);
				Finish();
			}
			else
			{
				Render(_elapsed, true);
			}
		}

		private void Finish()
		{
			completed = true;
			killed = true;
			onComplete?.Invoke();
		}

		protected virtual void OnStartup()
		{
		}

		/// <summary>Puts the animated values where they are at the given time since the start.</summary>
		internal abstract void Render(float time, bool withCallbacks);
	}
}
