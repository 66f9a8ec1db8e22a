/*
 * Drives the scene built by GameTest through one scenario per test and checks game state, score,
 * HUD text, started sounds and live objects. Each test loads a fresh scene with random seed 7 and
 * its own prefs file, then steps the engine. RunUntil steps up to 60 frames per second of the
 * given time, so 0.1 s means at most 6 frames, and it returns whether the condition held. Most
 * timings are checked from both sides: the state is asserted unchanged just before a delay ends
 * and changed just after it. A destroyed actor is detected by comparing it to null, which the
 * engine's equality makes true once it is destroyed.
 */
using System.Linq;
using TMPro;
using UnityEngine;
using Xunit;

/// <summary>
/// One test a job of shared/DESIGN.md, through the start's scene.
/// </summary>
public class JobTests : GameTest
{
	/// <summary>
	/// Takes the first collection tower in scene order, which matters once a second tower exists;
	/// with no tower, indexing the empty array throws.
	/// </summary>
	LDGameActor Tower { get { return Live("CollectionTower(Clone)")[0].GetComponent<LDGameActor>(); } }
	GameObject Prefab_Asteroid { get { return theGame.theWorldSpawnManager.Prefab_AsteroidObject; } }
	GameObject Prefab_Worker { get { return Tower.GetComponent<LDCollectionTowerComponent>().Prefab_WorkerToSpawn; } }
	GameObject Prefab_Redstar { get { return theGame.theWorldSpawnManager.Prefab_Enemy_Redstar; } }

	/// <summary>
	/// Scans every tile index below Width*Height, so the total changes only when the terrain itself
	/// changes.
	/// </summary>
	static int CountGrass(MapGrid theWorld)
	{
		int iCount = 0;
		for (int i = 0; i < theWorld.Width * theWorld.Height; i++)
		{
			iCount += theWorld.GetTerrainForTile(i) == ETerrainType.grass ? 1 : 0;
		}
		return iCount;
	}

	/// <summary>Every quad of the terrain window shows the map tile under it.</summary>
	void AssertTerrainShowsTheMap()
	{
		Mesh mesh = GameObject.Find("TerrainManager").GetComponent<MeshFilter>().mesh;
		Vector2 vCamera = theGame.theCamera.GetWorldPosition();
		// The window is 84 quads wide and 49 high, starting 42 left of and 24 below the camera,
		// rounded down; a camera at x 100.5 gives iLeft = floor(58.5) = 58.
		int iLeft = (int)Mathf.Floor(vCamera.x - 42);
		int iBottom = (int)Mathf.Floor(vCamera.y - 24);
		for (int y = 0; y < 49; y++)
		{
			for (int x = 0; x < 84; x++)
			{
				int iTexture = (int)theGame.theWorld.GetTile(iLeft + x, iBottom + y);
				// Quads are laid out row by row with four vertices each, so the first UV of quad
				// (x, y) is at (y*84+x)*4. The tile value picks a cell in 16 columns: for example,
				// 18 gives u 0.0625*2 = 0.125 and v 0.05*1 = 0.05.
				Assert.True(new Vector2(0.0625f * (iTexture % 16), 0.05f * (iTexture / 16)) == mesh.uv[(y * 84 + x) * 4]);
			}
		}
	}

	[Fact]
	public void TitleScreen_FireOrAimStartsAGameOnlyAfterItsDelay()
	{
		Load();
		// Fire is held from the start. At 2.8 s the title still waits and by 3.1 s the game has
		// begun, so the title's delay ends between the two.
		input.SetButton("FireWeapon", true);
		Engine.Run(2.8f);
		Assert.Equal(EGameState.attract, theGame.GetGameState());
		Assert.Contains("Press fire or aim to start", Screen("UI_Attract"));
		Engine.Run(0.3f);
		Assert.Equal(EGameState.gameplay, theGame.GetGameState());
		Assert.Equal("", Screen("UI_Attract"));
		Assert.Contains("clip_StartGame", AudioSource.clipsStarted);

		// The second Load rebuilds the scene, and here the aim stick alone starts the game.
		Load();
		input.SetAxis("AimHorizontal", 1f);
		Engine.Run(3.1f);
		Assert.Equal(EGameState.gameplay, theGame.GetGameState());
	}

