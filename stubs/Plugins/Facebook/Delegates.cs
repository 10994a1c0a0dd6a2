// Stand-in for the Facebook SDK's callback delegates.
namespace Facebook.Unity
{
	public delegate void InitDelegate();

	public delegate void FacebookDelegate<T>(T result) where T : IResult;
}
