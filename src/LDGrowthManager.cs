/*
 * Grows the map with landmarks as the game runs: water spawners, health trees, defense towers and
 * collection towers. OnNewGame resets the growth score and restarts one coroutine per landmark
 * kind. Each coroutine counts down only during gameplay, and once its timer expires and
 * iGrowthScore meets that kind's threshold it tries to place one. A placement picks a grass tile
 * near an existing landmark through GetTileIndexSuitableFor, plays a poof, spawns the prefab at
 * the tile centre and registers it with the AI manager as a new landmark, so later searches can
 * start from it.
 */
using UnityEngine;
using System.Collections;

public class LDGrowthManager : MonoBehaviour
{
	private MapGrid theMap;
	private GameManager theGame;

	public GameObject Prefab_ChangingPoof;
	/// <summary>
	/// Only reset here; the coroutines compare it against each kind's required score, so another
	/// component must raise it.
	/// </summary>
	public int iGrowthScore;
	public AudioClip clip_NewLandmark;

	[Header("Water Spawner")]
	public GameObject Prefab_WaterSpawner;
	public float TimeBetweenCheckWaterSpawners;
	public int GrowthScoreRequiredToMakeWaterSpawners;



	[Header("HealthTree Spawner")]
	public GameObject Prefab_TreeSpawner;
	public float TimeBetweenCheckTreeSpawners;
	public int GrowthScoreRequiredToMakeTreeSpawners;


	
	[Header("DefenseTower Spawner")]
	public GameObject Prefab_DefenseTower;
	public float TimeBetweenCheckDefenseTower;
	public int GrowthScoreRequiredToMakeDefenseTower;

	[Header("CollectionTower Spawner")]
	public GameObject Prefab_CollectionTower;
	public float TimeBetweenCheckCollectionTower;
	public int GrowthScoreRequiredToMakeCollectionTower;

	// Use this for initialization
	void Start () 
	{
		theGame = GameManager.GetGame();
		theMap = theGame.theWorld;
	}
	
	// Update is called once per frame
	void Update () 
	{
	}

	public void OnNewGame()
	{
		// Stopping first prevents a second new game from running two copies of each placement
		// loop.
		StopAllCoroutines();
		iGrowthScore = 0;
		theGame = GameManager.GetGame();
		
		StartCoroutine(Coroutine_CheckPlaceEggs());
		StartCoroutine(Coroutine_CheckPlaceTrees());
		StartCoroutine(Coroutine_CheckPlaceDefenseTower());
		StartCoroutine(Coroutine_CheckPlaceCollectionTower());
	}

	IEnumerator Coroutine_CheckPlaceTrees()
	{
		// The first check waits twice the normal interval, e.g. 20 seconds when
		// TimeBetweenCheckTreeSpawners is 10.
		float fCheckTimer = this.TimeBetweenCheckTreeSpawners * 2;
		while(true)
		{
			// Outside gameplay the loop just waits a frame, so the timer is frozen while paused.
			if(theGame.GetGameState() != EGameState.gameplay)
			{
				yield return null; 
				continue;
			}

			fCheckTimer -= Time.deltaTime;

			if(fCheckTimer < 0 && this.iGrowthScore >= GrowthScoreRequiredToMakeTreeSpawners)
			{
				if(  TryToPlaceTreeSpawner() )
				{
					fCheckTimer = TimeBetweenCheckTreeSpawners;
				}else
				{
					// A failed tree placement retries after a flat 3 seconds, whatever the timer
					// had reached.
					fCheckTimer = 3.0f;
				}
			}

			yield return null;
		}
	}

	IEnumerator Coroutine_CheckPlaceEggs()
	{
		float fCheckTimer = this.TimeBetweenCheckWaterSpawners * 2;
		while(true)
		{
			if(theGame.GetGameState() != EGameState.gameplay)
			{
				yield return null; 
				continue;
			}

			fCheckTimer -= Time.deltaTime;

			if(fCheckTimer < 0 && this.iGrowthScore >= GrowthScoreRequiredToMakeWaterSpawners)
			{
				if(  TryToPlaceWaterSpawner() )
				{
					fCheckTimer = TimeBetweenCheckWaterSpawners;
				}else
				{
					// A failed placement adds 3 seconds to the already negative timer, so -0.2
					// becomes a retry 2.8 seconds later.
					fCheckTimer += 3.0f;
				}
			}

			yield return null;
		}
	}

