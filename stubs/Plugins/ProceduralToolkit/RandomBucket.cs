// Stand-in for ProceduralToolkit's RandomBucket: deals its items in random order without repeats until it is empty, then refills.
using System.Collections.Generic;

namespace ProceduralToolkit
{
	public class RandomBucket<T>
	{
		private readonly List<T> _all = new List<T>();
		private readonly List<T> _left = new List<T>();
		private readonly bool _refill;

		/// <param name="copies">how often each item lies in a full bucket</param>
		/// <param name="refill">whether an empty bucket fills up again; if not, Next gives default(T) once it is empty</param>
		public RandomBucket(int copies, bool refill, IList<T> items)
		{
			_refill = refill;
			foreach (T item in items)
			{
				for (int i = 0; i < copies; i++)
				{
					_all.Add(item);
				}
			}
			_left.AddRange(_all);
		}

		public T Next
		{
			get
			{
				if (_left.Count == 0)
				{
					if (!_refill)
					{
						return default(T);
					}
					_left.AddRange(_all);
				}
				int index = UnityEngine.Random.Range(0, _left.Count);
				T item = _left[index];
				_left.RemoveAt(index);
				return item;
			}
		}
	}
}
