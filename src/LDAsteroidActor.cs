/*
 * Asteroid enemy that moves each frame like other creature AI and breaks apart when killed. On its
 * first death it scatters random counts of smaller asteroids and pickups around itself, pushes
 * each one outward, and then destroys its own object.
 */
using UnityEngine;

public class LDAsteroidActor : LDBaseCreatureAI
{
	[Header("Just Asteroid Things")]
	public GameObject Prefab_SmallerAsteroidsOnDeath;
	public Vector2 MinMaxSmallerAsteroids;

	public GameObject Prefab_PickupOnDeath;
	public Vector2 MinMaxPickups;

	protected override void Update()
	{
		base.Update();

		// Runs after the base AI update, so the movement step uses whatever goal the AI set this
		// frame.
		myMovementComponent.CalculateMoveThisFrame();
	}

	public override void OnKilled(LDGameActor source)
	{
		// Repeated kills are ignored once the actor is already dead, so debris spawns only once.
		if (bDeadAndDying)
		{
			return;
		}

		base.OnKilled(source);

		if (Prefab_SmallerAsteroidsOnDeath != null)
		{
			// The integer Random.Range excludes its maximum, hence the +1. For example, (1, 3)
			// yields 1, 2 or 3 pieces.
			int numToSpawn = Random.Range((int)MinMaxSmallerAsteroids.x, (int)MinMaxSmallerAsteroids.y + 1);
			for (int i = 0; i < numToSpawn; i++)
			{
				Vector2 vOffset = Random.insideUnitCircle;
				vOffset *= UnityEngine.Random.Range(0.5f, 2.0f);
				// The offset lies up to 2 units from the centre, and the same vector is used as
				// the push, so pieces fly away from the middle.
				LDGameActor newActor = theGame.SpawnActorPrefab((Vector2)vWorldPos + vOffset, Prefab_SmallerAsteroidsOnDeath);
				// The prefab must carry a TM_MovementComponent, otherwise AddImpulse fails.
				TM_MovementComponent moveComp = newActor.GetComponent<TM_MovementComponent>();
				moveComp.AddImpulse(vOffset, 0f); // blast 'em away!
			}
		}

		if (Prefab_PickupOnDeath != null)
		{
			int numToSpawn = Random.Range((int)MinMaxPickups.x, (int)MinMaxPickups.y + 1);
			for (int i = 0; i < numToSpawn; i++)
			{
				Vector2 vOffset = Random.insideUnitCircle;
				vOffset *= UnityEngine.Random.Range(0.5f, 2.0f);
				LDGameActor newActor = theGame.SpawnActorPrefab((Vector2)vWorldPos + vOffset, Prefab_PickupOnDeath);
				TM_MovementComponent moveComp = newActor.GetComponent<TM_MovementComponent>();
				moveComp.AddImpulse(vOffset, 0f); // blast 'em away!
			}
		}

		GameObject.Destroy(gameObject);
	}
}
