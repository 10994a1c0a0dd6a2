// Stand-in for UnityEngine.Random: a seeded xorshift128 generator with Unity's ranges (int: max exclusive, float: max inclusive).
using System;

namespace UnityEngine
{
	public static class Random
	{
		static uint s0;
		static uint s1;
		static uint s2;
		static uint s3;
		static int currentSeed;

		// As the player does, each start of the program seeds from the clock; Host.Reset sets a fixed seed.
		static Random()
		{
			InitState((int)DateTime.Now.Ticks);
		}

		public static int seed
		{
			get { return currentSeed; }
			set { InitState(value); }
		}

		public static void InitState(int seed)
		{
			currentSeed = seed;
			s0 = (uint)seed;
			s1 = s0 * 1812433253u + 1u;
			s2 = s1 * 1812433253u + 1u;
			s3 = s2 * 1812433253u + 1u;
		}

		static uint NextUInt()
		{
			uint t = s0 ^ (s0 << 11);
			s0 = s1;
			s1 = s2;
			s2 = s3;
			s3 = s3 ^ (s3 >> 19) ^ t ^ (t >> 8);
			return s3;
		}

		/// <summary>A float in [0, 1], both ends included.</summary>
		public static float value => (NextUInt() & 0x7FFFFFu) / 8388607f;

		public static float Range(float min, float max)
		{
			return min + (max - min) * value;
		}

		public static int Range(int min, int max)
		{
			if (min == max)
			{
				return min;
			}
			if (max > min)
			{
				return min + (int)(NextUInt() % (uint)(max - min));
			}
			return min - (int)(NextUInt() % (uint)(min - max));
		}

		public static Vector3 insideUnitSphere
		{
			get
			{
				Vector3 direction = onUnitSphere;
				float radius = (float)Math.Pow(value, 1.0 / 3.0);
				return direction * radius;
			}
		}

		public static Vector3 onUnitSphere
		{
			get
			{
				float z = Range(-1f, 1f);
				float angle = Range(0f, Mathf.PI * 2f);
				float r = (float)Math.Sqrt(Math.Max(0f, 1f - z * z));
				return new Vector3(r * (float)Math.Cos(angle), r * (float)Math.Sin(angle), z);
			}
		}
	}
}
