/*
 * Worker action that turns empty space next to grass into new terrain. It first picks the closest
 * free grass tile beside empty space near a landmark and walks to its centre. Once there, it
 * targets the first empty neighbour and converts it after a fixed delay. Both the target tile
 * index and the goal location are shared between the search, action and work steps.
 */
using UnityEngine;
using System.Diagnostics;


public class LDChangeTileWorkerComponent : LDAIDoActionComponent
{
	[Header("Building Info")]
	public int WorkSearchRadius;
	public float SecondsToFinishConversion;
	public ETerrainType TerrainToConvertTo;
	public float MaxRangeFromLandmarkToBuild;

	/// <summary>
	/// Holds the grass tile while the worker travels, then the empty tile being converted while it
	/// works.
	/// </summary>
	private int idxTargetTileToConvert;
	private float fConvertTimeRemaining;
	private float fTimeMovingToDestination;


	public override void Start()
	{
		base.Start();
	}

	void Update()
	{
	}

	public override bool FigureOutWhereToGo()
	{
		// find a tile within our search radius that is empty 'n shit
		Vector2 vMyPos = myOwningActor.vWorldPos;
		float fClosest = float.MaxValue;
		int getMeOutaThere = -1;
		Vector2 vGoal = new Vector2(0, 0);

		// On 10% of searches, only tiles at least one column to the right of the worker are
		// considered.
		bool leftOrRight = Random.value < 0.1f;

		for (int x = (int)vMyPos.x - WorkSearchRadius; x <= vMyPos.x + WorkSearchRadius; x++)
		{
			for (int y = (int)vMyPos.y - WorkSearchRadius; y <= vMyPos.y + WorkSearchRadius; y++)
			{
				// Tiles within 5 of any world edge are never chosen.
				if (x < 5 || x > theGame.theWorld.Width - 6 || y < 5 || y > theGame.theWorld.Height - 6)
				{
					continue; // out of bounds
				}

				if (leftOrRight && x < vMyPos.x + 1f)
				{
					continue;
				}

				if (!theGame.theAIManager.IsPositionNearLandmark(new Vector2(x, y), MaxRangeFromLandmarkToBuild))
				{
					continue; // too far away from a landmark
				}

				ETerrainType thisType = theGame.theWorld.GetTerrainForTile(x, y);
				if (thisType != ETerrainType.empty_space)
				{
					continue;
				}

				// see if any of our tile's neighbors are grass
				for (ECompassDirection eCompass = ECompassDirection.north; eCompass < ECompassDirection.MAX; eCompass++)
				{
					int idxOtherTile = theGame.theWorld.GetTileNeighborIndex(x, y, eCompass);
					ETerrainType tMyTerrain = theGame.theWorld.GetTerrainForTile(idxOtherTile);
					if (tMyTerrain == ETerrainType.grass)
					{
						if (theGame.theAIManager.TileIsBusyForBuilding(idxOtherTile))
						{
							continue;
						}
						bool bMeallOverHim = false;

						// Squared distance is used, so the comparison order matches true distance.
						float fDist = theGame.theWorld.SqDistFromVectorToTile(vMyPos, idxOtherTile);
						if (fDist < fClosest || bMeallOverHim)
						{
							fClosest = fDist;
							getMeOutaThere = idxOtherTile;
						}
					}
				}
			}
		}

		if (getMeOutaThere == -1)
		{
			// no spot found? weird, eh?
			return false;
		}

		idxTargetTileToConvert = getMeOutaThere;
		vGoalLocation = theGame.theWorld.GetVectorForTile(idxTargetTileToConvert);
		// Offsets the goal to the tile centre.
		vGoalLocation.x += 0.5f;
		vGoalLocation.y += 0.5f;
		if (theGame.theWorld.GetTerrainForTile(vGoalLocation) != ETerrainType.grass)
		{
			// Breaks into an attached debugger if the goal tile is not grass.
			Debugger.Break();
		}

		return true;
	}

	public bool IsWorkingOnTile(int iTileIdx)
	{
		return idxTargetTileToConvert == iTileIdx;
	}

	public override string GetThoughtText()
	{
		string thought = "Goal " + vGoalLocation.ToString() + " " + theGame.theWorld.GetTerrainForTile(vGoalLocation);
		return thought;
	}

	public override ECreatureAIState TakeAction(ECreatureAIState myState)
	{
		Vector2 vMyPos = myOwningActor.vWorldPos;
		float fDist = (vGoalLocation - vMyPos).SqrMagnitude();

		switch (myState)
		{
		case ECreatureAIState.moving_to_work:
			{
				// This means within 0.25 units, since the compared distance is squared.
				if (fDist <= 0.25f * 0.25f) // arbitrary really unscientific near enough distance
				{
					if (StartWorkingOnConversion())
					{
						return ECreatureAIState.working;
					}
					else
					{
						// we didn't find something to work on, roll again
						return ECreatureAIState.chillin;
					}

				}
			}
			return ECreatureAIState.moving_to_work;
		case ECreatureAIState.working:
			{
				if (DoWork())
				{
					return ECreatureAIState.chillin;
				}
			}
			return ECreatureAIState.working;
		}
		// States this action does not handle are passed through unchanged.
		return myState;
	}

	private bool StartWorkingOnConversion()
	{
		bool foundMe = false;
		// Neighbours are checked in compass order starting north, and the first empty one wins.
		// The terrain may have changed during the walk, which is why this can find nothing.
		for (ECompassDirection eCompass = ECompassDirection.north; eCompass < ECompassDirection.MAX; eCompass++)
		{
			int idxOtherTile = theGame.theWorld.GetTileNeighborIndex(idxTargetTileToConvert, eCompass);
			ETerrainType tMyTerrain = theGame.theWorld.GetTerrainForTile(idxOtherTile);
			if (tMyTerrain == ETerrainType.empty_space)
			{
				idxTargetTileToConvert = idxOtherTile;
				foundMe = true;
				break;
			}
		}

		if (foundMe == false)
		{
			// nothing empty around to build on.
			return false;
		}

		fConvertTimeRemaining = SecondsToFinishConversion;
		return true;
	}

	private bool DoWork()
	{
		fConvertTimeRemaining -= Time.deltaTime;
		if (fConvertTimeRemaining <= 0f)
		{
			// The tile is not converted again if it already has the target terrain, but the action
			// still ends and the creature returns to idle.
			if (theGame.theWorld.GetTerrainForTile(idxTargetTileToConvert) != TerrainToConvertTo)
			{
				theGame.theWorld.ChangeTileToTerrain(idxTargetTileToConvert, TerrainToConvertTo);
				theGame.UpdateWorldFromTileChange();
				theGame.OnAddNewLand();
			}
			return true;

		}
		return false;
	}

	public override void OnRegisterAI()
	{
		theGame.theAIManager.RegisterAsBuilder(this);
	}
}
