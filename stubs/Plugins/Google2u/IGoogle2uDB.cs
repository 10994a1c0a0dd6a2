// Stand-in for the Google2u plug-in's table interface, which its generated config tables implement.
namespace Google2u
{
	public interface IGoogle2uDB
	{
		IGoogle2uRow GetGenRow(string in_RowString);
	}
}
