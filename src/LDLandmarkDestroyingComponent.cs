/*
 * Lets an actor destroy landmarks with a beam. Each frame Update adopts the landmark target chosen
 * by the sibling LDHuntAndKillActionComponent, and once within RangeForLandmarkDestroyingBeam it
 * switches on a death-ray child and holds the actor still for 5 seconds. DestroyLandmark then
 * carves the landmark's tiles into empty space, refreshes the world, kills the landmark and wipes
 * out nearby non-player targets. If the landmark dies or disappears mid-beam, the beam is switched
 * off and a new target is taken.
 */
using UnityEngine;
using System.Collections.Generic;

public class LDLandmarkDestroyingComponent : MonoBehaviour
{
	LDGameActor myLandmarkTarget;

	LDHuntAndKillActionComponent myActionComponent;

	LDGameActor myOwningActor;

	LDBeamProjectile myDeathRay;

	public GameObject Prefab_ProjectileDeathRay;

	public float RangeForLandmarkDestroyingBeam;


	

	private bool bFoomingLandmark;

	private float fTimeUntilLandmarkFooms;

	private GameManager theGame;

	public AudioClip clip_BeamStart;
	public AudioClip clip_Success;
	// Use this for initialization
	void Start ()
	{
		theGame = GameManager.GetGame();
		myActionComponent = GetComponent<LDHuntAndKillActionComponent>();
		// The owning actor comes from the action component rather than GetComponent, so that
		// component must have set it already.
		this.myOwningActor = myActionComponent.myOwningActor;
		GameObject myDeathRayGO = GameObject.Instantiate<GameObject>(this.Prefab_ProjectileDeathRay);
		myDeathRayGO.transform.parent = this.transform;
		myDeathRay = myDeathRayGO.GetComponent<LDBeamProjectile>();
		// The beam is created once as a child and then toggled on and off, never re-created.
		myDeathRay.DisableBeam();
	}
	
	// Update is called once per frame
	void Update ()
	{
		if(myLandmarkTarget == null || myLandmarkTarget.IsDead())
		{
			this.bFoomingLandmark = false;
			this.myDeathRay.DisableBeam();
			myLandmarkTarget = myActionComponent.GetLandmarkTarget();
		}

		if(this.myLandmarkTarget != null && !this.myLandmarkTarget.IsDead())
		{
			if(this.bFoomingLandmark)
			{
				// While the beam runs, all motion is stopped every frame, so the actor stays put
				// whatever its movement component requests.
				TM_MovementComponent myMoveComponent = myOwningActor.GetComponent<TM_MovementComponent>();
				if(myMoveComponent != null)
				{
					myMoveComponent.StopAllMotion();
				}
				this.fTimeUntilLandmarkFooms -= Time.deltaTime;
				if(this.fTimeUntilLandmarkFooms <= 0)
				{
					DestroyLandmark();
				}
			}else if( (myLandmarkTarget.GetTargetingPosition() - myOwningActor.GetTargetingPosition()).sqrMagnitude < RangeForLandmarkDestroyingBeam * RangeForLandmarkDestroyingBeam)
			{
				CommencePrimaryFoomnition();
			}
		}
	}

	void CommencePrimaryFoomnition()
	{
		this.bFoomingLandmark = true;
		this.fTimeUntilLandmarkFooms = 5.0f;
		myDeathRay.EnableBeam(this.myOwningActor, this.myLandmarkTarget);
		TM_AudioManager.PlayClip(this.clip_BeamStart);
	}

	void DestroyLandmark()
	{
		this.myDeathRay.DisableBeam();
		this.bFoomingLandmark = false;
		// The landmark's tile area becomes empty space and bottom edges are rebuilt as rock before
		// the world refresh, so the changed terrain shows up at once.
		theGame.theWorld.ChangeAreaToTerrain(this.theGame.theWorld.GetIndexForTileVector(this.myLandmarkTarget.vWorldPos), 1, ETerrainType.empty_space);
		theGame.theWorld.ConvertAllBottomEdgeTilesToRock();
		theGame.UpdateWorldFromTileChange();
		// The lethal damage is credited to this actor, so scoring and the player-faction alert in
		// TakeDamage treat it as the killer.
		myLandmarkTarget.TakeDamage(10000, this.myOwningActor);


		List<LDCombatComponent> vNearbyStuff = theGame.theAIManager.GetTargetsInArea(50, this.myOwningActor.Faction, 3.0f, this.myLandmarkTarget.vWorldPos, true);
		if(vNearbyStuff != null)
		{
			// Targets within 3 units of the destroyed landmark also die, except the player, who is
			// removed from the list first.
			vNearbyStuff.RemoveAll(a => a.gameObject == theGame.thePlayer.gameObject);
			for(int i = 0; i < vNearbyStuff.Count; i++)
			{
				LDGameActor collateralDamagee = vNearbyStuff[i].myOwningActor;
				if(collateralDamagee != null)
				{
					collateralDamagee.TakeDamage(10000, this.myOwningActor);
				}
			}
		}

		// Clearing the target makes the next Update pick up whatever landmark the action component
		// chooses next.
		myLandmarkTarget = null;
		TM_AudioManager.PlayClip(this.clip_Success);
	}
}
