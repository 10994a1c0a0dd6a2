/*
 * Serializable pair of a gameplay module, built by its parameterless constructor, and a
 * probability that defaults to 100.
 */
using System;
using AdvancedInspector;

namespace _WildCity.Procedual.Sections.Gameplay
{
	[Serializable]
	public class GameplayModuleProbabilityHolder<T, T2> where T : GameplayModule<T2>, new() where T2 : Parameters
	{
		[DisplayAsParent]
		public T GameplayModule = new T();
		public float Probability = 100;
	}
}
