// Stand-in for UnityQuery's extensions: copies of colours and vectors with one component changed, and a string test.
using UnityEngine;

namespace UnityQuery
{
	public static class Extensions
	{
		public static Color WithAlpha(this Color color, float alpha)
		{
			color.a = alpha;
			return color;
		}

		public static Vector2 WithX(this Vector2 vector, float x)
		{
			vector.x = x;
			return vector;
		}

		public static Vector3 SetZ(this Vector3 vector, float z)
		{
			vector.z = z;
			return vector;
		}

		public static bool IsNullOrEmpty(this string text)
		{
			return string.IsNullOrEmpty(text);
		}
	}
}
