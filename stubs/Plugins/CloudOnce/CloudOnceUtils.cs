// Stand-in for CloudOnce's CloudOnceUtils: base64 of UTF-8 text, as static calls and as string extensions.
using System;
using System.Text;

namespace Trollpants.CloudOnce.Internal.Utils
{
	public static class CloudOnceUtils
	{
		public static string ToBase64String(this string text)
		{
			return Convert.ToBase64String(Encoding.UTF8.GetBytes(text));
		}

		public static string FromBase64StringToString(this string base64)
		{
			return Encoding.UTF8.GetString(Convert.FromBase64String(base64));
		}
	}
}
