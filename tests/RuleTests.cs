/*
 * Exercises the game's fixed rules through the live game object each test builds with Load,
 * StartGame or Play, then advances with Engine.Step or Engine.Run before asserting. The cases
 * cover tile shaping and neighbour indexing, score tiers, AI target picking, weapon bursts, camera
 * bounds and pixel snapping, growth site search, the leaderboard and audio throttling. Each test
 * reads shared state through theGame and thePlayer, so a test only sees results after the steps it
 * ran.
 */
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using Xunit;

/// <summary>
/// The rules the jobs rest on, related cases grouped.
/// </summary>
public class RuleTests : GameTest
{
	[Fact]
	public void MapGrid_IslandEdgesWaterTopEdgesNeighboursAndTextureRanges()
	{
		// Load builds the world; one Step lets it settle before tiles are read.
		Load();
		Engine.Step();
		MapGrid theWorld = theGame.theWorld;

		// A disc of radius 5; under its bottom row hang an edge tile and a bottom edge tile.
		Assert.True(theWorld.IsGrass(theWorld.GetTile(100, 96)));
		// Below the grass row at y 96 come an edge tile at 95, a bottom edge tile at 94 and empty
		// space at 93, and the edge tile still counts as empty_space terrain.
		Assert.InRange(theWorld.GetTile(100, 95), ETextureID.grass_below, ETextureID.grass_below_max);
		Assert.InRange(theWorld.GetTile(100, 94), ETextureID.bottom_edge, ETextureID.bottom_edge_max);
		Assert.Equal(ETextureID.empty_space, theWorld.GetTile(100, 93));
		Assert.Equal(ETerrainType.empty_space, theWorld.GetTerrainForTile(100, 95));

		// A 3x3 lake: its top row, under grass, becomes the shoreline; the rows below plain water.
		theWorld.ChangeAreaToTerrain(theWorld.GetIndexForTileVector(new Vector2(100, 100)), 1, ETerrainType.water);
		for (int x = 99; x <= 101; x++)
		{
			// The water row at 101 sits under grass at 102, so it takes a shoreline texture, while
			// rows 100 and 99 take one of four plain water variants.
			Assert.InRange(theWorld.GetTile(x, 101), ETextureID.water_top_min, ETextureID.water_top_max);
			Assert.InRange(theWorld.GetTile(x, 100), ETextureID.water, ETextureID.water + 3);
			Assert.InRange(theWorld.GetTile(x, 99), ETextureID.water, ETextureID.water + 3);
			Assert.Equal(ETerrainType.grass, theWorld.GetTerrainForTile(x, 102));
			Assert.Equal(ETerrainType.grass, theWorld.GetTerrainForTile(x, 98));
		}

		// A lake on the map's corner keeps to the tiles inside it.
		theWorld.ChangeAreaToTerrain(0, 1, ETerrainType.water);
		Assert.Equal(ETerrainType.water, theWorld.GetTerrainForTile(0, 0));

		int iBase = theWorld.GetIndexForTileVector(new Vector2(50, 60));
		// These deltas, in compass order from north, imply rows of 200 tiles with north one row
		// up: east is +1, north +200, and northeast +201.
		int[] aDeltas = { 200, 201, 1, -199, -200, -201, -1, 199 };
		for (ECompassDirection dir = ECompassDirection.north; dir < ECompassDirection.MAX; dir++)
		{
			Assert.Equal(iBase + aDeltas[(int)dir], theWorld.GetTileNeighborIndex(50, 60, dir));
		}
		// Converting the base index back must return the same tile, so the index and vector
		// mappings agree.
		Assert.True(new Vector2(50, 60) == theWorld.GetVectorForTile(iBase));

		// Texture ids 4 to 12 map to empty_space, 13 to 15 to grass and 16 to 23 to water; ids
		// outside these ranges, such as -1, 3 and 24, give MAX.
		Dictionary<int, ETerrainType> dictRanges = new Dictionary<int, ETerrainType>
		{
			{ -1, ETerrainType.MAX }, { 3, ETerrainType.MAX }, { 4, ETerrainType.empty_space }, { 11, ETerrainType.empty_space },
			{ 12, ETerrainType.empty_space }, { 13, ETerrainType.grass }, { 15, ETerrainType.grass }, { 16, ETerrainType.water },
			{ 23, ETerrainType.water }, { 24, ETerrainType.MAX },
		};
		foreach (KeyValuePair<int, ETerrainType> pair in dictRanges)
		{
			Assert.Equal(pair.Value, theWorld.GetTerrainFromTexture((ETextureID)pair.Key));
		}
		// An x of -5 lies off the map and yields MAX rather than a wrapped tile.
		Assert.Equal(ETerrainType.MAX, theWorld.GetTerrainForTile(-5, 0));
	}

