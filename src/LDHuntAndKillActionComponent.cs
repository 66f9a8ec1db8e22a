/*
 * Drives an AI actor's combat: each TakeAction call refreshes the combat target (and, for the
 * landmark behavior, the landmark target), then FigureOutWhereToGo sets vGoalLocation from the
 * chosen CombatBehavior. Weapons are then aimed at the target and fired while it is within
 * FiringRange. The leash length controls how far the actor may stray from its anchor actor or home
 * point; it is set by SetAnchorActor or SetAnchorPosition, or filled in from LeashRangeIfAttached
 * the first time it is still zero.
 */
using UnityEngine;
using System.Collections.Generic;

public class LDHuntAndKillActionComponent : LDAIDoActionComponent 
{
	[Header("Combat Instructions")]
	public bool CanTargetNonCombatants;
	public EAICombatMovementBehavior CombatBehavior;
	public float LeashRangeIfAttached;
	public float FiringRange;
	private LDGameActor myAnchor;
	private LDGameActor myCombatTarget;
	internal LDGameActor myOwningActor;
	private Vector2 vAnchorPosition;
	private float fLeashLength;
	private LDGameActor myLandmarkTarget;

	public List<TM_Weapon> WeaponsToFire;

	public override void Start () 
	{
		base.Start();
		this.myOwningActor = GetComponent<LDGameActor>();
		// The home point for stay_near_anchor_point is the spawn position unless SetAnchorPosition
		// replaces it later.
		this.vAnchorPosition = this.myOwningActor.vWorldPos;
		myAnchor = myOwningActor.GetAnchorActor();
	}

	public override bool FigureOutWhereToGo()
	{
		if(fLeashLength == 0)
		{
			fLeashLength = LeashRangeIfAttached;
		}

		switch(CombatBehavior)
		{
		// go_ham chases the target with no leash; with no target the previous goal stays.
		case EAICombatMovementBehavior.go_ham:
			if(myCombatTarget != null)
			{
				vGoalLocation = myCombatTarget.vWorldPos;
			}
			break;
		case EAICombatMovementBehavior.stay_near_ally:
			if(myAnchor != null)
			{
				Vector2 vOffsetFromAnchor = myAnchor.vWorldPos - myOwningActor.vWorldPos;
				// The actor goes back to its ally when it has no target or has moved beyond the
				// leash from the ally, and otherwise chases the target.
				if(myCombatTarget == null || vOffsetFromAnchor.SqrMagnitude() > fLeashLength * fLeashLength)
				{
					vGoalLocation = myAnchor.vWorldPos;
				}else
				{
					if(myCombatTarget != null)
					{
						vGoalLocation = myCombatTarget.vWorldPos;
					}else
					{
						vGoalLocation = myOwningActor.vWorldPos;
					}
				}

				if(myCombatTarget != null)
				{
					float fSqrDist = (myCombatTarget.GetTargetingPosition() - this.myOwningActor.GetTargetingPosition()).sqrMagnitude;

					// Comparing squared distances with a factor of 4 drops targets beyond twice
					// the leash: with a leash of 5, a target more than 10 units away is dropped.
					if(fSqrDist > this.fLeashLength* this.fLeashLength * 4)
					{
						this.myCombatTarget = null;
					}
				}
			}
			break;
		case EAICombatMovementBehavior.stay_near_anchor_point:
			Vector2 vOffsetFromHome = this.vAnchorPosition - (Vector2)this.myOwningActor.vWorldPos;
			// Like the ally case, but measured from a fixed home point, and the target is never
			// dropped here.
			if(myCombatTarget == null || vOffsetFromHome.SqrMagnitude() > fLeashLength * fLeashLength)
			{
				vGoalLocation = vAnchorPosition;
			}else
			{
				if(myCombatTarget != null)
				{
					vGoalLocation = myCombatTarget.vWorldPos;
				}
			}
			break;
		case EAICombatMovementBehavior.destroy_landmarks:
			if(myLandmarkTarget != null)
			{
				vGoalLocation = myLandmarkTarget.vWorldPos;
			}
			break;
		}
		return true;
	}

	public override ECreatureAIState TakeAction(ECreatureAIState myState)
	{
		if(myCombatTarget == null || myCombatTarget.IsDead())
		{
			myCombatTarget = null;
			// A new target is only searched for when the old one is gone or dead, within 120 units
			// of this actor.
			LDCombatComponent newTarget = theGame.theAIManager.GetClosestTarget(this.myOwningActor.Faction, 120.0f, myOwningActor.vWorldPos, CanTargetNonCombatants);
			if(newTarget != null)
			{
				myCombatTarget = newTarget.GetComponent<LDGameActor>();
			}
		}

		if(CombatBehavior == EAICombatMovementBehavior.destroy_landmarks)
		{
			if(myLandmarkTarget == null || myLandmarkTarget.IsDead())
			{
				myLandmarkTarget = theGame.theAIManager.GetNearestLandmark(myOwningActor.GetTargetingPosition());
			}
		}
		FigureOutWhereToGo();
		if(myCombatTarget != null)
		{
			Vector3 vDifInWorld = myCombatTarget.GetTargetingPosition() - this.myOwningActor.GetTargetingPosition();
			vDifInWorld.z = 0;
			float sqrDistFromTarget = vDifInWorld.sqrMagnitude;
			vDifInWorld.Normalize();

			// Every weapon is turned toward the target each call, but a burst starts only inside
			// FiringRange, compared as squared distances.
			for(int i = 0; i < this.WeaponsToFire.Count; i++)
			{
				TM_Weapon weapon = this.WeaponsToFire[i];
				weapon.transform.up = vDifInWorld;
				if(sqrDistFromTarget < this.FiringRange * this.FiringRange)
				{
					weapon.StartBurst();
				}
				
			}
		}
		// The AI state passes through unchanged; this component never switches states itself.
		return myState;
	}


	public override void SetAnchorActor(LDGameActor anchor, float leash = 0.0f)
	{
		this.myAnchor = anchor;
		if(leash == 0)
		{
			// A zero leash falls back to LeashRangeIfAttached, so callers cannot set a leash of
			// exactly zero this way.
			leash = LeashRangeIfAttached;
		}

		fLeashLength = leash;
	}
	
	public void SetOwningActor(LDGameActor owningActor)
	{
		this.myOwningActor = owningActor;
	}

	public void SetAnchorPosition(Vector2 vAnchor, float fMaxDistance ) 
	{
		this.vAnchorPosition = vAnchor;
		fLeashLength = fMaxDistance;
	}

	public override LDGameActor GetTargetActor()
	{
		return myCombatTarget;
	}

	public LDGameActor GetLandmarkTarget()
	{
		return myLandmarkTarget;
	}
}