	[Fact]
	public void TitleButtons_ClearNameShowsOnlyWithASavedNameResetClearsItAndExitQuits()
	{
		// Version 1 marks current prefs, which are kept; the last test shows an older version
		// being wiped.
		SavePrefs("{\"Ints\":{\"version\":1},\"Strings\":{\"highscorename\":\"Ann\"}}");
		Load();
		Engine.Step();
		Assert.Contains("Clear saved name", Screen("UI_Attract"));

		Send("UI_Attract", "OnClick_Reset");
		Assert.DoesNotContain("Clear saved name", Screen("UI_Attract"));
		Assert.Equal("", PlayerPrefs.GetString("highscorename"));
		Assert.Contains("clip_ClearPrefs", AudioSource.clipsStarted);

		Assert.False(Application.quitRequested);
		Send("UI_Attract", "OnClick_Exit");
		Assert.True(Application.quitRequested);
	}

	[Fact]
	public void NewGame_BuildsTheIslandTowerPlayerAndAsteroidRingsAndARestartClearsTheOldGame()
	{
		StartGame();
		MapGrid theWorld = theGame.theWorld;
		// On row 100, tiles at x 100 and 104 are grass and 106 is empty space.
		Assert.Equal(ETerrainType.grass, theWorld.GetTerrainForTile(100, 100));
		Assert.Equal(ETerrainType.grass, theWorld.GetTerrainForTile(104, 100));
		Assert.Equal(ETerrainType.empty_space, theWorld.GetTerrainForTile(106, 100));
		Assert.Single(Live("CollectionTower(Clone)"));
		// The tower stands on the centre of tile (100, 100), and the player starts two tiles above
		// it.
		Assert.True(new Vector2(100.5f, 100.5f) == (Vector2)Tower.vWorldPos);
		Assert.True(new Vector2(100.5f, 102.5f) == (Vector2)thePlayer.vWorldPos);
		Assert.Equal(0, theGame.GetScore());

		Vector2 vStart = new Vector2(100, 100);
		GameObject[] aAsteroids = Live("Asteroid(Clone)");
		// Rings are measured from (100, 100): at least 15 asteroids lie 14 to about 30 away, and
		// at least 15 spawners lie 22 to about 40 away.
		Assert.True(aAsteroids.Count(a => ((Vector2)a.GetComponent<LDGameActor>().vWorldPos - vStart).magnitude is >= 14f and <= 30.01f) >= 15);
		Assert.True(Live("AsteroidSpawner(Clone)").Count(s => ((Vector2)s.GetComponent<LDGameActor>().vWorldPos - vStart).magnitude is >= 22f and <= 40.01f) >= 15);
		Assert.True(Live("AsteroidSpawner(Clone)").Length > 100);

		// Player damage counts double, so 10 leaves 80 health. The restart must restore 100 and
		// destroy the old game's objects within a frame, which comparing the kept asteroid to null
		// detects.
		thePlayer.TakeDamage(10f, null);
		theGame.StartNewGame();
		Engine.Step();
		Assert.True(aAsteroids[0] == null);
		Assert.Single(Live("CollectionTower(Clone)"));
		Assert.Equal(100, thePlayer.GetHealth());
	}

	[Fact]
	public void Flying_TheMoveStickMovesThePlayerAndTheCameraStarsTerrainAndHudFollow()
	{
		StartGame();
		Vector2 vCameraStart = theGame.theCamera.GetWorldPosition();
		Transform trStar = Live("Star(Clone)")[0].transform;
		Vector3 vStarStart = trStar.position;

		input.SetAxis("MoveHorizontal", 1f);
		Engine.Run(1f);
		input.SetAxis("MoveHorizontal", 0f);
		Engine.Run(2f);

		// One second at full stick carries the player six tiles, from 100.5 to 106.5, and two
		// seconds at rest add nothing. The camera trails behind, having moved at least five tiles
		// without passing the player.
		Assert.InRange(thePlayer.vWorldPos.x, 106.4f, 106.6f);
		Assert.InRange(theGame.theCamera.GetWorldPosition().x, vCameraStart.x + 5f, 106.6f);
		Assert.True(vStarStart != trStar.position);
		Assert.Contains("[106.5,102.5]", Screen("UI_Gameplay"));
		AssertTerrainShowsTheMap();
	}

