// Stand-in for the Google2u plug-in's table interface, which its generated config tables implement; the game reads the tables' rows.
namespace Google2u
{
	public interface IGoogle2uDB
	{
	}
}
