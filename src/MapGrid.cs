/*
 * Stores the map as a flat list of texture IDs, indexed x + y * width, where north means one row
 * up (plus width). InitMap fills it with empty space, grows a grass island at the start point,
 * spawns the starting tower, places the player and then adds edge textures. Terrain types are read
 * from ranges of ETextureID values, so the enum's order matters. Reads outside the list give
 * bad_value and writes there are ignored. No column check is made, so one step east from the last
 * column lands on the first column of the next row.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class MapGrid {

	private List<ETextureID>	listWorldTiles;

	private int 	iWorldSizeX;
	private int		iWorldSizeY;
	private int		iMaxTiles;

	private GameManager theGame;

	public MapGrid()
	{
		
	}

	public int Width
	{
		get { return iWorldSizeX; }
	}
	public int Height
	{
		get { return iWorldSizeY; }

	}

	/// <summary>
	/// Inclusive range test, bottom_edge through grass_below_max. It relies on those IDs being
	/// contiguous in the enum.
	/// </summary>
	public bool IsHangingEdgeTile(ETextureID t)
	{
		return ( t >= ETextureID.bottom_edge && t <= ETextureID.grass_below_max );
	}
	public bool IsEmptySpace(ETextureID t)
	{
		return ( t == ETextureID.empty_space );
	}
	public bool IsGrass(ETextureID t)
	{
		return ( t >= ETextureID.grass && t <= ETextureID.grass_alt_max );
	}
	public bool IsWater(ETextureID t)
	{
		return ( t >= ETextureID.water && t <= ETextureID.water_top_max );
	}
	public bool IsOKToBorderWater(ETextureID t)
	{
		return ( IsGrass(t) || IsWater(t) );
	}
	public ETextureID GetRandomTextureForTerrain(ETerrainType terrain)
	{
		switch(terrain)
		{
		case ETerrainType.grass:
			// Random.Range with ints excludes the upper bound, hence the +1 to include
			// grass_alt_max.
			return (ETextureID)Random.Range( (int)ETextureID.grass, (int)ETextureID.grass_alt_max + 1);

		case ETerrainType.water:
			// Only the first four water textures are picked, water through water + 3.
			return (ETextureID)Random.Range( (int)ETextureID.water, (int)ETextureID.water + 4);

		// Edge and bottom_edge use two neighbouring blocks of four IDs starting at bottom_edge: +4
		// to +7 for edge, +0 to +3 for bottom_edge.
		case ETerrainType.edge:
			return (ETextureID)Random.Range( (int)ETextureID.bottom_edge + 4, (int)ETextureID.bottom_edge + 8);

		case ETerrainType.bottom_edge:
			return (ETextureID)Random.Range( (int)ETextureID.bottom_edge, (int)ETextureID.bottom_edge + 4);

		case ETerrainType.water_top_edge:
			return (ETextureID)Random.Range( (int)ETextureID.water_top_min + 0, (int)ETextureID.water_top_min + 4 );

		case ETerrainType.empty_space:
			return ETextureID.empty_space;
			
		}

		// Any terrain without a case, such as MAX, gets empty_space.
		return ETextureID.empty_space;
	}

	public ETerrainType GetTerrainForTile(Vector2 vPos)
	{
		return GetTerrainForTile( (int)vPos.x, (int)vPos.y);
	}
	public ETerrainType GetTerrainForTile(int idx)
	{
		ETextureID t = GetTile (idx);

		return GetTerrainFromTexture (t);
	}
	public ETerrainType GetTerrainForTile(int x, int y)
	{
		ETextureID t = GetTile (x, y);

		return GetTerrainFromTexture(t);
	}

	public ETerrainType GetTerrainFromTexture(ETextureID t)
	{
		// bad_value from an out-of-range read maps to MAX. Hanging edge tiles report empty_space
		// terrain, the same as truly empty cells.
		if(t == ETextureID.bad_value)
		{
			return ETerrainType.MAX;
		}
		if (IsGrass(t))
		{
			return ETerrainType.grass;
		}
		if (IsWater(t))
		{
			return ETerrainType.water;
		}
		if (IsEmptySpace(t))
		{
			return ETerrainType.empty_space;
		}
		if (IsHangingEdgeTile(t))
		{
			return ETerrainType.empty_space;
		}
		return ETerrainType.MAX;
	}

	public void ChangeAreaToTerrain(int iTileIdx, int iRadius, ETerrainType changeTo)
	{
		// Changes a square of side 2r+1 around the tile, so radius 1 changes 9 tiles. Rows off the
		// map are dropped by SetTile, but columns past a side spill into the next or previous row.
		Vector2 v = GetVectorForTile (iTileIdx);
		for(int j = (int)v.y - iRadius; j <= v.y + iRadius; j++)
		{
			for(int i = (int)v.x - iRadius; i <= v.x + iRadius; i++)
			{
				ChangeTileToTerrain( i + j * iWorldSizeX, changeTo);
			}
		}
	}
	public void ChangeTileToTerrain(int iTileID, ETerrainType changeTo)
	{
		// The tile gets a random texture for the new terrain first. Grass or water then adds its
		// edge decoration around it.
		SetTile(iTileID, GetRandomTextureForTerrain(changeTo));

		if(changeTo == ETerrainType.empty_space)
		{
			// This is strange. we don't handle empty space.
		}
		else if(changeTo == ETerrainType.grass)
		{
			ConvertBottomEdgeTilesBecauseIAmGrass(iTileID);
		}
		else if(changeTo == ETerrainType.water)
		{
			ConvertTopEdgeTilesBecauseIAmWater(iTileID);
		}
	}

	public float SqDistFromVectorToTile(Vector2 vPos, int iTileIdx)
	{
		Vector2 tile = GetVectorForTile(iTileIdx);
		Vector2 diff = tile - vPos;

		// Squared distance, so callers compare it with a squared radius and no square root is
		// taken.
		return diff.sqrMagnitude;

	}
	public Vector2 GetVectorForTile(int iTileIdx)
	{
		// Example with width 10: index 23 gives (3,2). GetIndexForTileVector reverses this,
		// truncating any fraction.
		return new Vector2( iTileIdx % iWorldSizeX, iTileIdx / iWorldSizeX);
	}
	public int GetIndexForTileVector(Vector2 vLoc)
	{
		return (int)vLoc.x + (int)vLoc.y * iWorldSizeX;
	}

	public void InitMap(int iWidth, int iHeight, Vector2 vStartPosition, LDTerrainManager theTerrainManager)
	{
		theGame = GameManager.GetGame ();

		iWorldSizeX = iWidth;
		iWorldSizeY = iHeight;

		iMaxTiles = iWorldSizeX * iWorldSizeY;

		// The list must be filled to iMaxTiles before anything is placed, because SetTile and
		// GetTile check against that count.
		listWorldTiles = new List<ETextureID>();

		for(int i = 0; i < iMaxTiles; i++)
		{
			listWorldTiles.Add(ETextureID.empty_space);
		}

		// Radius 5, density 1 and fudge 0 make every tile whose squared offset is below 25 grass.
		// An offset of (4,2), at 20, is grass; (3,4), at 25, is not.
		CreateGrassIsland( (int)vStartPosition.x, (int)vStartPosition.y, 5, 1.0f, 0.0f);

		Vector3 vStart3 = vStartPosition;
		// The 0.5 offset puts the tower at the centre of the start tile. The player then goes 2
		// units further up.
		vStart3.x += 0.5f;
		vStart3.y += 0.5f;

		theGame.SpawnActorPrefab(vStart3, theTerrainManager.Prefab_StartingTowerActor);

		vStart3.y += 2.0f;

		theTerrainManager.PlayerActor.vWorldPos = vStart3;

		// Edge textures are added last, so they frame the finished island.
		ConvertAllBottomEdgeTilesToRock();
	}

	public void CreateGrassIsland(int xCenter, int yCenter, int iRadius, float fDensity, float fFudgeRange)
	{
		float fMaxDistSq = iRadius * iRadius;

		for(int j = xCenter - iRadius; j <= xCenter + iRadius; j++)
		{
			for(int i = yCenter - iRadius; i <= yCenter + iRadius; i++)
			{
				float fRand = Random.value;
				float fDist = Vector2.SqrMagnitude( new Vector2(j - xCenter, i - yCenter));
				// The tile's squared distance as a fraction of the squared radius. With density
				// 0.5 and radius 4, tiles closer than squared distance 8 qualify. A fudge range
				// scales each fraction by a random factor in [1-f, 1+f], making the edge ragged.
				float fLerp = fDist / (( fMaxDistSq));
				fLerp *= Random.Range(1.0f - fFudgeRange, 1.0f + fFudgeRange);

				if(fLerp < fDensity)
				{
					SetTile(j, i, (ETextureID)Random.Range((int)ETextureID.grass, (int)ETextureID.grass_alt_max + 1));
				}
			}
		}
	}

	public void ConvertAllBottomEdgeTilesToRock()
	{
		// Both helpers write only the current index or lower ones, which this ascending loop has
		// already passed. So no new decoration is visited again in the same pass.
		for(int i = 0; i < iMaxTiles; i++)
		{
			if(IsGrass( GetTile(i) ))
			{
				ConvertBottomEdgeTilesBecauseIAmGrass(i);
			}
			else if(IsWater( GetTile(i) ))
			{
				ConvertTopEdgeTilesBecauseIAmWater(i);
			}
		}
	}
	private void ConvertBottomEdgeTilesBecauseIAmGrass(int iChangeTileIdx)
	{
		// Both positions are one and two rows below the grass tile, at lower indices.
		int topLoc1 = iChangeTileIdx - iWorldSizeX;
		int topLoc2 = iChangeTileIdx - iWorldSizeX * 2;

		ETextureID tAtLoc1 = GetTile(topLoc1);
		// An empty or edge cell below grass gets an edge texture. Only then does the cell below it
		// get a bottom_edge texture, making a two-tile face. Other terrain there is left alone.
		if(IsEmptySpace(tAtLoc1) || IsHangingEdgeTile(tAtLoc1))
		{
			listWorldTiles[topLoc1] = GetRandomTextureForTerrain(ETerrainType.edge);

			ETextureID tAtLoc2 = GetTile(topLoc2);
			if(IsEmptySpace(tAtLoc2) || IsHangingEdgeTile(tAtLoc2))
			{
				listWorldTiles[topLoc2] = GetRandomTextureForTerrain(ETerrainType.bottom_edge);
			}
		}
	}

	private void ConvertTopEdgeTilesBecauseIAmWater(int iChangeTileIdx)
	{
		int topLoc1 = iChangeTileIdx + iWorldSizeX;

		ETextureID tAtLoc1 = GetTile(topLoc1);
		// If the cell one row up is empty, an edge or grass, this water tile becomes a
		// water_top_edge texture.
		if(IsEmptySpace(tAtLoc1) || IsHangingEdgeTile(tAtLoc1) || IsGrass(tAtLoc1))
		{
			SetTile(iChangeTileIdx, GetRandomTextureForTerrain(ETerrainType.water_top_edge));
		}
		int bottomLoc1 = iChangeTileIdx - iWorldSizeX;
		
		ETextureID tAtBottom = GetTile(bottomLoc1);
		// A water cell one row down is re-rolled to one of the first four water textures.
		if(IsWater(tAtBottom))
		{
			listWorldTiles[bottomLoc1] = GetRandomTextureForTerrain(ETerrainType.water);
		}
	}

	private void LookForTilesSurroundedByGrass()
	{
		// Matches are gathered first and changed afterwards, so turning one tile to water cannot
		// fail its neighbours' all-grass check in the same pass.
		List <int> changeTiles = new List<int>();
		for(int i = 0; i < iMaxTiles; i ++)
		{
			ETextureID t = GetTile(i);

			if(!IsGrass(t))
			{
				continue;
			}
			bool bAllSurroundingAreGrass = true;

			System.Func<ETextureID, bool> goParamsAre_IsGrass = IsGrass;
			// Every direction from north up to NUM_DIRECTIONS must pass. One failure keeps the
			// tile as grass.
			for(ECompassDirection dir = ECompassDirection.north; dir < ECompassDirection.NUM_DIRECTIONS; dir ++)
			{
				if(!CheckTileNeighbor(i, dir, goParamsAre_IsGrass))
				{
					bAllSurroundingAreGrass = false;
				}
			}
			if(bAllSurroundingAreGrass)
			{
				changeTiles.Add(i);
			}
		}
		for(int i = 0; i < changeTiles.Count; i ++)
		{
			int changeAt = changeTiles[i];
			listWorldTiles[changeAt] = (ETextureID)Random.Range((int)ETextureID.water, (int)ETextureID.water + 4);
		}
	}

	private void CreateLakeRecursively(int x, int y, float fStepsLeft)
	{
		CreateLakeRecursively( x + y * iWorldSizeX, fStepsLeft );
	}

	private void CreateLakeRecursively(int iLakeTileID, float fStepsLeft)
	{
		// A budget-limited flood fill that spreads from grass tiles whose neighbours are all grass
		// or water.
		if(fStepsLeft <= 0.0f)
		{
			return;
		}

		// A tile already turned to water is no longer grass, so revisits stop here and the
		// recursion cannot loop.
		ETextureID t = GetTile(iLakeTileID);

		if(!IsGrass(t))
		{
			return;
		}
		bool bAllSurroundingAreEmptyOrWater = true;

		System.Func<ETextureID, bool> goParamsAre_IsGrass = IsOKToBorderWater;
		for(ECompassDirection dir = ECompassDirection.north; dir < ECompassDirection.NUM_DIRECTIONS; dir ++)
		{
			if(!CheckTileNeighbor(iLakeTileID, dir, goParamsAre_IsGrass))
			{
				bAllSurroundingAreEmptyOrWater = false;
			}
		}

		if(bAllSurroundingAreEmptyOrWater)
		{
			SetTile(iLakeTileID, (ETextureID)Random.Range((int)ETextureID.water, (int)ETextureID.water + 4));

			for(ECompassDirection dir = ECompassDirection.north; dir < ECompassDirection.NUM_DIRECTIONS; dir ++)
			{
				// Even direction values cost 1 and odd ones cost 1.4. Example with budget 2.5: a
				// straight neighbour gets 1.5, the next straight step 0.5, and one more reaches
				// -0.5 and stops. A diagonal first step leaves 1.1.
				CreateLakeRecursively( GetTileNeighborIndex(iLakeTileID, dir), fStepsLeft - ((((int)dir) % 2 == 0) ? 1.0f : 1.4f ) ); // compensate for diagional distance
			}
		}
	}


	public int GetTileNeighborIndex(int iBaseX, int iBaseY, ECompassDirection dir)
	{
		return GetTileNeighborIndex( iBaseX + iBaseY * iWorldSizeX, dir );
	}
	public int GetTileNeighborIndex(int iBaseIdx, ECompassDirection dir)
	{
		// No bounds check is made. Results may be off the map or wrap across a row; GetTile and
		// SetTile deal with off-map indices.
		switch(dir)
		{
		case ECompassDirection.north:
			iBaseIdx += iWorldSizeX;
			break;
		case ECompassDirection.northeast:
			iBaseIdx += iWorldSizeX;
			iBaseIdx += 1;
			break;
		case ECompassDirection.east:
			iBaseIdx += 1;
			break;
		case ECompassDirection.southeast:
			iBaseIdx -= iWorldSizeX;
			iBaseIdx ++;
			break;
		case ECompassDirection.south:
			iBaseIdx -= iWorldSizeX;
			break;
		case ECompassDirection.southwest:
			iBaseIdx -= iWorldSizeX;
			iBaseIdx --;
			break;
		case ECompassDirection.west:
			iBaseIdx --;
			break;
		case ECompassDirection.northwest:
			iBaseIdx += iWorldSizeX;
			iBaseIdx --;
			break;
		}
		return iBaseIdx;
	
	}

	public bool CheckTileNeighbor(int iBaseIdx, ECompassDirection dir, System.Func<ETextureID, bool> condition)
	{
		int idx = GetTileNeighborIndex(iBaseIdx, dir);
		ETextureID t = GetTile(idx);

		return condition(t);
	}

	public ETextureID GetTile(int tileID)
	{
		if(tileID < 0 || tileID >= iMaxTiles)
		{
			return ETextureID.bad_value;
		}
		return listWorldTiles[tileID];
	}

	public ETextureID GetTile(int x, int y)
	{
		// x is not checked against the width, so an x outside it reads a cell in another row.
		int tileID = x + y * iWorldSizeX;

		return GetTile(tileID);
	}

	public bool SetTile(int id, ETextureID newTex)
	{
		// Out-of-range ids leave the map unchanged and report false.
		if(id < 0 || id >= iMaxTiles)
		{
			return false;
		}

		listWorldTiles[id] = newTex;

		return true;
	}

	public bool SetTile(int x, int y, ETextureID newTex)
	{
		return SetTile(x + y * iWorldSizeX, newTex);
	}

}
