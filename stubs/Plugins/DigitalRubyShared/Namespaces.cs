// Stand-in for the DigitalRubyShared gesture library: the game imports its namespaces and uses nothing from them.
namespace DigitalRubyShared
{
	internal static class ImportedNamespace
	{
	}
}

namespace DigitalRubyShared.Internal
{
	internal static class ImportedNamespace
	{
	}
}
