/*
 * Computes a projectile's move for each frame. Normally that is speed times direction times frame
 * time, plus whatever the base component gathered, such as the homing impulse. SetForcedMovement
 * swaps in a one-off displacement, which is how LDPickupProjectile drives a collected pickup.
 * Start links the actor, optionally converts the transform to a game position and picks the
 * lock-on target from the firing actor.
 */
using UnityEngine;

public class LDProjectileMovementComponent : TM_MovementComponent {

	public TM_Projectile myProjectile;

	public bool			MustConvertTransformToGamePos;

	bool 				bMovementWasForcedThisTick;
	Vector3				vForcedMove;

	GameManager			theGame;

	LDGameActor			myActor;

	LDGameActor			theActorWhoFiredTheWeaponThatFiredMe;

	// OPTIONAL BONUS SECTION
	[Header("Heat Seeking!")]
	public bool			ShouldSeekTarget;
	LDGameActor			LockOnTarget;
	public float		LockOnSpeed;

	// -----------------------------------------------------------------
	// BEGIN FUNCTIONS
	// -----------------------------------------------------------------
	public virtual void Start () 
	{
		theGame = GameManager.GetGame ();

		myActor = GetComponent<LDGameActor> ();
		if( myActor != null )
		{
			if(MustConvertTransformToGamePos)
			{
				myActor.vWorldPos = theGame.GetGameWorldPositionFromTransformPosition( transform.position );
			}

			// The firing actor is found through the projectile's combat component, and the homing
			// target is taken from it. Without either, the projectile never seeks.
			if(myProjectile != null && myProjectile.owningCombatComponent != null)
			{
				theActorWhoFiredTheWeaponThatFiredMe = myProjectile.owningCombatComponent.GetComponent<LDGameActor>();
			}

			if(theActorWhoFiredTheWeaponThatFiredMe != null && ShouldSeekTarget)
			{
				LockOnTarget = theActorWhoFiredTheWeaponThatFiredMe.GetLastTarget();
			}
		}
	}

	public void SetForcedMovement(Vector2 vFrom, Vector2 vTo)
	{
		// Only the 2D difference is kept, with z zeroed, so the forced move is exactly the step
		// between the two points.
		vForcedMove = vTo - vFrom;
		vForcedMove.z = 0.0f;
		bMovementWasForcedThisTick = true;
	}
	public override void CalculateMoveThisFrame()
	{
		base.CalculateMoveThisFrame ();

		// A missing or dead target turns seeking off for good. LockOnTarget is only set in Start,
		// so nothing is chosen again.
		if( LockOnTarget == null || LockOnTarget.IsDead())
		{
			ShouldSeekTarget = false;
		}

		if(ShouldSeekTarget && LockOnTarget != null)
		{
			Vector2 Seek = LockOnTarget.vWorldPos - myActor.vWorldPos;
			Seek.Normalize();

			// Each frame adds an impulse of LockOnSpeed toward the target's current position.
			AddImpulse( Seek * LockOnSpeed, 0.0f);
		}
	}

	public void Update()
	{
		CalculateMoveThisFrame ();
	}

	public override Vector3 GetDesiredMove()
	{

		// The flag clears when read, so a forced move covers exactly one GetDesiredMove call.
		// After that, normal motion returns unless SetForcedMovement is called again.
		if(bMovementWasForcedThisTick)
		{
			bMovementWasForcedThisTick = false;
			return vForcedMove;
		}

		return myProjectile.fSpeed * myProjectile.vDirection * Time.deltaTime + _vDesiredMoveThisFrame;
	}
}
