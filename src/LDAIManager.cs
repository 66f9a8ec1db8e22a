/*
 * Keeps lookup lists of creature AI, tile-building workers, combatants grouped by faction, and
 * landmarks. Each list is created on first registration, and PrepareNewGame sets them all back to
 * null. Queries go through these lists: whether any builder is working on a tile, which hostile
 * combatants lie within a range and an optional view cone, and where landmarks are. For the player
 * faction the hostile list is the enemy list; for every other faction it is the player list, and
 * neutral combatants can fill any remaining target slots.
 */
using System.Collections.Generic;
using UnityEngine;


public class LDAIManager : MonoBehaviour {

    //cache off a list of all the creature AI for easy access
    List<LDBaseCreatureAI> registeredAI;
    /// <summary>
    /// Workers polled by TileIsBusyForBuilding.
    /// </summary>
    List<LDChangeTileWorkerComponent> registeredBuilders;
    /// <summary>
    /// Once created, it holds one list for every faction from player up to MAX.
    /// </summary>
    Dictionary<EFaction, List<LDCombatComponent>> combatantLists;
    /// <summary>
    /// Entries can become null once their objects are destroyed; IsPositionNearLandmark skips
    /// those, and the other landmark queries do not check for them.
    /// </summary>
    List<LDGameActor> listLandmarks;