	[Fact]
	public void Beam_TheAimStickKillsTargetsInItsConeAndScoresTimesThePlanetMultiplier()
	{
		StartGame();
		// This takes the player far from the asteroid rings around (100, 100) before the three
		// test asteroids are placed.
		thePlayer.vWorldPos = new Vector3(-30f, -30f);
		LDGameActor ahead = Spawn(Prefab_Asteroid, new Vector2(5, 0));
		LDGameActor behind = Spawn(Prefab_Asteroid, new Vector2(-5, 0));
		LDGameActor above = Spawn(Prefab_Asteroid, new Vector2(0, 6));
		// An asteroid kill scores 20 at the start's growth, as the asteroid test shows; growth 100
		// makes it 22 here.
		theGame.theGrowthManager.iGrowthScore = 100;
		Engine.Step();

		input.SetAxis("AimHorizontal", 1f);
		Assert.True(RunUntil(() => ahead == null, 2f));
		Assert.Equal(22, theGame.GetScore());
		// The asteroids 5 behind and 6 above lie outside the cone aimed along +x.
		Assert.False(behind.IsDead());
		Assert.False(above.IsDead());
		Assert.Contains("clip_BeamHit", AudioSource.clipsStarted);
	}

	[Fact]
	public void Asteroids_BurstIntoFragmentsAndPickupsAndSpawnersRespawnThemOrLeaveNearALandmark()
	{
		StartGame();
		int iSmall = Live("AsteroidSmall(Clone)").Length;
		int iPickups = Live("EnergyPickup(Clone)").Length;
		LDGameActor rock = Spawn(Prefab_Asteroid, new Vector2(0, 20));
		Engine.Step();
		// A kill credited to the player scores 20. The burst adds one or two fragments and two or
		// three energy pickups, counted against what stood before.
		rock.TakeDamage(1000f, thePlayer);
		Engine.Step();
		Assert.True(rock == null);
		Assert.Equal(20, theGame.GetScore());
		Assert.InRange(Live("AsteroidSmall(Clone)").Length - iSmall, 1, 2);
		GameObject[] aPickups = Live("EnergyPickup(Clone)");
		Assert.InRange(aPickups.Length - iPickups, 2, 3);
		LDGameActor pickup = aPickups.Last().GetComponent<LDGameActor>();
		Vector3 vPickupStart = pickup.vWorldPos;
		Engine.Run(1f);
		Assert.True(vPickupStart != pickup.vWorldPos);

		GameObject Prefab_Spawner = theGame.theWorldSpawnManager.Prefab_AsteroidSpawner;
		// A spawner three tiles from the tower is gone within 0.1 s. One 40 tiles left of and
		// below the player stays, keeping an asteroid on its own spot.
		LDGameActor nearSpawner = theGame.SpawnActorPrefab((Vector2)Tower.vWorldPos + new Vector2(3, 0), Prefab_Spawner);
		LDGameActor farSpawner = Spawn(Prefab_Spawner, new Vector2(-40, -40));
		Engine.Run(0.1f);
		Assert.True(nearSpawner == null);
		// Finds the asteroid within 0.1 of the far spawner (squared distance under 0.01), or null
		// when none is there.
		System.Func<LDGameActor> spawned = () => Live("Asteroid(Clone)").Select(a => a.GetComponent<LDGameActor>())
			.FirstOrDefault(a => ((Vector2)(a.vWorldPos - farSpawner.vWorldPos)).sqrMagnitude < 0.01f);
		spawned().TakeDamage(1000f, null);
		// No asteroid is there for 7.9 s after the kill, then one appears within a further 7.2 s,
		// so the respawn falls between 7.9 and 15.1 s.
		Engine.Run(7.9f);
		Assert.Null(spawned());
		Assert.True(RunUntil(() => spawned() != null, 7.2f));
	}

	[Fact]
	public void Pickups_ATouchedOneFliesIntoThePlayerAndGivesEnergyOrHealth()
	{
		StartGame();
		// The energy pickup is what an asteroid drops on death; the health pickup is the creature
		// a tree spawner makes.
		GameObject Prefab_Energy = Prefab_Asteroid.GetComponent<LDAsteroidActor>().Prefab_PickupOnDeath;
		GameObject Prefab_Health = theGame.theGrowthManager.Prefab_TreeSpawner.GetComponent<LDSpawnerComponent>().Prefab_CreatureToSpawn;
		LDGameActor energy = Spawn(Prefab_Energy, new Vector2(4, 2));
		// While the player stands still, a pickup at offset (4, 2) is not collected within half a
		// second.
		Engine.Run(0.5f);
		Assert.Equal(0, thePlayer.iEnergyCollected);

		input.SetAxis("MoveHorizontal", 1f);
		Assert.True(RunUntil(() => thePlayer.iEnergyCollected == 1, 2f));
		Assert.True(energy == null);

		input.SetAxis("MoveHorizontal", 0f);
		// Twenty damage counts double and leaves 60, so reaching 80 means the health pickup added
		// 20.
		thePlayer.TakeDamage(20f, null);
		Spawn(Prefab_Health, new Vector2(0, 1.5f));
		Assert.True(RunUntil(() => thePlayer.GetHealth() == 80, 2f));
		Assert.Contains("clip_GainEnergy", AudioSource.clipsStarted);
		Assert.Contains("clip_GainHealth", AudioSource.clipsStarted);
	}

