using UnityEngine;

/// <summary>
/// Base movement: the owning LDGameActor adds GetDesiredMove() to its world position every frame.
/// The impulse is a velocity in world units per second that lasts between frames.
/// </summary>
public class TM_MovementComponent : MonoBehaviour
{
	protected Vector3 _vDesiredMoveThisFrame;
	protected Vector2 _vGoalPosition;
	protected Vector2 _vImpulse;
	protected bool bWasStuck;

	public virtual void CalculateMoveThisFrame()
	{
		_vDesiredMoveThisFrame = _vImpulse * Time.deltaTime;
	}

	public virtual Vector3 GetDesiredMove()
	{
		return _vDesiredMoveThisFrame;
	}

	/// <summary>
	/// Zero means no goal.
	/// </summary>
	public virtual void SetGoalPosition(Vector2 vGoal)
	{
		_vGoalPosition = vGoal;
	}

	public virtual Vector2 CalculateWorldCollision(Vector2 vOldPosition, Vector2 vDesiredPosition)
	{
		return vDesiredPosition;
	}

	/// <summary>
	/// A max speed of zero leaves the sum as it is.
	/// </summary>
	public void AddImpulse(Vector2 vImpulse, float fMaxSpeed)
	{
		_vImpulse += vImpulse;
		if (fMaxSpeed > 0f && _vImpulse.sqrMagnitude > fMaxSpeed * fMaxSpeed)
		{
			_vImpulse = _vImpulse.normalized * fMaxSpeed;
		}
	}

	public void StopAllMotion()
	{
		_vImpulse = Vector2.zero;
		_vDesiredMoveThisFrame = Vector3.zero;
	}

	public bool WasIStuckThisTick()
	{
		return bWasStuck;
	}
}
