using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Places asteroids and enemy spawn points and, during play, spawns enemy groups drawn from waves
/// that get harder over time.
/// </summary>
public class LDWorldSpawnManager : MonoBehaviour
{
	public GameObject Prefab_AsteroidObject;
	public GameObject Prefab_AsteroidSpawner;
	
	[Header("Baddies")]
	public GameObject Prefab_Enemy_Redstar;
	public GameObject Prefab_Enemy_Swarmer;
	public GameObject Prefab_Enemy_Metalheart;
	public GameObject Prefab_Enemy_BoneSat;
	public GameObject Prefab_Enemy_Zeppelin;
	
	private List<Vector2> vEnemySpawnLocations;
	
	private List<List<EPoorAssEnemyEncounterTypes>> enemySpawnWaves;
	
	private GameManager	theGame;
	
	private float		fTotalGameTime;
	private float		fTimeUntilNextSpawn;
	
	private int			iCurrentWave;
	
	// Use this for initialization
	void Start ()
	{
		theGame = GameManager.GetGame();
		
		HackTogetherEnemySpawnWaves();
	}
	
	public void PrepareForNewGame()
	{
		iCurrentWave = 1;
		fTotalGameTime = 0.0f;
		
		PlaceEnemySpawnLocations();
	}
		
	void Update ()
	{
		if ( theGame.GetGameState() != EGameState.gameplay )
		{
			return;
		}
		
		fTotalGameTime += Time.deltaTime;
		
		if ( fTotalGameTime < 20.0f )
		{
			iCurrentWave = 1;
		}
		else if ( fTotalGameTime < 60.0f )
		{
			iCurrentWave = 2;
		}
		else
		{
			// After 60 seconds the wave is time / 30, so 60 s is wave 2 and 90 s is wave 3.
			iCurrentWave = (int)( fTotalGameTime / 30.0f );
		}
		
		fTimeUntilNextSpawn -= Time.deltaTime;
		// When no location passes the checks the timer is not reset, so a spawn is tried again on
		// the next frame.
		if ( fTimeUntilNextSpawn < 0 )
		{
			//	Spawn a new thing!
			Vector2 vLocation = PickEnemySpawnLocation();
			if ( vLocation != Vector2.zero )
			{
				// The delay falls by half a second per wave and stops at 5 seconds from wave 10
				// on.
				fTimeUntilNextSpawn = 10.0f - ( (float)iCurrentWave * 0.5f );
				if ( fTimeUntilNextSpawn < 5 ) { fTimeUntilNextSpawn = 5; }

				// Waves past the last list keep using the last list.
				int iSpawnListWaveIndex = Mathf.Min( iCurrentWave - 1, enemySpawnWaves.Count - 1 );
				
				SpawnEncounter( enemySpawnWaves[iSpawnListWaveIndex], vLocation );
				Debug.Log( "I spawned a thing at " + vLocation );
			}
		}
	}
	
	void SpawnEncounter( List<EPoorAssEnemyEncounterTypes> encounterList, Vector2 vLocation )
	{
		// Any entry can be picked, so listing a type twice doubles its chance.
		EPoorAssEnemyEncounterTypes encounterType = encounterList[ Random.Range( 0, encounterList.Count ) ];
		switch( encounterType )
		{
			case EPoorAssEnemyEncounterTypes.one_swarmer:			{	SpawnOneSwarmer( vLocation ); 			} break;
			case EPoorAssEnemyEncounterTypes.redstar_group_small:	{	SpawnRedstarGroupSmall( vLocation ); 	} break;
			case EPoorAssEnemyEncounterTypes.redstar_and_swarmers:	{	SpawnRedstarAndSwarmer( vLocation ); 	} break;
			case EPoorAssEnemyEncounterTypes.redstar_group_large:	{	SpawnRedstarGroupLarge( vLocation ); 	} break;
			case EPoorAssEnemyEncounterTypes.bone_sat_small:		{	SpawnBoneSatGroupSmall( vLocation ); 	} break;
			case EPoorAssEnemyEncounterTypes.bone_sat_and_redstar:	{	SpawnBoneSatsAndRedstars( vLocation );	} break;
			case EPoorAssEnemyEncounterTypes.redstar_and_heart:		{	SpawnHeartAndRedstars( vLocation ); 	} break;
			case EPoorAssEnemyEncounterTypes.bone_sat_and_heart:	{	SpawnBoneSatAndHearts( vLocation ); 	} break;
			case EPoorAssEnemyEncounterTypes.zeppelin:				{	SpawnZeppelin( vLocation ); 			} break;
			case EPoorAssEnemyEncounterTypes.zeppelin_and_more:		{	SpawnZeppelinAndMore( vLocation ); 		} break;
			default:	break;
		}
	}
	