	[Fact]
	public void CollectionTower_TakesThePlayersEnergyOnePulseAtATimeAndMakesAWorker()
	{
		StartGame();
		// One frame after three energy are set, one of them has been taken, so the tower takes
		// them one per pulse.
		thePlayer.iEnergyCollected = 3;
		Engine.Step();
		Assert.Equal(2, thePlayer.iEnergyCollected);

		SpriteRenderer towerSprite = Tower.GetComponent<SpriteRenderer>();
		bool bCollectShown = false;
		// On bools, |= evaluates its right side every frame and stays true once set. The collect
		// sprite therefore only has to show in some frame, not in the frame the worker appears.
		Assert.True(RunUntil(() => (bCollectShown |= towerSprite.sprite.name == "collect") && Live("Worker(Clone)").Length == 1, 3f));
		Assert.Equal(0, thePlayer.iEnergyCollected);
		// The three energy end as one worker with a single summoning puff, and the sprite returns
		// to idle within a second.
		Assert.Single(Live("SummoningPoof(Clone)"));
		Assert.Contains("clip_GetEnergy", AudioSource.clipsStarted);
		Assert.Contains("clip_NewWorker", AudioSource.clipsStarted);
		Assert.True(RunUntil(() => towerSprite.sprite.name == "idle", 1f));
	}

	[Fact]
	public void Workers_TurnEmptyTilesBesideGrassIntoGrassAndThePlanetSizeLabelFollows()
	{
		StartGame();
		int iGrass = CountGrass(theGame.theWorld);
		theGame.SpawnActorPrefab(new Vector2(101.5f, 100.5f), Prefab_Worker);
		Assert.True(RunUntil(() => theGame.theGrowthManager.iGrowthScore >= 3, 20f));
		int iGrowth = theGame.theGrowthManager.iGrowthScore;
		// Each growth point is exactly one new grass tile and 10 points of score, and the terrain
		// mesh must show the changed tiles.
		Assert.Equal(iGrass + iGrowth, CountGrass(theGame.theWorld));
		Assert.Equal(10 * iGrowth, theGame.GetScore());
		AssertTerrainShowsTheMap();

		// Growth 45 labels the planet P Small after one frame, where the HUD test shows V. V. Smol
		// at growth 0.
		theGame.theGrowthManager.iGrowthScore = 45;
		Engine.Step();
		Assert.Contains("Planet size\nP Small", Screen("UI_Gameplay"));
	}

	[Fact]
	public void Growth_ThresholdsPlaceTreeWaterSpringDefenceTowerAndCollectionTowerNearLandmarks()
	{
		Load();
		LDGrowthManager growth = theGame.theGrowthManager;
		// The check intervals are shortened to 1 s on the loaded manager before Play starts the
		// game.
		growth.TimeBetweenCheckTreeSpawners = growth.TimeBetweenCheckWaterSpawners = 1f;
		growth.TimeBetweenCheckDefenseTower = growth.TimeBetweenCheckCollectionTower = 1f;
		Play();
		theGame.theWorld.ChangeAreaToTerrain(theGame.theWorld.GetIndexForTileVector(Tower.vWorldPos), 9, ETerrainType.grass);
		// Growth 9 places no tree spawner in 5 s. At 40, a tree, a water spring and a defence
		// tower all appear within 10 s, while there is still only one collection tower.
		growth.iGrowthScore = 9;
		Engine.Run(5f);
		Assert.Empty(Live("TreeSpawner(Clone)"));
		growth.iGrowthScore = 40;
		string[] aLandmarks = { "TreeSpawner(Clone)", "WaterSpawner(Clone)", "DefenseTower(Clone)" };
		Assert.True(RunUntil(() => aLandmarks.All(n => Live(n).Length > 0), 10f));
		Assert.Single(Live("CollectionTower(Clone)"));
		Assert.Contains("clip_NewLandmark", AudioSource.clipsStarted);
		LDGameActor water = Live("WaterSpawner(Clone)")[0].GetComponent<LDGameActor>();
		for (int i = 0; i < 9; i++)
		{
			// This walks the 3 by 3 block around the spring: i % 3 - 1 and i / 3 - 1 run from -1
			// to 1, so i = 5 gives offset (1, 0).
			Vector2 vTile = (Vector2)water.vWorldPos + new Vector2(i % 3 - 1, i / 3 - 1);
			Assert.Equal(ETerrainType.water, theGame.theWorld.GetTerrainForTile(vTile));
		}
		Assert.True(((Vector2)(water.vWorldPos - Tower.vWorldPos)).magnitude < 15f);

		growth.iGrowthScore = 60;
		// At growth 60, a second collection tower comes within 10 s, together with a changing
		// puff.
		Assert.True(RunUntil(() => Live("CollectionTower(Clone)").Length == 2, 10f));
		Assert.NotEmpty(Live("ChangingPoof(Clone)"));
	}