	[Fact]
	public void GameManager_PlanetSizeTiersSetTheScoreMultiplierAndSkipMenusKeepsTheGameOverScreen()
	{
		Load(true);
		Engine.Step();
		(int, string, int)[] aTiers =
		{
			(9, "V. V. Smol", 100), (10, "V Small", 100), (40, "P Small", 100), (80, "Cramped", 110), (250, "Comfy", 115),
			(500, "Spacious", 120), (750, "Regal", 125), (1200, "Colossal", 150), (2400, "Massive", 200), (3600, "Your Mom", 300),
		};
		// Each tier sets the growth score, checks the label, then adds 100 base points; at a
		// growth score of 80, for example, 110 points land, a 1.1 multiplier.
		foreach ((int iGrowth, string strLabel, int iPoints) in aTiers)
		{
			theGame.theGrowthManager.iGrowthScore = iGrowth;
			Assert.Equal(strLabel, theGame.GetSizeOfPlanetString());
			int iBefore = theGame.GetScore();
			theGame.AddScore(100);
			Assert.Equal(iPoints, theGame.GetScore() - iBefore);
		}

		// After pressing 9, ending the game-over state still leaves the game in gameover with no
		// high-score name taken.
		Input.PressKey(KeyCode.Alpha9);
		Engine.Step();
		theGame.EndGameOverState();
		Assert.Equal(EGameState.gameover, theGame.GetGameState());
		Assert.Null(theGame.GetHighScoreName());
	}

	[Fact]
	public void AIManager_RangeConeAndNeutralsFillingLeftOverSlotsAndLandmarkNearness()
	{
		Load();
		Engine.Step();
		Assert.True(theGame.theAIManager.IsPositionNearLandmark(new Vector2(0, 0), 1f));
		Play();
		Assert.True(theGame.theAIManager.IsPositionNearLandmark(new Vector2(100, 104), 5f));
		Assert.False(theGame.theAIManager.IsPositionNearLandmark(new Vector2(130, 100), 5f));

		Vector2 vOrigin = new Vector2(40, 40);
		GameObject Prefab_Redstar = theGame.theWorldSpawnManager.Prefab_Enemy_Redstar;
		GameObject Prefab_Asteroid = theGame.theWorldSpawnManager.Prefab_AsteroidObject;
		// From the origin (40,40): ahead is 3 to the right, behind 3 to the left, offCone sits at
		// 45 degrees, the unnamed one lies 13 away beyond the range of 12, and both rocks lie
		// within about 14 degrees of the right direction.
		LDGameActor ahead = theGame.SpawnActorPrefab(vOrigin + new Vector2(3, 0), Prefab_Redstar);
		LDGameActor behind = theGame.SpawnActorPrefab(vOrigin + new Vector2(-3, 0), Prefab_Redstar);
		LDGameActor offCone = theGame.SpawnActorPrefab(vOrigin + new Vector2(3, 3), Prefab_Redstar);
		theGame.SpawnActorPrefab(vOrigin + new Vector2(13, 0), Prefab_Redstar);
		LDGameActor rock1 = theGame.SpawnActorPrefab(vOrigin + new Vector2(4, 1), Prefab_Asteroid);
		LDGameActor rock2 = theGame.SpawnActorPrefab(vOrigin + new Vector2(5, -1), Prefab_Asteroid);
		Engine.Step();

		System.Func<List<LDCombatComponent>, LDGameActor[]> actors = list => list.Select(c => c.myOwningActor).ToArray();
		LDAIManager ai = theGame.theAIManager;
		// Without neutrals and with a cone facing right, only ahead passes, since offCone's 45
		// degrees falls outside.
		Assert.Equal(new[] { ahead }, actors(ai.GetTargetsInArea(5, EFaction.player, 12f, vOrigin, false, Vector2.right, 35f)));
		// With neutrals and only two slots, ahead comes first and rock1 fills the last slot,
		// leaving rock2 out.
		Assert.Equal(new[] { ahead, rock1 }, actors(ai.GetTargetsInArea(2, EFaction.player, 12f, vOrigin, true, Vector2.right, 35f)));
		// With no cone and five slots, the three enemies in range come before both rocks, and the
		// one 13 away stays excluded.
		Assert.Equal(new[] { ahead, behind, offCone, rock1, rock2 }, actors(ai.GetTargetsInArea(5, EFaction.player, 12f, vOrigin, true)));
		// From (38,40), behind is 1 away, so it beats ahead at 5.
		Assert.Same(behind, ai.GetClosestTarget(EFaction.player, 12f, vOrigin + new Vector2(-2, 0), true).myOwningActor);
	}

