// Stand-in for Unity's engine (UnityEngine.Random): seeded random numbers with Unity's ranges.
using System;

namespace UnityEngine
{
	public static class Random
	{
		static System.Random rng = new System.Random();

		public static void InitState(int iSeed)
		{
			rng = new System.Random(iSeed);
		}

		/// <summary>The maximum is exclusive; an empty range gives the minimum.</summary>
		public static int Range(int iMin, int iMax)
		{
			return iMax <= iMin ? iMin : rng.Next(iMin, iMax);
		}

		/// <summary>Both ends are inclusive.</summary>
		public static float Range(float fMin, float fMax)
		{
			return fMin + (fMax - fMin) * value;
		}

		public static float value
		{
			get { return (float)(rng.Next() / (double)(int.MaxValue - 1)); }
		}

		public static Vector2 insideUnitCircle
		{
			get
			{
				double fAngle = rng.NextDouble() * Math.PI * 2.0;
				double fRadius = Math.Sqrt(rng.NextDouble());
				return new Vector2((float)(Math.Cos(fAngle) * fRadius), (float)(Math.Sin(fAngle) * fRadius));
			}
		}
	}
}