	[Fact]
	public void Spawners_GrowReadyAndSpawnTheirCreatureWhenThePlayerIsNear()
	{
		StartGame();
		LDGameActor tree = Spawn(theGame.theGrowthManager.Prefab_TreeSpawner, new Vector2(0, -10));
		SpriteRenderer treeSprite = tree.GetComponent<SpriteRenderer>();
		// The tree is placed ten tiles below the player. It shows empty at 3.5 s, growing at 7.5 s
		// and ready at 8.5 s, yet makes no pickup until the player comes near.
		Engine.Run(3.5f);
		Assert.Equal("empty", treeSprite.sprite.name);
		Engine.Run(4f);
		Assert.Equal("growing", treeSprite.sprite.name);
		Engine.Run(1f);
		Assert.Equal("ready", treeSprite.sprite.name);
		Assert.Empty(Live("HealthPickup(Clone)"));

		input.SetAxis("MoveVertical", -1f);
		// Flying down brings the player near. One pickup appears within 2 s, and a frame later the
		// tree is empty again.
		Assert.True(RunUntil(() => Live("HealthPickup(Clone)").Length == 1, 2f));
		input.SetAxis("MoveVertical", 0f);
		Assert.Contains("clip_OnSpawn", AudioSource.clipsStarted);
		Engine.Step();
		Assert.Equal("empty", treeSprite.sprite.name);

		GameObject Prefab_Water = theGame.theGrowthManager.Prefab_WaterSpawner;
		// The prefab's ready time is cut to 1 s before it is copied; the escort the spring makes
		// is anchored to the player.
		Prefab_Water.GetComponent<LDSpawnerComponent>().SecondsUntilReady = 1f;
		Spawn(Prefab_Water, Vector2.zero);
		Assert.True(RunUntil(() => Live("Escort(Clone)").Length == 1, 2f));
		Assert.True(Live("Escort(Clone)")[0].GetComponent<LDGameActor>().GetAnchorActor() == thePlayer);
	}

	[Fact]
	public void EnemyWaves_ComeFromTheWaveListAtSpotsAwayFromThePlanetAndTheSwarmMasterGoesWithItsFlies()
	{
		StartGame();
		// Enemies are the objects on the enemy layer; objects named Gun share that layer and are
		// left out.
		System.Func<GameObject[]> enemies = () => Engine.sceneObjects.Where(o => o.layer == GameScene.iLayerEnemy && o.name != "Gun").ToArray();
		Engine.Run(0.5f);
		int iFirstWave = enemies().Length;
		Assert.True(iFirstWave > 0);
		Assert.All(enemies(), e => Assert.Contains(e.name, new[] { "Redstar(Clone)", "Fly(Clone)" }));
		Vector2 vSpot = enemies()[0].GetComponent<LDGameActor>().vWorldPos;
		Assert.True((vSpot - (Vector2)Tower.vWorldPos).magnitude >= 15f);
		Assert.True((vSpot - (Vector2)thePlayer.vWorldPos).magnitude >= 19f);
		// The count is unchanged at 9.4 s and higher at 9.7 s, so the next wave arrives between
		// the two.
		Engine.Run(8.9f);
		Assert.Equal(iFirstWave, enemies().Length);
		Engine.Run(0.3f);
		Assert.True(enemies().Length > iFirstWave);

		LDGameActor swarmMaster = Spawn(theGame.theWorldSpawnManager.Prefab_Enemy_Swarmer, new Vector2(-30, 0));
		Engine.Step();
		// One frame after spawning, the swarm master's sprite is hidden and three to five flies
		// are anchored to it.
		Assert.False(swarmMaster.GetComponent<SpriteRenderer>().enabled);
		LDGameActor[] aFlies = Live("Fly(Clone)").Select(f => f.GetComponent<LDGameActor>()).Where(f => f.GetAnchorActor() == swarmMaster).ToArray();
		Assert.InRange(aFlies.Length, 3, 5);
		Assert.All(aFlies, f => f.TakeDamage(100f, thePlayer));
		// Killing all its flies removes the master within 0.1 s, that is, six frames.
		Assert.True(RunUntil(() => swarmMaster == null, 0.1f));
	}

