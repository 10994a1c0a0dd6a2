// Stand-in for ProceduralToolkit's ProbabilityItem: an item with the weight it gets in a random choice (RandomE.ChooseRandom).
namespace ProceduralToolkit
{
	public class ProbabilityItem<T>
	{
		public readonly float Probability;
		public readonly T Item;

		public ProbabilityItem(float probability, T item)
		{
			Probability = probability;
			Item = item;
		}
	}
}