	public void PlaceStartingAsteroids( Vector2 vStartPosition )
	{
		theGame = GameManager.GetGame();

		//	Super naive simple, just spawn asteroids in a ring around the start position.
		for( int i = 0; i < 15; i++ )
		{
			// A normalized random direction times a random radius puts each asteroid in a ring 14
			// to 30 units out.
			Vector2 vLocation = vStartPosition + UnityEngine.Random.insideUnitCircle.normalized * UnityEngine.Random.Range( 14.0f, 30.0f );
			theGame.SpawnActorPrefab( vLocation, Prefab_AsteroidObject );
		}
		
		//	Super naive simple, just spawn asteroid spawners in a wider ring around the start position.
		for( int i = 0; i < 15; i++ )
		{
			Vector2 vLocation = vStartPosition + UnityEngine.Random.insideUnitCircle.normalized * UnityEngine.Random.Range( 22.0f, 40.0f );
			theGame.SpawnActorPrefab( vLocation, Prefab_AsteroidSpawner );
		}
	}
	
	void PlaceEnemySpawnLocations()
	{
		vEnemySpawnLocations = new List<Vector2>();
		
		//	Generate a bell curver of random spots across the map
		int 	iBellGenerateCount = 100;
		for( int i = 0; i < iBellGenerateCount; i++ )
		{
			// Spots cluster around 200 minus a bell value, so they gather near the far corner of
			// the map and are clamped to at least 20.
			int x = GetStretchedBellCurveValue( 40, 7, 2 );
			int y = GetStretchedBellCurveValue( 40, 7, 2 );
			Vector2 vBellLocation = new Vector2( 200-x, 200-y );
			if ( vBellLocation.x < 20.0f ) { vBellLocation.x = 20.0f; }
			if ( vBellLocation.y < 20.0f ) { vBellLocation.y = 20.0f; }
			
			vEnemySpawnLocations.Add( vBellLocation );
			
			theGame.SpawnActorPrefab( vBellLocation, Prefab_AsteroidSpawner );
		}
	}
	
	Vector2 PickEnemySpawnLocation()
	{
		//	Try to find something 100 times
		int iTries = 100;
		while( iTries > 0 )
		{
			iTries--;
			Vector2 vTestLocation = vEnemySpawnLocations[ Random.Range( 0, vEnemySpawnLocations.Count ) ];
			
			//	1. Make sure its not too close to  the planet
			if ( theGame.theAIManager.IsPositionNearLandmark( vTestLocation, 15.0f ) ) { continue; }
			
			//	2. Make sure its not jammed up in another enemy
			LDCombatComponent combatComp = theGame.theAIManager.GetClosestTarget( EFaction.enemy, 20.0f, vTestLocation, false );
			if ( combatComp != null ) { continue; }
			
			//	CHECK DONE
			return vTestLocation;
		}		
		// Vector2.zero means nothing was found; Update treats that value as no spawn.
		return Vector2.zero;
	}