	[Fact]
	public void EnemyCombat_EnemiesHuntTheClosestAllyHurtThePlayerDoublyAndFarLossesRaiseTheAlert()
	{
		StartGame();
		LDGameActor redstar = Spawn(Prefab_Redstar, new Vector2(0, 7));
		Assert.True(RunUntil(() => thePlayer.GetHealth() < 100, 5f));
		// Health drops to 90 with the redstar closer than 6.9, and a fight beside the player
		// raises no alert.
		Assert.Equal(90, thePlayer.GetHealth());
		Assert.True(((Vector2)(redstar.vWorldPos - thePlayer.vWorldPos)).magnitude < 6.9f);
		Assert.DoesNotContain("under attack", Screen("UI_Gameplay"));

		// A worker 40 tiles from the player, with a redstar 4 tiles beyond it, dies within 8 s,
		// and the alert shows one frame later.
		LDGameActor worker = Spawn(Prefab_Worker, new Vector2(-40, 0));
		Spawn(Prefab_Redstar, new Vector2(-44, 0));
		Assert.True(RunUntil(() => worker == null, 8f));
		Engine.Step();
		Assert.Contains("Your planet is under attack!", Screen("UI_Gameplay"));

		// A dead target with nothing else in range is dropped, not chased.
		worker = Spawn(Prefab_Worker, new Vector2(-100, -100));
		// A 60 s delay keeps the dead worker in the scene, so the hunter faces a dead target
		// rather than a destroyed one.
		worker.TimeToDestroyAfterDying = 60f;
		LDHuntAndKillActionComponent hunt = Spawn(Prefab_Redstar, new Vector2(-104, -100)).GetComponent<LDHuntAndKillActionComponent>();
		Assert.True(RunUntil(() => worker.IsDead(), 8f));
		Assert.True(RunUntil(() => hunt.GetTargetActor() == null, 3f));
	}

	[Fact]
	public void DefenceTowersAndEscorts_ShootEnemies()
	{
		StartGame();
		Spawn(theGame.theGrowthManager.Prefab_DefenseTower, new Vector2(-30, 0));
		LDGameActor redstar = Spawn(Prefab_Redstar, new Vector2(-36, 0));
		bool bShot = false;
		// |= remembers that an ally shot was seen in some frame, since the shot need not still
		// exist when the redstar dies.
		Assert.True(RunUntil(() => (bShot |= Live("AllyShot(Clone)").Length > 0) && redstar == null, 10f));
		Assert.True(theGame.GetScore() >= 50);

		GameObject Prefab_Escort = theGame.theGrowthManager.Prefab_WaterSpawner.GetComponent<LDSpawnerComponent>().Prefab_CreatureToSpawn;
		// An escort beside the player and anchored to it must also kill a redstar six tiles below,
		// adding at least 50 to the score.
		Spawn(Prefab_Escort, new Vector2(1, 0)).SetAnchorActor(thePlayer);
		redstar = Spawn(Prefab_Redstar, new Vector2(0, -6));
		int iScore = theGame.GetScore();
		Assert.True(RunUntil(() => redstar == null, 10f));
		Assert.True(theGame.GetScore() >= iScore + 50);
	}

