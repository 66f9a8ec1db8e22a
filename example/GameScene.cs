// The host's part: builds in code the scene and prefabs that Unity would load from the scene file
// and prefab assets (shared/SCENE.md), with blank placeholder art and named placeholder clips.
// The start and the tests both build the game through this class.
using System;
using System.Collections.Generic;
using UnityEngine;
using TMPro;

public static class GameScene
{
	/// <summary>
	/// The layers are consecutive, 8 through 14, and Build sets collision only for pairs inside
	/// that range, so a new layer must stay within iLayerPlayer to iLayerLandmark.
	/// </summary>
	public const int iLayerPlayer = 8;
	public const int iLayerEnemy = 9;
	public const int iLayerEnemyShot = 10;
	public const int iLayerAlly = 11;
	public const int iLayerAllyShot = 12;
	public const int iLayerPickup = 13;
	public const int iLayerLandmark = 14;

	/// <summary>
	/// Pairs of layers that collide, in either order. Every other pair in the range is ignored,
	/// including a layer with itself, except enemy with enemy. For example, enemy shots hit the
	/// player, allies and landmarks, while ally shots hit only enemies.
	/// </summary>
	static readonly int[,] aCollidingLayers =
	{
		{ iLayerPlayer, iLayerPickup }, { iLayerPlayer, iLayerLandmark }, { iLayerEnemyShot, iLayerPlayer },
		{ iLayerEnemyShot, iLayerAlly }, { iLayerEnemyShot, iLayerLandmark }, { iLayerAllyShot, iLayerEnemy },
		{ iLayerEnemy, iLayerEnemy },
	};

	/// <summary>
	/// Assigned partway through Build by Effect("Explosion"). Asteroid, Creature and Spawner read
	/// it, so any call to them placed above that line would get null on the first build, or the
	/// previous build's prefab after that.
	/// </summary>
	static GameObject Prefab_Explosion;

