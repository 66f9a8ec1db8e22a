/*
 * Flies a pickup to the actor that collects it, then pays out through a callback. Until then it
 * moves as an ordinary projectile. Touching the player, or a call to ForceBeginCollection, hands
 * its path to the coin motion component, which flies it toward the collecting actor. While it
 * flies, UpdateMovement feeds each frame's step to the movement component as a forced move. On
 * arrival DoImpact calls the stored collect action with this pickup and destroys the object.
 */
using UnityEngine;

public class LDPickupProjectile : TM_Projectile {

	bool bIsHeadingTowardActor;
	/// <summary>
	/// Null until collection begins. UpdateMovement reads it only after bIsHeadingTowardActor is
	/// set.
	/// </summary>
	LDGameActor collectionActor;
	
	public LDGameActor	myGameActor;

	GameManager			theGame;

	public TM_SproggiwoodCoinMotionComponent sprog;

	public LDProjectileMovementComponent myMovementComponent;

	Vector3 	vOldGamePosition;

	System.Action<LDPickupProjectile> actionOnCollect;

	public int		EnergyAwarded;
	public float	HealthAwarded;

	void Start()
	{
		theGame = GameManager.GetGame ();

	}

	public override void UpdateMovement()
	{
		if(bIsHeadingTowardActor)
		{
			// The end point is refreshed every frame so the pickup follows a moving collector. It
			// aims at the actor's position raised by its current ground distance.
			sprog.EndPosition = collectionActor.vWorldPos;
			sprog.EndPosition.y += collectionActor.fDistanceFromGround;

			Vector2 vThisFrame = sprog.GetCurrentPosition();

			// The step is the difference between this frame's point and the last one. The first
			// step starts from the launch point stored when collection began.
			myMovementComponent.SetForcedMovement( vOldGamePosition, vThisFrame );

			vOldGamePosition = vThisFrame;

			if( sprog.ArrivedAtGoal() )
			{
				DoImpact(transform.position);
			}
		
		}
		else if( myMovementComponent != null )
		{
			myMovementComponent.CalculateMoveThisFrame();		
		}
	}

	public override void OnTriggerEnter2D(Collider2D hitObject) 
	{
		OnHitObject(hitObject.gameObject);
	}
	public override void OnTriggerStay2D(Collider2D hitObject) 
	{
		OnHitObject(hitObject.gameObject);
	}
	protected override bool OnHitObject(GameObject hitObject)
	{
		// Once collection has begun, further contacts are ignored, so OnTriggerStay2D cannot
		// relaunch the flight every frame.
		if(bIsHeadingTowardActor)
		{
			return true;
		}

		if (hitObject == theGame.thePlayer.gameObject)
		{
			bIsHeadingTowardActor = true;

			vOldGamePosition = myGameActor.vWorldPos;

			collectionActor = hitObject.GetComponent<LDGameActor>();

			actionOnCollect = collectionActor.OnCollectPickup;

			// Starts at the pickup's current world position, heads for the player's collection
			// point, keeps the current direction and uses twice the projectile speed.
			sprog.Launch(vOldGamePosition, collectionActor.GetPickupCollectionPosition(), vDirection, fSpeed * 2.0f, 0.5f);
		}
		
		return true;
	}

	public void ForceBeginCollection(LDGameActor tower, System.Action<LDPickupProjectile> collectAction)
	{
		bIsHeadingTowardActor = true;

		vOldGamePosition = myGameActor.GetPickupCollectionPosition();

		collectionActor = tower;

		actionOnCollect = collectAction;

		
		// Unlike a player touch, this starts at the pickup's own collection point with a random
		// unit direction and a fixed speed of 6.
		sprog.Launch(vOldGamePosition, collectionActor.GetPickupCollectionPosition(), (Vector3)Random.insideUnitCircle, 6.0f, 1.0f);

	}

	protected override void DoImpact(Vector3 pos)
	{
		// Without an action, for example if collection never began, the pickup is simply
		// destroyed.
		if(actionOnCollect != null)
		{
			actionOnCollect( this );
		}

		Destroy(gameObject);
	}

}