	[Fact]
	public void Zeppelin_BeamsALandmarkForFiveSecondsThenCarvesItAndWhatStandsNearItAway()
	{
		StartGame();
		input.SetAxis("MoveVertical", 1f);
		Engine.Run(5f);
		input.SetAxis("MoveVertical", 0f);
		LDGameActor tower = Tower;
		LDGameActor guard = theGame.SpawnActorPrefab((Vector2)tower.vWorldPos + new Vector2(1.5f, 0), theGame.theGrowthManager.Prefab_DefenseTower);
		theGame.SpawnActorPrefab((Vector2)tower.vWorldPos + new Vector2(6.5f, 0), theGame.theWorldSpawnManager.Prefab_Enemy_Zeppelin);

		// The beam starts within 10 s. 4.8 s later the tower and the guard both stand, and within
		// 0.5 s more both are gone, so the beam lasts about five seconds.
		Assert.True(RunUntil(() => AudioSource.clipsStarted.Contains("clip_BeamStart"), 10f));
		Engine.Run(4.8f);
		Assert.True(tower != null && guard != null);
		Assert.True(RunUntil(() => tower == null, 0.5f));
		Assert.True(guard == null);
		// The 3 by 3 tiles from (99, 99) to (101, 101) around the tower's tile are carved to empty
		// space, and the game carries on.
		for (int i = 0; i < 9; i++)
		{
			Assert.Equal(ETerrainType.empty_space, theGame.theWorld.GetTerrainForTile(99 + i % 3, 99 + i / 3));
		}
		Assert.Contains("clip_Success", AudioSource.clipsStarted);
		Assert.Equal(EGameState.gameplay, theGame.GetGameState());
	}

	[Fact]
	public void Death_ShowsPlanetSizeAndScoreThenFireGoesToNameEntryOrTheTable()
	{
		StartGame();
		Spawn(Prefab_Asteroid, new Vector2(0, 20));
		Engine.Step();
		Live("Asteroid(Clone)").Last().GetComponent<LDGameActor>().TakeDamage(1000f, thePlayer);
		input.SetButton("FireWeapon", true);
		Engine.Step();
		// Fifty damage counts double and kills from full health; the screen shows the planet size
		// and the 20 scored for the asteroid.
		thePlayer.TakeDamage(50f, null);
		Engine.Step();
		Assert.Equal(EGameState.gameover, theGame.GetGameState());
		Assert.Single(Live("Multifoom(Clone)"));
		Assert.Equal("Your planet was:\n\n<size=48>V. V. Smol</size>\n\nFinal Score | 20", Screen("UI_GameOver"));
		// Fire still held from play leaves the screen up.
		Engine.Run(0.5f);
		input.SetButton("FireWeapon", false);
		Assert.Equal(EGameState.gameover, theGame.GetGameState());

		// With no saved name, a fresh fire press leads to name entry.
		Fire();
		Assert.Equal(EGameState.enter_name, theGame.GetGameState());
		Assert.Equal("", Screen("UI_GameOver"));

		// With a saved name, the same press goes straight to the table.
		SavePrefs("{\"Ints\":{\"version\":1},\"Strings\":{\"highscorename\":\"Ann\"}}");
		StartGame();
		thePlayer.TakeDamage(50f, null);
		Engine.Step();
		Fire();
		Assert.Equal(EGameState.leaderboards, theGame.GetGameState());
		Assert.Contains("Ann", Screen("UI_Leaderboards"));
	}

	[Fact]
	public void NameEntry_SavesTheTypedNameWithoutAsterisksIgnoresAnEmptyOneAndSubmitShowsTheTable()
	{
		StartGame();
		theGame.AddScore(30);
		thePlayer.TakeDamage(50f, null);
		Engine.Step();
		Fire();
		Assert.Equal("Enter your name | No Name Jabroni", Screen("UI_EnterName"));

		// An empty name leaves the default shown, and asterisks are stripped, so A*n*n is saved as
		// Ann.
		Send("UI_EnterName", "OnEndEdit", "");
		Assert.Equal("Enter your name | No Name Jabroni", Screen("UI_EnterName"));
		Send("UI_EnterName", "OnEndEdit", "A*n*n");
		Assert.Equal("Enter your name | Ann", Screen("UI_EnterName"));
		Assert.Equal("Ann", PlayerPrefs.GetString("highscorename"));

		Send("UI_EnterName", "OnClick_Submit");
		Assert.Equal("", Screen("UI_EnterName"));
		// Submit hides the entry panel and shows the table as rank, name and score.
		Assert.Equal("1 | Ann | 30", Screen("UI_Leaderboards"));
	}

