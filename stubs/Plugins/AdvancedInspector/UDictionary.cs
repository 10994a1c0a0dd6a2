// Stand-in for Advanced Inspector's UDictionary: a dictionary that Unity's serializer saves as two parallel lists of keys and values.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace AdvancedInspector
{
	[Serializable]
	public class UDictionary<TKey, TValue> : IEnumerable<KeyValuePair<TKey, TValue>>, ISerializationCallbackReceiver
	{
		[SerializeField]
		private List<TKey> keys = new List<TKey>();

		[SerializeField]
		private List<TValue> values = new List<TValue>();

		[NonSerialized]
		private Dictionary<TKey, TValue> dictionary = new Dictionary<TKey, TValue>();

		public TValue this[TKey key]
		{
			get { return dictionary[key]; }
			set { dictionary[key] = value; }
		}

		public int Count => dictionary.Count;

		public Dictionary<TKey, TValue>.KeyCollection Keys => dictionary.Keys;

		public Dictionary<TKey, TValue>.ValueCollection Values => dictionary.Values;

		public void Add(TKey key, TValue value)
		{
			dictionary.Add(key, value);
		}

		public bool ContainsKey(TKey key)
		{
			return dictionary.ContainsKey(key);
		}

		public bool TryGetValue(TKey key, out TValue value)
		{
			return dictionary.TryGetValue(key, out value);
		}

		public void Clear()
		{
			dictionary.Clear();
		}

		public IEnumerator<KeyValuePair<TKey, TValue>> GetEnumerator()
		{
			return dictionary.GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}

		public void OnBeforeSerialize()
		{
			keys = new List<TKey>(dictionary.Keys);
			values = new List<TValue>(dictionary.Values);
		}

		public void OnAfterDeserialize()
		{
			dictionary = new Dictionary<TKey, TValue>();
			for (int i = 0; i < keys.Count; i++)
			{
				dictionary[keys[i]] = values[i];
			}
		}
	}
}
