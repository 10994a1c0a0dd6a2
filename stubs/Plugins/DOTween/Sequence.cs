// Stand-in for DOTween's Sequence: a timeline of tweens, intervals and callbacks that plays as one tween.
using System.Collections.Generic;

namespace DG.Tweening
{
	public sealed class Sequence : Tween
	{
		private sealed class Item
		{
			public float At;
			public Tween Tween;
			public TweenCallback Callback;
			public bool Done;
		}

		private readonly List<Item> _items = new List<Item>();
		private float _appendAt;

		internal Sequence() : base(null, 0f)
		{
		}

		internal void AddTween(float at, Tween tween)
		{
			tween.isSequenced = true;
			Add(new Item { At = at, Tween = tween });
			duration = System.Math.Max(duration, at + tween.FullDuration);
		}

		internal void AddCallback(float at, TweenCallback callback)
		{
			Add(new Item { At = at, Callback = callback });
			duration = System.Math.Max(duration, at);
		}

		/// <summary>
		/// Places the tween only after earlier appends and intervals. DOTween's Append places it at
		/// the sequence's whole duration, so after an Insert that runs past that point, the two put
		/// the tween at different times.
		/// </summary>
		internal void AppendTween(Tween tween)
		{
			AddTween(_appendAt, tween);
			_appendAt += tween.FullDuration;
		}

		internal void AppendInterval(float interval)
		{
			_appendAt += interval;
			duration = System.Math.Max(duration, _appendAt);
		}

		internal void AppendCallback(TweenCallback callback)
		{
			AddCallback(_appendAt, callback);
		}

		// Keeps the items ordered by start time, in the order they were added among equal times.
		private void Add(Item item)
		{
			int index = _items.Count;
			while (index > 0 && _items[index - 1].At > item.At)
			{
				index--;
			}
			_items.Insert(index, item);
		}

		internal override void Render(float time, bool withCallbacks)
		{
			foreach (Item item in _items.ToArray())
			{
				if (item.Done || time < item.At)
				{
					continue;
				}
				if (item.Callback != null)
				{
					item.Done = true;
					if (withCallbacks)
					{
						item.Callback();
					}
					continue;
				}
				Tween tween = item.Tween;
				if (tween.killed || tween.TargetDestroyed)
				{
					item.Done = true;
					continue;
				}
				tween.Startup();
				float local = time - item.At;
				if (local < tween.FullDuration)
				{
					tween.Render(local, withCallbacks);
					continue;
				}
				tween.Render(tween.FullDuration, withCallbacks);
				item.Done = true;
				tween.completed = true;
				if (withCallbacks)
				{
					tween.onComplete?.Invoke();
				}
			}
		}
	}
}