	/// <summary>
	/// Sums iNumRolls dice of size iDieSize, subtracts half the maximum and multiplies by
	/// iStretchyMultiplier, rerolling any negative result. With 40, 7, 2 the sum runs 7 to 280, so
	/// the result is 0 to 280 in even steps.
	/// </summary>
	int GetStretchedBellCurveValue( int iDieSize, int iNumRolls, int iStretchyMultiplier )
	{
		int iMaximumValue = iDieSize * iNumRolls;
		
		//	Getting too small of a value! Just return 0 as min, that means its close to middle
		if ( iMaximumValue < 4 )
		{
			return 0;
		}
		
		//	Need temp value -1 to kick off while loop
		int iFinal = -1;
		// Negative results are rolled again, so only the upper half of the curve is returned.
		while( iFinal < 0 )
		{
			int iTotal = 0;
			for( int i = 0; i < iNumRolls; i++ )
			{
				iTotal += Random.Range( 1, iDieSize + 1 );
			}
			
			//	subtract the middle value from the roll (the more dice we roll, the furter we get from zero)
			//	The value can be negative at this point, where the the farther from zero the number is, the more rare.
			iTotal -= (int)( (float)iMaximumValue / 2.0f );
			
			//	The final value is stretched so that it is less likely
			//	to be zero now. This multiplies the value and makes large numbers more common
			//	But the distance between min and max is always the same, but stretched.
			iFinal = iTotal * iStretchyMultiplier;
		}
		
		return iFinal;
	}
	
	public void HackTogetherEnemySpawnWaves()
	{
		enemySpawnWaves = new List<List<EPoorAssEnemyEncounterTypes>>();
		List<EPoorAssEnemyEncounterTypes> wave = new List<EPoorAssEnemyEncounterTypes>();

		//	wave 0 - Intro wave tutorial, load it up with useful stuff.
		wave.Add( EPoorAssEnemyEncounterTypes.one_swarmer );
		wave.Add( EPoorAssEnemyEncounterTypes.one_swarmer );
		wave.Add( EPoorAssEnemyEncounterTypes.redstar_group_small );
		enemySpawnWaves.Add( wave );

		//	wave 1 - Introduce harder enemies
		wave = new List<EPoorAssEnemyEncounterTypes>();
		wave.Add( EPoorAssEnemyEncounterTypes.one_swarmer );
		wave.Add( EPoorAssEnemyEncounterTypes.redstar_group_small );
		wave.Add( EPoorAssEnemyEncounterTypes.redstar_and_swarmers );
		enemySpawnWaves.Add( wave );

		//	wave 2 - Intro bone sats
		wave = new List<EPoorAssEnemyEncounterTypes>();
		wave.Add( EPoorAssEnemyEncounterTypes.redstar_and_swarmers );
		wave.Add( EPoorAssEnemyEncounterTypes.redstar_and_swarmers );
		wave.Add( EPoorAssEnemyEncounterTypes.redstar_group_large );
		wave.Add( EPoorAssEnemyEncounterTypes.bone_sat_small );
		wave.Add( EPoorAssEnemyEncounterTypes.bone_sat_and_redstar );
		enemySpawnWaves.Add( wave );
		
		//	wave 3 - Intro metal hearts
		wave = new List<EPoorAssEnemyEncounterTypes>();
		wave.Add( EPoorAssEnemyEncounterTypes.redstar_and_swarmers );
		wave.Add( EPoorAssEnemyEncounterTypes.redstar_group_large );
		wave.Add( EPoorAssEnemyEncounterTypes.bone_sat_and_redstar );
		wave.Add( EPoorAssEnemyEncounterTypes.bone_sat_and_heart );
		wave.Add( EPoorAssEnemyEncounterTypes.redstar_and_heart );
		enemySpawnWaves.Add( wave );

		//	wave 4
		wave = new List<EPoorAssEnemyEncounterTypes>();
		wave.Add( EPoorAssEnemyEncounterTypes.redstar_and_swarmers );
		wave.Add( EPoorAssEnemyEncounterTypes.redstar_group_large );
		wave.Add( EPoorAssEnemyEncounterTypes.bone_sat_and_redstar );
		wave.Add( EPoorAssEnemyEncounterTypes.bone_sat_and_heart );
		wave.Add( EPoorAssEnemyEncounterTypes.redstar_and_heart );
		enemySpawnWaves.Add( wave );

		//	wave 5 - Intro ZEPPELIN
		wave = new List<EPoorAssEnemyEncounterTypes>();
		wave.Add( EPoorAssEnemyEncounterTypes.bone_sat_and_redstar );
		wave.Add( EPoorAssEnemyEncounterTypes.bone_sat_and_heart );
		wave.Add( EPoorAssEnemyEncounterTypes.redstar_and_heart );
		wave.Add( EPoorAssEnemyEncounterTypes.zeppelin_and_more );
		enemySpawnWaves.Add( wave );
		
		//	all the rest waves - full zeppelin and end game all the time spawns
		wave = new List<EPoorAssEnemyEncounterTypes>();
		wave.Add( EPoorAssEnemyEncounterTypes.zeppelin_and_more );
		enemySpawnWaves.Add( wave );
	}
	