	IEnumerator Coroutine_CheckPlaceDefenseTower()
	{
		float fCheckTimer = this.TimeBetweenCheckDefenseTower * 2;
		while(true)
		{
			if(theGame.GetGameState() != EGameState.gameplay)
			{
				yield return null; 
				continue;
			}
			
			fCheckTimer -= Time.deltaTime;
			
			if(fCheckTimer < 0 && this.iGrowthScore >= GrowthScoreRequiredToMakeDefenseTower)
			{
				if(  TryToPlaceDefenseTower() )
				{
					fCheckTimer = TimeBetweenCheckDefenseTower;
				}else
				{
					fCheckTimer += 3.0f;
				}
			}
			
			yield return null;
		}
	}

	IEnumerator Coroutine_CheckPlaceCollectionTower()
	{
		float fCheckTimer = this.TimeBetweenCheckCollectionTower * 2;
		while(true)
		{
			if(theGame.GetGameState() != EGameState.gameplay)
			{
				yield return null; 
				continue;
			}
			
			fCheckTimer -= Time.deltaTime;
			
			if(fCheckTimer < 0 && this.iGrowthScore >= GrowthScoreRequiredToMakeCollectionTower)
			{
				if(  TryToPlaceCollectionTower() )
				{
					fCheckTimer = TimeBetweenCheckCollectionTower;
				}else
				{
					fCheckTimer += 3.0f;
				}
			}
			
			yield return null;
		}
	}

	bool TryToPlaceTreeSpawner()
	{
		int iPossibleIndex = GetTileIndexSuitableFor(ETerrainType.grass, 1);
		if(iPossibleIndex != -1)
		{
			Vector2 v = theMap.GetVectorForTile(iPossibleIndex);
			// Tile vectors address a tile's corner; the half-tile offset centres the effect and
			// the spawned actor on it.
			v.x += 0.5f;
			v.y += 0.5f;
			theGame.PlayParticleEffect(v, this.Prefab_ChangingPoof);
			LDGameActor pickup = theGame.SpawnActorPrefab(v, this.Prefab_TreeSpawner);

			this.theGame.theAIManager.RegisterLandmark(pickup);
			TM_AudioManager.PlayClip(clip_NewLandmark);
			return true;
		}
		Debug.Log("Couldn't do it, i'm bad.");
		return false;
	}

	bool TryToPlaceDefenseTower()
	{
		int iPossibleIndex = GetTileIndexSuitableFor(ETerrainType.grass, 1);
		if(iPossibleIndex != -1)
		{
			Vector2 v = theMap.GetVectorForTile(iPossibleIndex);
			v.x += 0.5f;
			v.y += 0.5f;
			theGame.PlayParticleEffect(v, this.Prefab_ChangingPoof);
			LDGameActor pickup = theGame.SpawnActorPrefab(v, this.Prefab_DefenseTower);
			
			this.theGame.theAIManager.RegisterLandmark(pickup);
			TM_AudioManager.PlayClip(clip_NewLandmark);
			return true;
		}
		Debug.Log("Couldn't do it, i'm bad.");
		return false;
	}

	bool TryToPlaceCollectionTower()
	{
		int iPossibleIndex = GetTileIndexSuitableFor(ETerrainType.grass, 1);
		if(iPossibleIndex != -1)
		{
			Vector2 v = theMap.GetVectorForTile(iPossibleIndex);
			v.x += 0.5f;
			v.y += 0.5f;
			theGame.PlayParticleEffect(v, this.Prefab_ChangingPoof);
			LDGameActor pickup = theGame.SpawnActorPrefab(v, this.Prefab_CollectionTower);
			
			this.theGame.theAIManager.RegisterLandmark(pickup);
			TM_AudioManager.PlayClip(clip_NewLandmark);
			return true;
		}
		Debug.Log("Couldn't do it, i'm bad.");
		return false;
	}