	[Fact]
	public void Weapon_BurstsShotsCooldownAndSpreadAngles()
	{
		StartGame();
		LDGameActor heart = Spawn(theGame.theWorldSpawnManager.Prefab_Enemy_Metalheart, new Vector2(-60, -60));
		Engine.Step();
		TM_Weapon gun = heart.GetComponentInChildren<TM_Weapon>();
		// Aiming the gun along +x makes the spread angles easy to check as cosine and sine pairs.
		gun.transform.up = Vector3.right;
		System.Func<TM_Projectile[]> shots = () => Live("EnemyShot(Clone)").Select(s => s.GetComponent<TM_Projectile>())
			.Where(p => p.owningCombatComponent == gun.OwningCombatComponent).ToArray();

		Assert.True(gun.StartBurst());
		// A second start during a running burst is refused.
		Assert.False(gun.StartBurst());
		Vector3[] aDirections = shots().Select(p => p.vDirection).ToArray();
		Assert.Equal(3, aDirections.Length);
		// The first volley has three shots: straight, then -15 and +15 degrees around the aim.
		Assert.True(aDirections[0] == Vector3.right);
		Assert.True(aDirections[1] == new Vector3(System.MathF.Cos(-15f * Mathf.Deg2Rad), System.MathF.Sin(-15f * Mathf.Deg2Rad)));
		Assert.True(aDirections[2] == new Vector3(System.MathF.Cos(15f * Mathf.Deg2Rad), System.MathF.Sin(15f * Mathf.Deg2Rad)));

		// Each further 0.2 seconds adds one volley of three, so the burst ends after three
		// volleys, nine shots.
		Engine.Run(0.2f);
		Assert.Equal(6, shots().Length);
		Engine.Run(0.2f);
		Assert.Equal(9, shots().Length);
		Assert.False(gun.bIsFiring);
		Assert.False(gun.StartBurst());
		// The gun refuses a new burst straight after the last volley and accepts one once another
		// 2.7 seconds have passed.
		Engine.Run(2.7f);
		Assert.True(gun.StartBurst());
	}

	[Fact]
	public void Camera_StopsAnAxisAtItsBoundsAndSnapsToWholePixels()
	{
		Load();
		Engine.Step();
		LDCameraManager theCamera = theGame.theCamera;
		// Snapping floors to steps of 1/16: 1.37 times 16 is 21.92, floored to 21, giving 1.3125;
		// -0.01 becomes -1/16; z is left unchanged.
		Assert.True(new Vector3(1.3125f, -0.0625f, 5f) == theCamera.QuantizeVectorForPixelPerfection(new Vector3(1.37f, -0.01f, 5f)));

		thePlayer.vWorldPos = new Vector3(300f, 50f);
		Engine.Run(5f);
		// With the player far to the right, the camera's x stops near its bound while its y still
		// follows the player to about 49.25.
		Assert.InRange(theCamera.GetWorldPosition().x, 178.9f, 185f);
		Assert.InRange(theCamera.GetWorldPosition().y, 49.2f, 49.3f);
	}

