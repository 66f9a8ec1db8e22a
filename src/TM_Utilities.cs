using UnityEngine;

public static class TM_Utilities
{
	/// <summary>
	/// Turns the vector counter-clockwise by the angle, as z rotations do.
	/// </summary>
	public static Vector2 Rotate2DVector(Vector2 v, float fDegrees)
	{
		float fRadians = fDegrees * Mathf.Deg2Rad;
		float fSin = (float)System.Math.Sin(fRadians);
		float fCos = (float)System.Math.Cos(fRadians);
		return new Vector2(v.x * fCos - v.y * fSin, v.x * fSin + v.y * fCos);
	}
}