	/// <summary>
	/// Resets the engine and builds every scene object and prefab; Engine.LoadScene then starts it.
	/// </summary>
	public static void Build(bool bSkipMenus)
	{
		// Runs first, so everything below is created after the engine and the input players have
		// been reset. This is what lets Build be called again for a fresh game.
		Engine.Reset();
		Rewired.ReInput.players.Reset();
		// Each unordered pair is visited once because b starts at a, and a layer paired with
		// itself is included. For example, (9,9) is listed, so it is set to collide; (8,12) is not
		// listed, so it is ignored.
		for (int a = iLayerPlayer; a <= iLayerLandmark; a++)
		{
			for (int b = a; b <= iLayerLandmark; b++)
			{
				Physics2D.IgnoreLayerCollision(a, b, !LayersCollide(a, b));
			}
		}

		// Prefabs
		GameObject Prefab_Star = Prefab("Star");
		Add<SpriteRenderer>(Prefab_Star);
		Add<LDBackgroundStar>(Prefab_Star);

		GameObject Prefab_Beam = Prefab("Beam");
		Add<MeshRenderer>(Prefab_Beam).material = new Material { mainTexture = new Texture2D(32, 16) };
		Add<LDBeamProjectile>(Prefab_Beam, b => { b.ratioLengthVsHeight = 1f; b.numBeamSpritesOnMaterial = 2; });

		// With six frames at the default 12 frames per second, each effect reaches its end about
		// half a second in. The play_once_and_hide effects then stay in place with their sprite
		// disabled, while Multifoom destroys itself.
		GameObject Prefab_SummoningPoof = Effect("SummoningPoof", EShepAnimBehavior.play_once_and_hide);
		GameObject Prefab_ChangingPoof = Effect("ChangingPoof", EShepAnimBehavior.play_once_and_hide);
		Prefab_Explosion = Effect("Explosion", EShepAnimBehavior.play_once_and_hide);
		GameObject Prefab_Multifoom = Effect("Multifoom", EShepAnimBehavior.play_once_and_destroy);
		Add<LDGameActor>(Prefab_Multifoom);

		// Each EnergyPickup awards 1 energy and each HealthPickup 20 health. CollectionParticle
		// awards nothing and gets no collider, so it makes no physics contact with the player's
		// layer.
		GameObject Prefab_EnergyPickup = Pickup("EnergyPickup", 1, 0f, true);
		GameObject Prefab_HealthPickup = Pickup("HealthPickup", 0, 20f, true);
		GameObject Prefab_CollectionParticle = Pickup("CollectionParticle", 0, 0f, false);
		// The small asteroid is built first because the big one names it as the prefab it breaks
		// into. The big one drops 1 to 2 small asteroids, and both drop 2 to 3 energy pickups.
		GameObject Prefab_AsteroidSmall = Asteroid("AsteroidSmall", new Vector2(8, 12), 10, null, Vector2.zero, new Vector2(1, 2), Prefab_EnergyPickup);
		GameObject Prefab_Asteroid = Asteroid("Asteroid", new Vector2(20, 30), 20, Prefab_AsteroidSmall, new Vector2(1, 2), new Vector2(2, 3), Prefab_EnergyPickup);

		GameObject Prefab_AsteroidSpawner = Prefab("AsteroidSpawner");
		Add<LDGameActor>(Prefab_AsteroidSpawner, a => a.Faction = EFaction.neutral);
		// This spawner creates the large Asteroid prefab after a delay in the range 8 to 15.
		Add<LDAsteroidSpawnComponent>(Prefab_AsteroidSpawner, s => { s.MinMaxSpawnDelay = new Vector2(8, 15); s.Prefab_ThingToSpawn = Prefab_Asteroid; });

		GameObject Prefab_Worker = Prefab("Worker", iLayerAlly);
		// The same creature instance becomes myOwningActor for both the movement and the
		// tile-worker components, so they are added only after Creature has returned it.
		LDBaseCreatureAI worker = Creature(Prefab_Worker, EFaction.player, new Vector2(10, 10), 0);
		Add<LDAIMovement>(Prefab_Worker, m => { m.myOwningActor = worker; m.walkableTerrain = ETerrainType.grass; m.BaseMoveSpeedTilesPerSecond = 2f; });
		Add<LDChangeTileWorkerComponent>(Prefab_Worker, w =>
		{
			w.myOwningActor = worker;
			w.myStateIfActive = ECreatureAIState.moving_to_work;
			w.WorkSearchRadius = 6;
			w.SecondsToFinishConversion = 0.5f;
			w.TerrainToConvertTo = ETerrainType.grass;
			w.MaxRangeFromLandmarkToBuild = 15f;
		});

		GameObject Prefab_CollectionTower = Prefab("CollectionTower", iLayerLandmark);
		// The tower prefab is used twice: the terrain manager uses it as the starting tower, and
		// the growth manager uses it as a landmark it can build later.
		LDGameActor tower = Landmark(Prefab_CollectionTower, 150f, Prefab_Multifoom);
		TM_SpriteAnimator towerAnim = Animator(Prefab_CollectionTower, EShepAnimBehavior.loop_idle, 4, "idle", "collect");
		Add<LDCollectionTowerComponent>(Prefab_CollectionTower, c =>
		{
			c.myGameActor = tower;
			c.myAnimComponent = towerAnim;
			c.Prefab_CollectionParticle = Prefab_CollectionParticle;
			c.clip_GetEnergy = Clip("clip_GetEnergy");
			c.clip_NewWorker = Clip("clip_NewWorker");
			c.TimeBetweenCollectionPulses = 0.1f;
			c.Prefab_WorkerToSpawn = Prefab_Worker;
			// Since each energy pickup gives 1, this equals two energy pickups' worth.
			c.EnergyRequiredToSpawnWorker = 2;
		});
		// Finish goes last. It adds the combat component pointing at the actor built above, plus a
		// collider of radius 4.
		Finish(Prefab_CollectionTower, tower, 4f);

		// Both shots travel at speed 8 and last 3 seconds; only their layer, faction and damage
		// differ. They must exist before the Hunt calls that are given them.
		GameObject Prefab_EnemyShot = Shot("EnemyShot", iLayerEnemyShot, EFaction.enemy, 5f);
		GameObject Prefab_AllyShot = Shot("AllyShot", iLayerAllyShot, EFaction.player, 8f);

		GameObject Prefab_Redstar = Prefab("Redstar", iLayerEnemy);
		// Hunt must come after Creature, because it looks up the combat component and the actor
		// that Creature added. Here that means one shot every 2 seconds once within range 8.
		Flyer(Prefab_Redstar, Creature(Prefab_Redstar, EFaction.enemy, new Vector2(10, 15), 50), 0.1f, 4f, 4f);
		Hunt(Prefab_Redstar, EAICombatMovementBehavior.go_ham, 0f, 8f, Prefab_EnemyShot, 2f, 1);

		GameObject Prefab_Fly = Prefab("Fly", iLayerEnemy);
		Flyer(Prefab_Fly, Creature(Prefab_Fly, EFaction.enemy, new Vector2(4, 6), 10), 0.15f, 5f, 2f);
		Hunt(Prefab_Fly, EAICombatMovementBehavior.stay_near_ally, 6f, 5f, Prefab_EnemyShot, 1.5f, 1);

		GameObject Prefab_Swarmer = Prefab("Swarmer");
		// Swarmer gets no layer, actor or collider here. It spreads 3 to 5 Flies, so Prefab_Fly
		// has to be built before it.
		Add<LDAISwarmMaster>(Prefab_Swarmer, s =>
		{
			s.Faction = EFaction.enemy;
			s.MinMaxTimeBetweenHops = new Vector2(1, 2);
			s.Prefab_SwarmBabby = Prefab_Fly;
			s.MinMaxBabbies = new Vector2(3, 5);
		});
		Add<SpriteRenderer>(Prefab_Swarmer);

		GameObject Prefab_Metalheart = Prefab("Metalheart", iLayerEnemy);
		Flyer(Prefab_Metalheart, Creature(Prefab_Metalheart, EFaction.enemy, new Vector2(40, 60), 150), 0.05f, 2.5f, 5f);
		// The two trailing numbers go into the gun's AnglesToFireMultipleProjectilesFrom list,
		// alongside its three shots per burst.
		Hunt(Prefab_Metalheart, EAICombatMovementBehavior.go_ham, 0f, 9f, Prefab_EnemyShot, 3f, 3, -15f, 15f);

		GameObject Prefab_BoneSat = Prefab("BoneSat", iLayerEnemy);
		Flyer(Prefab_BoneSat, Creature(Prefab_BoneSat, EFaction.enemy, new Vector2(25, 35), 100), 0.08f, 3f, 6f);
		Hunt(Prefab_BoneSat, EAICombatMovementBehavior.stay_near_anchor_point, 12f, 10f, Prefab_EnemyShot, 2.5f, 2);

		GameObject Prefab_Zeppelin = Prefab("Zeppelin", iLayerEnemy);
		// The creature is kept in a local so that Creature's default explosion can be replaced
		// with Multifoom. Flyer's return value is used to set the slow-down range, and the
		// keep-away distance is 0.
		LDBaseCreatureAI zeppelin = Creature(Prefab_Zeppelin, EFaction.enemy, new Vector2(200, 250), 500);
		zeppelin.Prefab_ExplosionOnDeath = Prefab_Multifoom;
		Flyer(Prefab_Zeppelin, zeppelin, 0.03f, 1.5f, 0f).RangeToTargetInWhichToSlowDown = 8f;
		Hunt(Prefab_Zeppelin, EAICombatMovementBehavior.destroy_landmarks, 0f, 10f, Prefab_EnemyShot, 3f, 3, -15f, 15f);
		Add<LDLandmarkDestroyingComponent>(Prefab_Zeppelin, d =>
		{
			d.Prefab_ProjectileDeathRay = Prefab_Beam;
			d.RangeForLandmarkDestroyingBeam = 6f;
			d.clip_BeamStart = Clip("clip_BeamStart");
			d.clip_Success = Clip("clip_Success");
		});

		GameObject Prefab_DefenseTower = Prefab("DefenseTower", iLayerAlly);
		// The defense tower gets no Flyer. It stays near its anchor point with a leash of 1 and
		// fires ally shots within range 10.
		Creature(Prefab_DefenseTower, EFaction.player, new Vector2(80, 80), 0);
		Hunt(Prefab_DefenseTower, EAICombatMovementBehavior.stay_near_anchor_point, 1f, 10f, Prefab_AllyShot, 1f, 1);

		GameObject Prefab_Escort = Prefab("Escort", iLayerAlly);
		Flyer(Prefab_Escort, Creature(Prefab_Escort, EFaction.player, new Vector2(20, 20), 0), 0.15f, 6f, 1.5f);
		Hunt(Prefab_Escort, EAICombatMovementBehavior.stay_near_ally, 5f, 7f, Prefab_AllyShot, 1f, 1);

		// The tree spawner produces health pickups after 8 seconds. The water spawner produces
		// Escorts after 15 seconds and is the only one anchored.
		GameObject Prefab_TreeSpawner = Spawner("TreeSpawner", Prefab_HealthPickup, 8f, false);
		GameObject Prefab_WaterSpawner = Spawner("WaterSpawner", Prefab_Escort, 15f, true);

		// Scene objects, in the order Unity would wake and start them
		GameObject goCamera = new GameObject("Main Camera");
		// Camera.main finds the camera through this tag.
		goCamera.tag = "MainCamera";
		Add<Camera>(goCamera);
		// The start position (100,100) matches the terrain's vStartLocation, which is the middle
		// of the 200 by 200 world.
		LDCameraManager theCamera = Add<LDCameraManager>(goCamera, c => { c.pxPerTile = 16; c.StartWorldPos = new Vector2(100, 100); });

		GameObject goTerrain = new GameObject("TerrainManager");
		Add<MeshFilter>(goTerrain);
		Add<MeshRenderer>(goTerrain).material = new Material { mainTexture = new Texture2D(384, 480) };
		// PlayerActor is set further down, after the player exists. Until then the terrain manager
		// holds only its prefabs and sizes.
		LDTerrainManager theTerrain = Add<LDTerrainManager>(goTerrain, t =>
		{
			t.Prefab_Star = Prefab_Star;
			t.iWorldWidth = 200;
			t.iWorldHeight = 200;
			t.vStartLocation = new Vector2(100, 100);
			t.Prefab_StartingTowerActor = Prefab_CollectionTower;
		});

		Add<LDAIManager>(new GameObject("AIManager"));

		Add<LDWorldSpawnManager>(new GameObject("WorldSpawnManager"), w =>
		{
			w.Prefab_AsteroidObject = Prefab_Asteroid;
			w.Prefab_AsteroidSpawner = Prefab_AsteroidSpawner;
			w.Prefab_Enemy_Redstar = Prefab_Redstar;
			w.Prefab_Enemy_Swarmer = Prefab_Swarmer;
			w.Prefab_Enemy_Metalheart = Prefab_Metalheart;
			w.Prefab_Enemy_BoneSat = Prefab_BoneSat;
			w.Prefab_Enemy_Zeppelin = Prefab_Zeppelin;
		});

		Add<LDGrowthManager>(new GameObject("GrowthManager"), g =>
		{
			g.Prefab_ChangingPoof = Prefab_ChangingPoof;
			g.clip_NewLandmark = Clip("clip_NewLandmark");
			g.Prefab_WaterSpawner = Prefab_WaterSpawner;
			g.TimeBetweenCheckWaterSpawners = 10f;
			g.GrowthScoreRequiredToMakeWaterSpawners = 20;
			g.Prefab_TreeSpawner = Prefab_TreeSpawner;
			g.TimeBetweenCheckTreeSpawners = 8f;
			g.GrowthScoreRequiredToMakeTreeSpawners = 10;
			g.Prefab_DefenseTower = Prefab_DefenseTower;
			g.TimeBetweenCheckDefenseTower = 12f;
			g.GrowthScoreRequiredToMakeDefenseTower = 30;
			g.Prefab_CollectionTower = Prefab_CollectionTower;
			g.TimeBetweenCheckCollectionTower = 15f;
			g.GrowthScoreRequiredToMakeCollectionTower = 60;
		});

		// The player is a root object on the player layer. Finish adds its combat component and a
		// collider of radius 0.75.
		GameObject goPlayer = Obj("Player", iLayerPlayer, null);
		Animator(goPlayer, EShepAnimBehavior.loop_idle, 4, "idle", "hurt");
		LDPlayer thePlayer = Add<LDPlayer>(goPlayer, p =>
		{
			p.MaxHealthRange = new Vector2(100, 100);
			p.Faction = EFaction.player;
			p.clip_GainHealth = Clip("clip_GainHealth");
			p.clip_GainEnergy = Clip("clip_GainEnergy");
			p.clip_TakeDamage = Clip("clip_TakeDamage");
			p.clip_DiedLol = Clip("clip_DiedLol");
		});
		Add<LDPlayerMovement>(goPlayer, m => m.PlayerSpeed = 6f);
		Finish(goPlayer, thePlayer, 0.75f);
		// The weapon and its beam anchor are children on the same layer. The anchor sits 0.5 up in
		// the weapon's local space, so it follows the weapon's position and rotation.
		GameObject goWeapon = Obj("Weapon", iLayerPlayer, goPlayer);
		Animator(goWeapon, EShepAnimBehavior.loop_idle, 4, "idle", "fire");
		GameObject goBeamAnchor = Obj("BeamAnchor", iLayerPlayer, goWeapon);
		goBeamAnchor.transform.localPosition = new Vector3(0f, 0.5f);
		// The player and the weapon refer to each other. The weapon gets the player through setup,
		// and the player gets the weapon through this assignment.
		thePlayer.mainWeapon = Add<LDWeaponBeam>(goWeapon, w =>
		{
			w.myOwningActor = thePlayer;
			w.Prefab_BeamProjectile = Prefab_Beam;
			w.beamAnchorObject = goBeamAnchor;
			w.MaxBeams = 5;
			w.BeamDPS = 30f;
			w.clip_BeamHit = Clip("clip_BeamHit");
		});
		// These two links wait until here because the camera and the terrain were created before
		// the player.
		theTerrain.PlayerActor = thePlayer;
		theCamera.focusActor = thePlayer;

		// Each panel is a direct child of goHUD, and its texts are children of the panel.
		// Program.PrintScreen walks the panels in that order.
		GameObject goHUD = new GameObject("HUD");
		GameObject goAttract = Obj("UI_Attract", 0, goHUD);
		Text(goAttract, "Title", "Press fire or aim to start");
		// Text returns the TMP component, so .gameObject gives UI_Attract the object itself.
		GameObject goClearName = Text(goAttract, "btnClearHighScoreName", "Clear saved name").gameObject;
		Add<UI_Attract>(goAttract, u =>
		{
			u.clip_StartGame = Clip("clip_StartGame");
			u.clip_ClearPrefs = Clip("clip_ClearPrefs");
			u.btnClearHighScoreName = goClearName;
		});

		GameObject goEnterName = Obj("UI_EnterName", 0, goHUD);
		Text(goEnterName, "Label", "Enter your name");
		Add<UI_EnterName>(goEnterName).txtNewName = Text(goEnterName, "NewName", "");

		GameObject goGameOver = Obj("UI_GameOver", 0, goHUD);
		Add<UI_GameOver>(goGameOver, u => { u.txtInformation = Text(goGameOver, "Information", ""); u.txtScore = Text(goGameOver, "Score", ""); });

		GameObject goGameplay = Obj("UI_Gameplay", 0, goHUD);
		Add<UI_Gameplay>(goGameplay, u =>
		{
			u.txt_health = Text(goGameplay, "Health", "");
			u.txt_energy = Text(goGameplay, "Energy", "");
			u.txt_planet = Text(goGameplay, "Planet", "");
			u.txt_score = Text(goGameplay, "Score", "");
			u.txt_location = Text(goGameplay, "Location", "");
			u.txt_alart = Text(goGameplay, "Alert", "Your planet is under attack!");
			u.txt_how2play = Text(goGameplay, "HowToPlay", "Move with the left stick, aim the right stick to beam. Bring energy to the tower to make workers.");
		});

		GameObject goLeaderboards = Obj("UI_Leaderboards", 0, goHUD);
		// Ten rows are built, each holding Rank, Name and Score texts. UI_Leaderboards is added
		// only after all rows exist.
		for (int i = 0; i < 10; i++)
		{
			GameObject goRow = Obj("Row" + i, 0, goLeaderboards);
			Text(goRow, "Rank", "");
			Text(goRow, "Name", "");
			Text(goRow, "Score", "");
		}
		Add<UI_Leaderboards>(goLeaderboards);

		// Added last. SkipMenusJustPlay comes from Build's argument, and HUDFolder is the object
		// PrintScreen reads.
		Add<GameManager>(new GameObject("GameManager"), g =>
		{
			g.SkipMenusJustPlay = bSkipMenus;
			g.HUDFolder = goHUD;
			g.MinRangeToAlertPlayerAboutBaseAttack = 15f;
			g.color_Red = Color.red;
			g.color_Orange = new Color(1f, 0.5f, 0f);
			g.color_Gold = new Color(1f, 0.84f, 0f);
			g.Prefab_SummoningPoof = Prefab_SummoningPoof;
			g.Prefab_Multifoom = Prefab_Multifoom;
		});
	}

