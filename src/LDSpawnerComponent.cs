/*
 * Spawner that grows over SecondsUntilReady, moving its animation through empty, growing and
 * ready. Once ready, it spawns its creature prefab at the owning actor's targeting position when
 * the player touches its trigger. Spawning optionally anchors the new actor to the player, plays a
 * sound and restarts the growth cycle.
 */
using UnityEngine;

public class LDSpawnerComponent : MonoBehaviour {
	[Header("Just Spawner Things <3")]
	public LDGameActor	myOwningActor;
	public GameObject	Prefab_CreatureToSpawn;
	public float 		SecondsUntilReady;

	public TM_SpriteAnimator myAnimComponent;

	public bool			AnchorToTheCreatureThatSpawnedMe;
	public bool			SpawnWhenPlayerIsNear;
	bool				bReadyToSpawn;

	public AudioClip	clip_OnSpawn;

	float 				fSpawnLife;

	GameManager theGame;

	protected virtual void Update()
	{
		fSpawnLife += Time.deltaTime;

		// Elapsed fraction of the wait. With SecondsUntilReady 4, after 1 s it is 0.25 (empty) and
		// after 3 s it is 0.75 (growing). A value of zero divides to infinity, so the spawner is
		// ready on the first frame.
		float percLife = fSpawnLife / (SecondsUntilReady);

		if( percLife < 0.5f )
		{
			myAnimComponent.StartIfNotRunning("empty");
		}
		else if(percLife < 1.0f)
		{
			myAnimComponent.StartIfNotRunning("growing");
		}
		else
		{
			myAnimComponent.StartIfNotRunning("ready");
			bReadyToSpawn = true;
		}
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
		theGame = GameManager.GetGame ();

		if (hitObject == theGame.thePlayer.gameObject)
		{	
			// OnTriggerStay2D also arrives here, so a player who stays in the trigger starts a
			// spawn as soon as the next cycle is ready.
			if( SpawnWhenPlayerIsNear && bReadyToSpawn )
			{
				SpawnMyCreature( hitObject.GetComponent<LDGameActor>());
			}
		}
		
		return true;
	}

	void SpawnMyCreature(LDGameActor creatureWhoWokeMeUp)
	{

		LDGameActor newActor = theGame.SpawnActorPrefab(myOwningActor.GetTargetingPosition(), Prefab_CreatureToSpawn);

		if( AnchorToTheCreatureThatSpawnedMe )
		{
			newActor.SetAnchorActor(creatureWhoWokeMeUp);
		}

		// Clearing both puts the spawner back at the start of the empty, growing, ready cycle.
		bReadyToSpawn = false;
		fSpawnLife = 0.0f;

		TM_AudioManager.PlayClip(clip_OnSpawn);
	}
}
