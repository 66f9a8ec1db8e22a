/*
 * Collection tower that takes energy from a player inside its trigger one unit at a time. Each
 * unit becomes a particle that flies to the tower, and every arrival adds to a counter that spawns
 * a new worker near the tower when it overflows.
 */
using UnityEngine;

public class LDCollectionTowerComponent : MonoBehaviour 
{
	/// <summary>
	/// Cooldown between pulses. It counts down only while a player stays in range.
	/// </summary>
	private float fPulseDelay;
	public TM_SpriteAnimator myAnimComponent;
	public LDGameActor myGameActor;
	public GameObject Prefab_CollectionParticle;

	public AudioClip clip_GetEnergy;
	public AudioClip clip_NewWorker;
	public float TimeBetweenCollectionPulses = 0.1f;
	public GameObject Prefab_WorkerToSpawn;
	public GameObject Prefab_ParticleSpawn;
	public int EnergyRequiredToSpawnWorker;
	private int iCurrentEnergy;
	private GameManager theGame;

	public void Start()
	{
		theGame = GameManager.GetGame();
		// Registers as a landmark, which is what workers and asteroid spawners measure distance
		// to.
		theGame.theAIManager.RegisterLandmark(myGameActor);
	}

	public void OnTriggerEnter2D(Collider2D hitObject)
	{
		OnHitObject(hitObject.gameObject);
	}
    
	public void OnTriggerStay2D(Collider2D hitObject)
	{
		OnHitObject(hitObject.gameObject);
	}

	protected bool OnHitObject(GameObject hitObject)
	{
        Debug.Log("Something is in my range! " + hitObject.name);
        LDPlayer player = hitObject.GetComponent<LDPlayer>();
        if (player != null)
        {
            if (fPulseDelay <= 0f && player.iEnergyCollected > 0)
            {
				StartCollectOneEnergy(player);
            }
            else
            {
                // Also runs when the player carries no energy, so the cooldown still elapses.
                fPulseDelay -= Time.deltaTime;
            }
        }
		// Always returns true.
		return true;
	}

	private void StartCollectOneEnergy(LDPlayer player)
	{
		player.iEnergyCollected--;

	   GameObject spawnedEnergy = Instantiate(Prefab_CollectionParticle);
		LDPickupProjectile projectile = spawnedEnergy.GetComponent<LDPickupProjectile>();
		projectile.myGameActor = projectile.GetComponent<LDGameActor>();
		projectile.myGameActor.vWorldPos = player.GetPickupCollectionPosition();
		// The particle starts at the player and calls OnEnergyReachesTower on arrival, so the
		// counter rises only when the particle lands.
		projectile.ForceBeginCollection(myGameActor, OnEnergyReachesTower);
		fPulseDelay = TimeBetweenCollectionPulses;		
	}

	public void OnEnergyReachesTower(LDPickupProjectile proj)
	{
		myAnimComponent.StartIfNotRunning("collect");
		myAnimComponent.behavior = EShepAnimBehavior.play_once_then_idle;

		TM_AudioManager.PlayClip(clip_GetEnergy);
		iCurrentEnergy++;

		// A worker needs one more arrival than the required amount. With 5 required, the sixth
		// arrival spawns it and resets the counter.
		if (iCurrentEnergy > EnergyRequiredToSpawnWorker)
		{
			iCurrentEnergy = 0;
			// The spawn point is 1 to 2.5 units from the tower in a random direction.
			Vector2 vSpawnPos = myGameActor.GetTargetingPosition() + UnityEngine.Random.insideUnitCircle.normalized * UnityEngine.Random.Range(1f, 2.5f);
			theGame.SpawnActorPrefab(vSpawnPos, Prefab_WorkerToSpawn);
			theGame.PlaySummoningPoof(vSpawnPos); // at the real pos
			TM_AudioManager.PlayClip(clip_NewWorker);
		}
	}
}