	static bool LayersCollide(int a, int b)
	{
		// A linear scan that tests each pair both ways. For example, (12,9) matches
		// {iLayerAllyShot, iLayerEnemy} through the swapped test.
		for (int i = 0; i < aCollidingLayers.GetLength(0); i++)
		{
			if ((aCollidingLayers[i, 0] == a && aCollidingLayers[i, 1] == b) || (aCollidingLayers[i, 0] == b && aCollidingLayers[i, 1] == a))
			{
				return true;
			}
		}
		return false;
	}

	static GameObject Obj(string strName, int iLayer, GameObject parent)
	{
		GameObject go = new GameObject(strName);
		go.layer = iLayer;
		// A null parent leaves the object at the root.
		if (parent != null)
		{
			go.transform.parent = parent.transform;
		}
		return go;
	}

	static GameObject Prefab(string strName, int iLayer = 0)
	{
		// Layer 0 unless one is given; Engine.AsPrefab turns the new object into a prefab.
		return Engine.AsPrefab(Obj(strName, iLayer, null));
	}

	static T Add<T>(GameObject go, Action<T> setup = null) where T : Component
	{
		T component = go.AddComponent<T>();
		// Setup runs on the new component before Add returns it, so its fields are set by the time
		// the caller gets it.
		if (setup != null)
		{
			setup(component);
		}
		return component;
	}

