/*
 * Keeps one actor alive at the owner's position. It respawns after a random delay whenever the
 * previous actor is gone or dead, and removes itself once a landmark lies within 10 units.
 */
using UnityEngine;

public class LDAsteroidSpawnComponent : MonoBehaviour 
{
	public Vector2 MinMaxSpawnDelay;
	public GameObject Prefab_ThingToSpawn;

	private LDGameActor myOwningActor;
	private LDGameActor mySpawnedActor;
	private float fSpawnTimer;
	private GameManager theGame;

	void Start()
	{
		myOwningActor = GetComponent<LDGameActor>();
		theGame = GameManager.GetGame();
	}

	void Update()
	{
		if (mySpawnedActor == null || mySpawnedActor.IsDead())
		{
			// The timer starts at zero, so the first spawn happens on the first frame.
			fSpawnTimer -= Time.deltaTime;
			if (fSpawnTimer <= 0f)
			{
				// This check runs only when a spawn is due, so a landmark built nearby stops
				// further spawning.
				if (theGame.theAIManager.IsPositionNearLandmark(myOwningActor.vWorldPos, 10))
				{
					Destroy(gameObject);
					return;
				}
				DoSpawn();
				fSpawnTimer = Random.Range(MinMaxSpawnDelay.x, MinMaxSpawnDelay.y);
			}
		}
	}

	void DoSpawn()
	{
		mySpawnedActor = theGame.SpawnActorPrefab(myOwningActor.vWorldPos, Prefab_ThingToSpawn);
	}
}