	[Fact]
	public void HighScoreTable_RanksSavedScoresKeepsThemBetweenRunsAndFireReturnsToTheTitle()
	{
		SavePrefs("{\"Ints\":{\"version\":1},\"Strings\":{\"highscorename\":\"Ann\"}}");
		// Two games scoring 20 and 40 share one prefs file and the saved name. Each death
		// therefore goes straight to the table, and both scores stay, ranked highest first.
		for (int iScore = 20; iScore <= 40; iScore += 20)
		{
			StartGame();
			theGame.AddScore(iScore);
			thePlayer.TakeDamage(50f, null);
			Engine.Step();
			Fire();
		}
		Assert.Equal("1 | Ann | 40 | 2 | Ann | 20", Screen("UI_Leaderboards"));

		// With fire held, the table is still up at 2.9 s, and the title is back by 3.1 s.
		input.SetButton("FireWeapon", true);
		Engine.Run(2.9f);
		Assert.Equal(EGameState.leaderboards, theGame.GetGameState());
		Engine.Run(0.2f);
		Assert.Equal(EGameState.attract, theGame.GetGameState());
		Assert.Equal("", Screen("UI_Leaderboards"));
		Assert.Contains("Press fire or aim to start", Screen("UI_Attract"));
	}

	[Fact]
	public void Hud_ShowsHealthFlashingWhenLowEnergyPlanetScoreLocationAndTheAlert()
	{
		StartGame();
		thePlayer.iEnergyCollected = 2;
		Engine.Step();
		// The full HUD lists health, energy, planet size, score, location and the help line, in
		// that order.
		Assert.Equal("Health\n100% | Enerjumz\n2 | Planet size\nV. V. Smol | Score\n0 | [100.5,102.5] | "
			+ "Move with the left stick, aim the right stick to beam. Bring energy to the tower to make workers.", Screen("UI_Gameplay"));
		TMP_Text txtHealth = GameObject.Find("Health").GetComponent<TMP_Text>();
		Assert.Equal(Color.white, txtHealth.color);

		// Thirty-five damage counts double and leaves 30%, at which the health text no longer
		// stays white. An attack 20 tiles from the player raises the alert.
		thePlayer.TakeDamage(35f, null);
		theGame.MaybeAlartPlayerAboutBase((Vector2)thePlayer.vWorldPos + new Vector2(20, 0));
		Engine.Run(0.1f);
		Assert.NotEqual(Color.white, txtHealth.color);
		Assert.Contains("Health\n30%", Screen("UI_Gameplay"));
		Assert.Contains("Your planet is under attack!", Screen("UI_Gameplay"));
		// After ten more seconds, the alert and the help line are both gone.
		Engine.Run(10f);
		Assert.DoesNotContain("under attack", Screen("UI_Gameplay"));
		Assert.DoesNotContain("Move with the left stick", Screen("UI_Gameplay"));
	}

	[Fact]
	public void DebugKeys_NineKillsTwoPlaysAShakingMultifoomAndSkipMenusPlaysAtOnce()
	{
		StartGame();
		Vector3 vCamera = theGame.theCamera.transform.position;
		// PressKey holds the key for the next frame, so one Step delivers it. Key 2 plays a
		// multifoom that shakes the camera.
		Input.PressKey(KeyCode.Alpha2);
		Engine.Step();
		Assert.Single(Live("Multifoom(Clone)"));
		Assert.True(theGame.theCamera.fScreenshake > 0f);
		Assert.True(RunUntil(() => vCamera != theGame.theCamera.transform.position, 0.3f));

		Input.PressKey(KeyCode.Alpha9);
		Engine.Step();
		Assert.Equal(EGameState.gameover, theGame.GetGameState());

		// Load(true) builds the scene with menus skipped, so the game is running after one frame.
		Load(true);
		Engine.Step();
		Assert.Equal(EGameState.gameplay, theGame.GetGameState());
	}

	[Fact]
	public void OldPrefs_AreWipedAtStartAndCurrentOnesKept()
	{
		// Version 0 prefs are wiped when the scene starts, leaving no name and version 1. A name
		// saved under version 1 survives the next Load.
		SavePrefs("{\"Ints\":{\"version\":0},\"Strings\":{\"highscorename\":\"Old\"}}");
		Load();
		Engine.Step();
		Assert.Equal("", PlayerPrefs.GetString("highscorename"));
		Assert.Equal(1, PlayerPrefs.GetInt("version"));

		PlayerPrefs.SetString("highscorename", "New");
		Load();
		Engine.Step();
		Assert.Equal("New", PlayerPrefs.GetString("highscorename"));
	}
}