	static AudioClip Clip(string strName)
	{
		// Each call makes a new clip object, even for names already used.
		return new AudioClip(strName, 0.5f);
	}

	static TextMeshProUGUI Text(GameObject parent, string strName, string strText)
	{
		// The text object goes on layer 0 under the parent, and its TMP text is set.
		return Add<TextMeshProUGUI>(Obj(strName, 0, parent), t => t.text = strText);
	}

	/// <summary>
	/// A SpriteRenderer and an animator whose animations each have blank frames named after them.
	/// </summary>
	static TM_SpriteAnimator Animator(GameObject go, EShepAnimBehavior behavior, int iFrames, params string[] aNames)
	{
		Add<SpriteRenderer>(go);
		return Add<TM_SpriteAnimator>(go, a =>
		{
			a.behavior = behavior;
			foreach (string strName in aNames)
			{
				// Each name gets iFrames blank sprites named after it. For example, the tower's
				// "idle" and "collect" with 4 give two animations of 4 frames each, and the first
				// name listed is the one the animator starts on.
				List<Sprite> listFrames = new List<Sprite>();
				for (int i = 0; i < iFrames; i++)
				{
					listFrames.Add(new Sprite(strName));
				}
				a.Animations.Add(new TM_SpriteAnimation { strName = strName, Frames = listFrames });
			}
		});
	}