	bool TryToPlaceWaterSpawner()
	{
		int iPossibleIndex = GetTileIndexSuitableFor(ETerrainType.grass, 1);
		if(iPossibleIndex != -1)
		{
			// Water spawners turn the surrounding area into water before spawning, unlike the
			// other landmark kinds.
			this.theMap.ChangeAreaToTerrain(iPossibleIndex, 1, ETerrainType.water);
			Vector2 v = theMap.GetVectorForTile(iPossibleIndex);
			v.x += 0.5f;
			v.y += 0.5f;
			theGame.PlayParticleEffect(v, this.Prefab_ChangingPoof);
			LDGameActor pickup = theGame.SpawnActorPrefab(v, this.Prefab_WaterSpawner);

			this.theGame.theAIManager.RegisterLandmark(pickup);
			TM_AudioManager.PlayClip(clip_NewLandmark);
			return true;
		}
		Debug.Log("Couldn't do it, i'm bad.");
		return false;
	}
	
	

	/// <summary>
	/// Makes up to 100 random tries and returns the tile index of the first spot that passes, or
	/// -1. Each try starts at a random existing landmark, jitters up to 10 units per axis, and
	/// rejects spots within 2 of any landmark or whose tile is not the required terrain. With
	/// iRadiusToCheck 1 it then scans a 5x5 block around the spot: the inner 3x3 must match the
	/// terrain, and the outer ring may be anything except empty space when bCantBeNextToSpace is
	/// set.
	/// </summary>
	public int GetTileIndexSuitableFor(ETerrainType mustBeTerrain, int iRadiusToCheck, bool bCantBeNextToSpace = true)
	{
		int pickAttempts = 100;
		while(pickAttempts > 0)
		{
			pickAttempts--;
			Vector2 initialLocation = theGame.theAIManager.GetRandomLandmarkLocation();

			// A zero vector from the AI manager ends the whole search at once instead of using up
			// attempts.
			if(initialLocation == Vector2.zero)
			{
				return -1;
			}

			initialLocation.x = Random.Range(initialLocation.x - 10, initialLocation.x + 10);
			initialLocation.y = Random.Range(initialLocation.y - 10, initialLocation.y + 10);
			if(theGame.theAIManager.IsPositionNearLandmark(initialLocation, 2))
			{
				continue;
			}

			ETerrainType typeAtIndex = theMap.GetTerrainForTile(initialLocation);
			if(typeAtIndex != mustBeTerrain)
			{
				continue;
			}
			bool bCoolSpot = true;
			int iStartX = (int)initialLocation.x - (iRadiusToCheck + 1);
			int iEndX = (int)initialLocation.x + (iRadiusToCheck + 1);
			int iStartY = (int)initialLocation.y - (iRadiusToCheck + 1);
			int iEndY = (int)initialLocation.y + (iRadiusToCheck + 1);
			for(int x = iStartX; x <= iEndX && bCoolSpot; x++)
			{
				for(int y = iStartY; y <= iEndY && bCoolSpot; y++)
				{
					ETerrainType currType = theMap.GetTerrainForTile(x, y);
					// Ring tiles are checked only for empty space, so a placement may border water
					// or other terrain.
					if(x == iStartX || x == iEndX || y == iStartY || y == iEndY) // the outside, allow water
					{
						if(bCantBeNextToSpace && currType == ETerrainType.empty_space)// even the outside no space
						{
							bCoolSpot = false;
						}
						
					}else if(currType != mustBeTerrain)
					{
						bCoolSpot = false;
					}
				}
			}
			
			if(bCoolSpot)
			{
				// The index comes from the jittered float position, the same point whose tile was
				// checked above.
				return theMap.GetIndexForTileVector(initialLocation);
			}
		}
		return -1;
	}
}