    // Use this for initialization
    void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
		
	}

    /// <summary>
    /// The AI itself is added without duplicates, but its combat component is appended on every
    /// call, so registering twice lists the combatant twice.
    /// </summary>
    public void RegisterAI(LDBaseCreatureAI newAI)
    {
        if (registeredAI == null)
        {
            registeredAI = new List<LDBaseCreatureAI>();
        }

        if (!registeredAI.Contains(newAI))
        {
            registeredAI.Add(newAI);
        }

        if (combatantLists == null)
        {
            combatantLists = new Dictionary<EFaction, List<LDCombatComponent>>();
            // Fills one list per faction from player up to MAX, so every faction key exists
            // before anything is looked up.
            for(EFaction i=EFaction.player; i<EFaction.MAX; i++)
            {
                combatantLists[i] = new List<LDCombatComponent>();
            }
        }

        // Searches children as well. The faction read at registration decides which list the
        // combatant stays in.
        LDCombatComponent newCombatant = newAI.GetComponentInChildren<LDCombatComponent>();
        if (newCombatant != null)
        {
            combatantLists[newAI.Faction].Add(newCombatant);
        }

    }

    /// <summary>
    /// Builds the faction lists the same way RegisterAI does, so either call can come first after
    /// PrepareNewGame.
    /// </summary>
    public void RegisterPlayer(LDGameActor p)
    {
        if (combatantLists == null)
        {
            combatantLists = new Dictionary<EFaction, List<LDCombatComponent>>();
            for (EFaction i = EFaction.player; i < EFaction.MAX; i++)
            {
                combatantLists[i] = new List<LDCombatComponent>();
            }
        }

        LDCombatComponent newCombatant = p.GetComponentInChildren<LDCombatComponent>();
        if (newCombatant != null)
        {
            combatantLists[p.Faction].Add(newCombatant);
        }

    }

    public void RegisterAsBuilder(LDChangeTileWorkerComponent newAI)
    {
        if (registeredBuilders == null)
        {
            registeredBuilders = new List<LDChangeTileWorkerComponent>();
        }

        if (!registeredBuilders.Contains(newAI))
        {
            registeredBuilders.Add(newAI);
        }

    }

    /// <summary>
    /// No duplicate check, so registering the same landmark twice lists it twice.
    /// </summary>
    public void RegisterLandmark(LDGameActor newLandmark)
    {
        if (listLandmarks == null)
        {
            listLandmarks = new List<LDGameActor>();
        }
        listLandmarks.Add(newLandmark);
    }

    /// <summary>
    /// Removes every entry whose game object is o from all four lists, so a destroyed actor stops
    /// being returned by queries.
    /// </summary>
    public void RemoveFromLists(GameObject o)
    {
        if (registeredAI != null) {
            registeredAI.RemoveAll(a => a.gameObject == o);
        }

        if (registeredBuilders != null)
        {
            registeredBuilders.RemoveAll(a => a.gameObject == o);
        }

        if (combatantLists != null)
        {
            for (EFaction i = EFaction.player; i < EFaction.MAX; i++)
            {
                combatantLists[i].RemoveAll(a => a.gameObject == o);
            }
        }

        if (listLandmarks != null)
        {
            listLandmarks.RemoveAll(a => a.gameObject == o);
        }
    }

    /// <summary>
    /// Returns false when no builder has registered, and true as soon as any builder reports
    /// working on the tile.
    /// </summary>
    public bool TileIsBusyForBuilding(int iTileID)
    {
        if (registeredBuilders == null)
        {
            return false;
        }

        for (int i = 0; i < registeredBuilders.Count; i++)
        {
            LDChangeTileWorkerComponent builder = registeredBuilders[i];
            if (builder.IsWorkingOnTile(iTileID))
            {
                return true;
            }
        }
        return false;

    }

    /// <summary>
    /// After this, GetTargetsInArea cannot run until RegisterAI or RegisterPlayer recreates the
    /// faction lists. IsPositionNearLandmark returns true, and GetRandomLandmarkLocation returns
    /// zero.
    /// </summary>
    public void PrepareNewGame()
    {
        registeredBuilders = null;
        registeredAI = null;
        combatantLists = null;
        listLandmarks = null;
    }

    /// <summary>
    /// Considers at most 50 in-range candidates, then picks the nearest among them.
    /// </summary>
    public LDCombatComponent GetClosestTarget(EFaction myFaction, float fRange, Vector2 vGamePosOrigin, bool bAllowNeutral)
    {
        List<LDCombatComponent> targetList = GetTargetsInArea(50, myFaction, fRange, vGamePosOrigin, bAllowNeutral);
        if (targetList == null || targetList.Count == 0)
        {
            return null;
        }

        LDCombatComponent closest = null;
        // Squared-distance seed: a candidate is only chosen if its squared distance is below 9999,
        // roughly 100 units.
        float closestDistance = 9999.0f;
        for (int i = 0; i < targetList.Count; i++)
        {
            // Distance is measured from vWorldPos here, while the range filter uses
            // GetTargetingPosition.
            float fCurDist = ((Vector2)targetList[i].myOwningActor.vWorldPos - vGamePosOrigin).sqrMagnitude;
            if (fCurDist < closestDistance)
            {
                closestDistance = fCurDist;
                closest = targetList[i];
            }
        }

        return closest;
    }

    public List<LDCombatComponent> GetTargetsInArea(int iMaxTargets, EFaction myFaction, float fRange, Vector2 vGamePosOrigin, bool bAllowNeutral)
    {
        return GetTargetsInArea(iMaxTargets, myFaction, fRange, vGamePosOrigin, bAllowNeutral, Vector2.zero, 0.0f);

    }

    /// <summary>
    /// A zero facing vector disables the cone check.
    /// </summary>
    public List<LDCombatComponent> GetTargetsInArea(int iMaxTargets, EFaction myFaction, float fRange, Vector2 vGamePosOrigin, bool bAllowNeutral, Vector2 vMyFacing, float fConeDegrees)
    {
        // Requires the faction lists to exist, meaning RegisterAI or RegisterPlayer has run since
        // the last PrepareNewGame.
        List<LDCombatComponent> targetList = (myFaction == EFaction.player ? combatantLists[EFaction.enemy] : combatantLists[EFaction.player]);
        List<LDCombatComponent> neutralList = combatantLists[EFaction.neutral];

        List<LDCombatComponent> retList = GetTargetsFromList(targetList, iMaxTargets, fRange, vGamePosOrigin, vMyFacing, fConeDegrees);

        // Neutral targets only fill the slots left over. For example, with a maximum of 3 and 2
        // hostile targets found, at most 1 neutral target is added.
        if (bAllowNeutral && retList.Count < iMaxTargets)
        {
            List<LDCombatComponent> neutralTargets = GetTargetsFromList(neutralList, iMaxTargets - retList.Count, fRange, vGamePosOrigin, vMyFacing, fConeDegrees);
            int iIndex = 0;
            for (int i = retList.Count; i < iMaxTargets; i++)
            {
                if (iIndex < neutralTargets.Count)
                {
                    retList.Add(neutralTargets[iIndex]);
                    iIndex++;
                }
            }
        }

        return retList;
    }

    /// <summary>
    /// Scans in list order and returns early once iMaxTargets entries are collected, so with more
    /// candidates the earliest-registered ones win.
    /// </summary>
    private List<LDCombatComponent> GetTargetsFromList(List<LDCombatComponent> targetList, int iMaxTargets, float fRange, Vector2 vWorldPosOrigin, Vector2 vMyFacing, float fConeDegrees)
    {
        List<LDCombatComponent> retList = new List<LDCombatComponent>();
        for (int i = 0; i < targetList.Count; i++)
        {
            LDCombatComponent combatant = targetList[i];
            // Offset to the actor's targeting position; the range test compares squared lengths,
            // so no square root is taken.
            Vector2 vOffset = combatant.myOwningActor.GetTargetingPosition() - vWorldPosOrigin;
            float fDist = vOffset.sqrMagnitude;

            //too far from origin
            if (fDist > fRange * fRange)
            {
                continue;
            }

            //we cannot see them start the attack (for leer jets)
            if (!combatant.myOwningActor.CanBeTargeted())
            {
                continue;
            }

            // The dot test rejects anything behind, so the effective cone never exceeds 90
            // degrees. With a 45-degree cone, a target 60 degrees off the facing direction is
            // skipped.
            if (vMyFacing != Vector2.zero)
            {
                Vector2 vTargetDir = vOffset.normalized;

                //can't see it because it's behind us
                float fBackDot = Vector2.Dot(vMyFacing, vTargetDir);
                if (fBackDot < 0.0f)
                {
                    continue;
                }

                float fAngle = Vector2.Angle(vMyFacing, vTargetDir);
                if (fAngle > fConeDegrees)
                {
                    continue;
                }

            }

            retList.Add(combatant);
            if (retList.Count >= iMaxTargets)
            {
                return retList;
            }
        }
        return retList;

    }

    public bool IsPositionNearLandmark(Vector2 vCheckPos, float fMaxRange)
    {
        if (listLandmarks == null)
        {
            // Only a list that was never created gives true. A list emptied by RemoveFromLists
            // runs no iterations and gives false.
            return true;
        }
        float fMaxRangeSqr = fMaxRange * fMaxRange;

        for (int i=0; i<listLandmarks.Count; i++)
        {
            LDGameActor landmark = listLandmarks[i];
            if (landmark == null)
            {
                continue;
            }

            float fDist = ((Vector2)landmark.vWorldPos - vCheckPos).sqrMagnitude;
            if (fDist < fMaxRangeSqr)
            {
                return true;
            }
        }

        return false;
    }

    public Vector2 GetRandomLandmarkLocation()
    {
        if (listLandmarks == null || listLandmarks.Count == 0)
        {
            return Vector2.zero;
        }

        // Unity's integer Random.Range excludes the upper bound, so the index is always valid.
        LDGameActor landmark = listLandmarks[Random.Range(0, listLandmarks.Count)];

        return landmark.vWorldPos;
    }

    public LDGameActor GetNearestLandmark(Vector2 vOrigin)
    {
        if (listLandmarks == null || listLandmarks.Count == 0)
        {
            return null;
        }

        LDGameActor retActor = null;
        float closestDist = 9999.0f;

        for (int i = 0; i < listLandmarks.Count; i++)
        {
            LDGameActor landmark = listLandmarks[i];
            // Compares targeting positions by squared distance, seeded at 9999, so landmarks about
            // 100 or more units away are never returned.
            float fDist = (landmark.GetTargetingPosition() - vOrigin).sqrMagnitude;
            if (fDist < closestDist)
            {
                closestDist = fDist;
                retActor = landmark;
            }
        }

        return retActor;

    }
}
