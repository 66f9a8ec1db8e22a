/*
 * Creates up to MaxBeams beam projectiles once, in Start, as children of this object. During
 * gameplay, while the aim stick is pushed past a small dead zone, it asks the AI manager for
 * targets in an area in front of the owner, using the owner's faction, targeting position and
 * facing. It then attaches one beam to each found target and damages it each frame. Beams with no
 * target are disabled, and all beams drop when the stick is released.
 */
using UnityEngine;
using System.Collections.Generic;
using Rewired;

public class LDWeaponBeam : TM_Weapon
{
	public LDGameActor myOwningActor;
	public GameObject Prefab_BeamProjectile;
	public GameObject beamAnchorObject;
	/// <summary>
	/// Sets the pool size in Start, and Update indexes myBeemz up to this value, so it must not
	/// grow after Start.
	/// </summary>
	public int MaxBeams = 5;
	
	public float	BeamDPS;
	
	List<LDBeamProjectile> myBeemz;
	public List<LDCombatComponent> listCombatTargets;
	
	private bool	bBeamsFiring;
	
	private GameManager		theGame;
	
	public AudioClip clip_BeamHit;
	
	void Start ()
	{
		theGame = GameManager.GetGame();
		
		//	create a list of beams we will use to attack.
		myBeemz = new List<LDBeamProjectile>();
		for( int i = 0; i < MaxBeams; i++ )
		{
			GameObject obj = Instantiate( Prefab_BeamProjectile );
			obj.transform.parent = this.transform;
			myBeemz.Add( obj.GetComponent<LDBeamProjectile>() );
		}
	}
	
	void Update ()
	{
		if ( theGame.GetGameState() != EGameState.gameplay )
		{
			return;
		}
		
		// A squared length above 0.01 means a stick deflection above 0.1.
		bool bFiring = theGame.thePlayer.myRewiredPlayer.GetAxis2D( "AimHorizontal", "AimVertical" ).sqrMagnitude > 0.01f;
		if ( bFiring )
		{
			listCombatTargets = theGame.theAIManager.GetTargetsInArea( 5, myOwningActor.Faction, 12.0f, myOwningActor.GetTargetingPosition(), true, this.transform.up, 35.0f );
			
			for( int i = 0; i < MaxBeams; i++ )
			{
				if ( i < listCombatTargets.Count )
				{
					LDGameActor target = listCombatTargets[i].myOwningActor;
					
					//	Attach a beam!
					myBeemz[i].EnableBeam( this, target );
					
					//	Do damage.
					target.TakeDamage( BeamDPS * Time.deltaTime, myOwningActor );

					TM_AudioManager.PlayUIClip( clip_BeamHit );
				}
				else
				{
					//	We need to disconnect this beam and hide it.
					myBeemz[i].DisableBeam();
				}
			}
		}
		else
		{
			//	Disable all
			for( int i = 0; i < MaxBeams; i++ )
			{
				if ( i < listCombatTargets.Count )
				{
					myBeemz[i].DisableBeam();
				}
			}
		}
	}
	
	/// <summary>
	/// Returns the anchor's transform position, which is in world space.
	/// </summary>
	public Vector3 GetBeamAnchorScreenPosition()
	{
		return beamAnchorObject.transform.position;
	}
}