	static GameObject Effect(string strName, EShepAnimBehavior behavior)
	{
		// One animation named after the effect, six frames long, on layer 0.
		GameObject go = Prefab(strName);
		Animator(go, behavior, 6, strName);
		return go;
	}

	/// <summary>
	/// The combat component pointing at its actor, and the collider when a radius is given.
	/// </summary>
	static void Finish(GameObject go, LDGameActor actor, float fRadius)
	{
		Add<LDCombatComponent>(go, c => c.myOwningActor = actor);
		// A radius of 0 skips the collider, which is what Asteroid passes, so asteroids get no
		// CircleCollider2D from here.
		if (fRadius > 0f)
		{
			Add<CircleCollider2D>(go, c => c.radius = fRadius);
		}
	}

	static GameObject Pickup(string strName, int iEnergy, float fHealth, bool bCollider)
	{
		GameObject go = Prefab(strName, iLayerPickup);
		LDGameActor actor = Add<LDGameActor>(go, a => a.Faction = EFaction.neutral);
		// The movement and the pickup refer to each other. The movement is created first and
		// handed to the pickup's setup, then myProjectile is set once the pickup exists.
		LDProjectileMovementComponent movement = Add<LDProjectileMovementComponent>(go);
		LDPickupProjectile pickup = Add<LDPickupProjectile>(go, p =>
		{
			p.EnergyAwarded = iEnergy;
			p.HealthAwarded = fHealth;
			p.fSpeed = 4f;
			p.myGameActor = actor;
			p.myMovementComponent = movement;
		});
		pickup.sprog = Add<TM_SproggiwoodCoinMotionComponent>(go);
		movement.myProjectile = pickup;
		Add<SpriteRenderer>(go);
		if (bCollider)
		{
			Add<CircleCollider2D>(go, c => c.radius = 1f);
		}
		return go;
	}

