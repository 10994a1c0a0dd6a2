// Stand-in for the Google2u plug-in's row interface, which its generated config rows implement; the game reads the rows' fields.
namespace Google2u
{
	public interface IGoogle2uRow
	{
	}
}
