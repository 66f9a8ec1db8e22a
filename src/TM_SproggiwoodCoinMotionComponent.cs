using UnityEngine;

/// <summary>
/// Flight of a pickup into its collector: it leaves along the launch direction at the launch speed
/// and bends into EndPosition, reaching it exactly when the flight time has passed.
/// </summary>
public class TM_SproggiwoodCoinMotionComponent : MonoBehaviour
{
	[HideInInspector]
	public Vector3 EndPosition;

	Vector3 vStartPosition;
	Vector3 vLaunchVelocity;
	float fLaunchTime;
	float fFlightTime;

	public void Launch(Vector3 vStart, Vector3 vEnd, Vector3 vLaunchDirection, float fLaunchSpeed, float fTime)
	{
		vStartPosition = vStart;
		EndPosition = vEnd;
		vLaunchVelocity = vLaunchDirection.normalized * fLaunchSpeed;
		fLaunchTime = Time.time;
		fFlightTime = fTime;
	}

	public Vector3 GetCurrentPosition()
	{
		float fElapsed = Time.time - fLaunchTime;
		float fPull = Mathf.Clamp01(fElapsed / fFlightTime);
		// Squaring the pull keeps the start along the launch and lands fully on the end at 1.
		return Vector3.Lerp(vStartPosition + vLaunchVelocity * fElapsed, EndPosition, fPull * fPull);
	}

	public bool ArrivedAtGoal()
	{
		return Time.time - fLaunchTime >= fFlightTime;
	}
}