	void SpawnOneSwarmer( Vector2 vLocation )
	{
		theGame.SpawnActorPrefab( vLocation, Prefab_Enemy_Swarmer );

		theGame.SpawnActorPrefab( vLocation, Prefab_Enemy_Redstar );
		theGame.SpawnActorPrefab( vLocation, Prefab_Enemy_Redstar );
	}
	
	void SpawnRedstarGroupSmall( Vector2 vLocation )
	{
		// One to three plus one to two, so two to five redstars.
		int iNumRedstars = UnityEngine.Random.Range( 1, 4 ) + UnityEngine.Random.Range( 1, 3 );
		for( int i = 0; i < iNumRedstars; i++ )
		{
			theGame.SpawnActorPrefab( vLocation, Prefab_Enemy_Redstar );
		}
	}
	
	void SpawnRedstarGroupLarge( Vector2 vLocation )
	{
		// Four rolls of one to three, so four to twelve redstars, most often around eight.
		int iNumRedstars = UnityEngine.Random.Range( 1, 4 ) + UnityEngine.Random.Range( 1, 4 ) + UnityEngine.Random.Range( 1, 4 ) + UnityEngine.Random.Range( 1, 4 );
		for( int i = 0; i < iNumRedstars; i++ )
		{
			theGame.SpawnActorPrefab( vLocation, Prefab_Enemy_Redstar );
		}
	}
	
	void SpawnRedstarAndSwarmer( Vector2 vLocation )
	{
		SpawnRedstarGroupSmall( vLocation );
		theGame.SpawnActorPrefab( vLocation, Prefab_Enemy_Swarmer );
	}
	
	void SpawnBoneSatGroupSmall( Vector2 vLocation )
	{
		int iNumBoneSats = Random.Range( 1, 4 );
		for( int i = 0; i < iNumBoneSats; i++ )
		{
			theGame.SpawnActorPrefab( vLocation, Prefab_Enemy_BoneSat );
		}		
	}
	
	void SpawnBoneSatsAndRedstars( Vector2 vLocation )
	{
		SpawnBoneSatGroupSmall( vLocation );
		SpawnRedstarGroupSmall( vLocation );
	}
	
	void SpawnHeartAndRedstars( Vector2 vLocation )
	{
		int iNumBoneSats = Random.Range( 1, 3 );
		for( int i = 0; i < iNumBoneSats; i++ )
		{
			theGame.SpawnActorPrefab( vLocation, Prefab_Enemy_Metalheart );
		}
		SpawnRedstarGroupLarge( vLocation );
	}
	
	void SpawnBoneSatAndHearts( Vector2 vLocation )
	{
		int iNumBoneSats = Random.Range( 1, 3 );
		for( int i = 0; i < iNumBoneSats; i++ )
		{
			theGame.SpawnActorPrefab( vLocation, Prefab_Enemy_Metalheart );
		}
		SpawnBoneSatGroupSmall( vLocation );
	}
	
	void SpawnZeppelin( Vector2 vLocation )
	{
		theGame.SpawnActorPrefab( vLocation, Prefab_Enemy_Zeppelin );
	}
	
	void SpawnZeppelinAndMore( Vector2 vLocation )
	{
		theGame.SpawnActorPrefab( vLocation, Prefab_Enemy_Zeppelin );
		
		SpawnBoneSatAndHearts( vLocation );
		SpawnBoneSatAndHearts( vLocation );
		SpawnRedstarGroupLarge( vLocation );
	}
}
