// Stand-in for the Unity UI Extensions library: the game imports its namespace and uses nothing from it.
namespace UnityEngine.UI.Extensions
{
	internal static class ImportedNamespace
	{
	}
}
