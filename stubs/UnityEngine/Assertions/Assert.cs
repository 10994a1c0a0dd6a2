// Stand-in for UnityEngine.Assertions: the game imports the namespace but asserts nothing.
namespace UnityEngine.Assertions
{
	/// <summary>
	/// This stub declares no checks at all; Unity's Assert offers checks such as IsTrue and
	/// AreEqual.
	/// </summary>
	public static class Assert
	{
	}
}