	static GameObject Asteroid(string strName, Vector2 vHealth, int iScore, GameObject smaller, Vector2 vSmaller, Vector2 vPickups, GameObject pickup)
	{
		GameObject go = Prefab(strName);
		// The large and small asteroids share explosions, 2 to 4 of them within radius 1, read
		// from the static Prefab_Explosion.
		LDAsteroidActor asteroid = Add<LDAsteroidActor>(go, a =>
		{
			a.Faction = EFaction.neutral;
			a.MaxHealthRange = vHealth;
			a.ScoreValueOnDeath = iScore;
			a.Prefab_SmallerAsteroidsOnDeath = smaller;
			a.MinMaxSmallerAsteroids = vSmaller;
			a.Prefab_PickupOnDeath = pickup;
			a.MinMaxPickups = vPickups;
			a.Prefab_ExplosionOnDeath = Prefab_Explosion;
			a.MinMaxExplosionsOnDeath = new Vector2(2, 4);
			a.MaxExplosionRadius = 1f;
		});
		Add<TM_MovementComponent>(go);
		Finish(go, asteroid, 0f);
		Add<SpriteRenderer>(go);
		return go;
	}

	static GameObject Shot(string strName, int iLayer, EFaction faction, float fDamage)
	{
		GameObject go = Prefab(strName, iLayer);
		Add<LDGameActor>(go, a => a.Faction = faction);
		// The TM_Projectile is created inside this statement and stored on the movement at once.
		// Speed 8 and lifetime 3 apply to every shot.
		LDProjectileMovementComponent movement = Add<LDProjectileMovementComponent>(go, m => m.MustConvertTransformToGamePos = true);
		movement.myProjectile = Add<TM_Projectile>(go, p => { p.fSpeed = 8f; p.fDamage = fDamage; p.fLifetime = 3f; });
		Add<SpriteRenderer>(go);
		Add<CircleCollider2D>(go, c => c.radius = 0.3f);
		return go;
	}