	[Fact]
	public void GrowthManager_FindsDryGrassBlocksNearALandmarkOrNothing()
	{
		Load();
		Engine.Step();
		LDGrowthManager growth = theGame.theGrowthManager;
		// Before Play, no grass site is found; after it, water sites still return -1.
		Assert.Equal(-1, growth.GetTileIndexSuitableFor(ETerrainType.grass, 1));
		Play();
		Assert.Equal(-1, growth.GetTileIndexSuitableFor(ETerrainType.water, 1));

		MapGrid theWorld = theGame.theWorld;
		int iFound = 0;
		// The search is retried 20 times, since any single try may return -1.
		for (int iTry = 0; iTry < 20; iTry++)
		{
			int iIndex = growth.GetTileIndexSuitableFor(ETerrainType.grass, 1);
			if (iIndex == -1)
			{
				continue;
			}
			iFound++;
			Vector2 vTile = theWorld.GetVectorForTile(iIndex);
			for (int i = 0; i < 25; i++)
			{
				// For the returned centre, i walks a 5x5 block: the inner 3x3 must be grass and
				// the outer ring merely not empty space.
				ETerrainType terrain = theWorld.GetTerrainForTile((int)vTile.x + i % 5 - 2, (int)vTile.y + i / 5 - 2);
				bool bInner = i % 5 is > 0 and < 4 && i / 5 is > 0 and < 4;
				Assert.True(bInner ? terrain == ETerrainType.grass : terrain != ETerrainType.empty_space);
			}
		}
		Assert.True(iFound > 0);
	}

	[Fact]
	public void Leaderboard_KeepsOnlyTheBestTenHighestFirst()
	{
		Load();
		Engine.Step();
		UI_Leaderboards board = theGame.uiLeaderboards;
		// Scores 10 to 110 are submitted, then 5 and a second 50.
		for (int i = 1; i <= 11; i++)
		{
			board.SubmitHighScore("P" + i, i * 10);
		}
		board.SubmitHighScore("Low", 5);
		board.SubmitHighScore("Tie", 50);
		string[] aNames = Enumerable.Range(0, 10).Select(i => board.transform.GetChild(i).GetChild(1).GetComponent<TextMeshProUGUI>().text).ToArray();
		// Only ten rows remain; the new 50 lands below the earlier P5, and both 20 and 10 drop
		// off.
		Assert.Equal(new[] { "P11", "P10", "P9", "P8", "P7", "P6", "P5", "Tie", "P4", "P3" }, aNames);
		Assert.Equal("1", board.transform.GetChild(0).GetChild(0).GetComponent<TextMeshProUGUI>().text);
		Assert.Equal("30", board.transform.GetChild(9).GetChild(2).GetComponent<TextMeshProUGUI>().text);
	}

	[Fact]
	public void Audio_AClipStartsOnceAFrameAndTheUiSourceWaitsUntilItIsQuiet()
	{
		Load();
		Engine.Step();
		AudioClip clip = new AudioClip("clip_Test", 0.5f);
		// The same clip played twice in one frame starts only once.
		TM_AudioManager.PlayClip(clip);
		TM_AudioManager.PlayClip(clip);
		Assert.Single(AudioSource.clipsStarted);
		Engine.Step();
		TM_AudioManager.PlayClip(clip);
		// In the next frame, the first UI play starts while the second waits, because the UI
		// source is still busy.
		TM_AudioManager.PlayUIClip(clip);
		TM_AudioManager.PlayUIClip(clip);
		Assert.Equal(3, AudioSource.clipsStarted.Count);
		// After 0.6 seconds the 0.5-second clip has ended, so the UI source starts again.
		Engine.Run(0.6f);
		TM_AudioManager.PlayUIClip(clip);
		Assert.Equal(4, AudioSource.clipsStarted.Count);
	}
}
