// Stand-in for the Facebook SDK's HttpMethod: the verb of a Graph API request.
namespace Facebook.Unity
{
	public enum HttpMethod
	{
		GET,
		POST
	}
}