	static LDBaseCreatureAI Creature(GameObject go, EFaction faction, Vector2 vHealth, int iScore)
	{
		// These settings are shared by all creatures: chill time 0.5 to 1, removal right at death,
		// and 1 to 2 explosions within radius 0.5. Callers override fields afterwards, as the
		// Zeppelin does.
		LDBaseCreatureAI creature = Add<LDBaseCreatureAI>(go, a =>
		{
			a.Faction = faction;
			a.MaxHealthRange = vHealth;
			a.ScoreValueOnDeath = iScore;
			a.MinMaxChillTime = new Vector2(0.5f, 1f);
			a.TimeToDestroyAfterDying = 0f;
			a.Prefab_ExplosionOnDeath = Prefab_Explosion;
			a.MinMaxExplosionsOnDeath = new Vector2(1, 2);
			a.MaxExplosionRadius = 0.5f;
		});
		Add<SpriteRenderer>(go);
		Finish(go, creature, 0.5f);
		return creature;
	}

	static LDAIMovementFlyingHunter Flyer(GameObject go, LDGameActor actor, float fAcceleration, float fMaxSpeed, float fKeepAway)
	{
		return Add<LDAIMovementFlyingHunter>(go, f =>
		{
			f.myOwningActor = actor;
			f.AccelerationPerSecond = fAcceleration;
			f.MaxFlightSpeed = fMaxSpeed;
			f.MinDistanceFromGoalForKeepAway = fKeepAway;
		});
	}

