// Stand-in for ProceduralToolkit's RandomE: random picks from lists (plain or weighted), chances and shuffling, on UnityEngine.Random.
using System.Collections.Generic;

namespace ProceduralToolkit
{
	public static class RandomE
	{
		public static T GetRandom<T>(this IList<T> list)
		{
			return list[UnityEngine.Random.Range(0, list.Count)];
		}

		/// <summary>The item or null for an empty list.</summary>
		public static T GetRandomOrNull<T>(this IList<T> list) where T : class
		{
			return list.Count == 0 ? null : list.GetRandom();
		}

		/// <summary>Picks an item with a chance proportional to its weight.</summary>
		public static T GetRandom<T>(this IList<T> list, IList<float> weights)
		{
			return list[WeightedIndex(weights)];
		}

		/// <summary>True with the given probability (0 to 1).</summary>
		public static bool Chance(float probability)
		{
			return UnityEngine.Random.value < probability;
		}

		public static void Shuffle<T>(this IList<T> list)
		{
			for (int i = list.Count - 1; i > 0; i--)
			{
				int j = UnityEngine.Random.Range(0, i + 1);
				T item = list[j];
				list[j] = list[i];
				list[i] = item;
			}
		}

		/// <summary>Picks one of the items with a chance proportional to its probability.</summary>
		public static T ChooseRandom<T>(this IList<ProbabilityItem<T>> items)
		{
			float[] weights = new float[items.Count];
			for (int i = 0; i < weights.Length; i++)
			{
				weights[i] = items[i].Probability;
			}
			return items[WeightedIndex(weights)].Item;
		}

		private static int WeightedIndex(IList<float> weights)
		{
			float total = 0f;
			foreach (float weight in weights)
			{
				total += weight;
			}
			float pick = UnityEngine.Random.value * total;
			for (int i = 0; i < weights.Count - 1; i++)
			{
				if (pick < weights[i])
				{
					return i;
				}
				pick -= weights[i];
			}
			return weights.Count - 1;
		}
	}
}
