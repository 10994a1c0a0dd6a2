// Stand-in for the Smart.Logging library: the game imports its namespace and uses nothing from it.
namespace Smart.Logging
{
	internal static class ImportedNamespace
	{
	}
}