	/// <summary>
	/// The hunt action and its child "Gun", fired at the target when in range.
	/// </summary>
	static void Hunt(GameObject go, EAICombatMovementBehavior behavior, float fLeash, float fRange, GameObject shot, float fCooldown, int iShots, params float[] aAngles)
	{
		// The gun is a child named "Gun" on its owner's layer. Its combat component is looked up
		// on go, so Creature must have run first, or the lookup finds nothing.
		TM_Weapon gun = Add<TM_Weapon>(Obj("Gun", go.layer, go), w =>
		{
			w.OwningCombatComponent = go.GetComponent<LDCombatComponent>();
			w.Prefab_Projectile = shot;
			w.BurstCooldown = fCooldown;
			w.ShotsPerBurst = iShots;
			w.DelayBetweenShots = 0.15f;
			w.ProjectileSpeedMultiplier = 1f;
			w.AnglesToFireMultipleProjectilesFrom.AddRange(aAngles);
		});
		// The owner is set through the LDAIDoActionComponent view of the component, using the
		// actor found on go. Hunt must therefore follow Creature here as well.
		Add<LDHuntAndKillActionComponent>(go, h =>
		{
			((LDAIDoActionComponent)h).myOwningActor = go.GetComponent<LDGameActor>();
			h.myStateIfActive = ECreatureAIState.chasing;
			h.CombatBehavior = behavior;
			h.LeashRangeIfAttached = fLeash;
			h.FiringRange = fRange;
			h.WeaponsToFire.Add(gun);
		});
	}

	static LDGameActor Landmark(GameObject go, float fHealth, GameObject explosion)
	{
		// The landmark's health range has equal ends, so it always starts at fHealth.
		return Add<LDGameActor>(go, a =>
		{
			a.Faction = EFaction.player;
			a.MaxHealthRange = new Vector2(fHealth, fHealth);
			a.TimeToDestroyAfterDying = 0f;
			a.Prefab_ExplosionOnDeath = explosion;
		});
	}

	static GameObject Spawner(string strName, GameObject creature, float fSecondsUntilReady, bool bAnchor)
	{
		// Both spawners have 50 health, spawn when the player is near, and get a collider of
		// radius 2.5. Their animator starts on "empty", the first animation listed.
		GameObject go = Prefab(strName, iLayerLandmark);
		LDGameActor actor = Landmark(go, 50f, Prefab_Explosion);
		TM_SpriteAnimator anim = Animator(go, EShepAnimBehavior.loop_idle, 4, "empty", "growing", "ready");
		Add<LDSpawnerComponent>(go, s =>
		{
			s.myOwningActor = actor;
			s.Prefab_CreatureToSpawn = creature;
			s.SecondsUntilReady = fSecondsUntilReady;
			s.myAnimComponent = anim;
			s.SpawnWhenPlayerIsNear = true;
			s.AnchorToTheCreatureThatSpawnedMe = bAnchor;
			s.clip_OnSpawn = Clip("clip_OnSpawn");
		});
		Finish(go, actor, 2.5f);
		return go;
	}
}
