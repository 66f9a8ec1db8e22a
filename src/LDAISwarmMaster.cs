/*
 * An untargetable, invisible anchor that spawns a random number of flying children, anchors them
 * to itself, and destroys itself once none of them remain alive. A hop timer is counted down and
 * reset to a random interval.
 */
using System.Collections.Generic;
using UnityEngine;

public class LDAISwarmMaster : LDGameActor {

    public Vector2 MinMaxTimeBetweenHops;
    float fTimeTillNextHop;

    public GameObject Prefab_SwarmBabby;
    public Vector2 MinMaxBabbies;

    List<LDAIMovementFlyingHunter> babbyFlies;
    GameManager theGame;

	// Use this for initialization
	protected override void Start () {
        base.Start();
        theGame = GameManager.GetGame();

        SpriteRenderer sr = GetComponent<SpriteRenderer>();
        if (sr != null) { sr.enabled = false; }

        babbyFlies = new List<LDAIMovementFlyingHunter>();
        // The integer Random.Range excludes its upper bound, hence the +1: with MinMaxBabbies
        // (3,5), 3 to 5 children spawn.
        int iNumBabbies = UnityEngine.Random.Range((int)MinMaxBabbies.x, (int)MinMaxBabbies.y + 1);
        for (int i=0; i< iNumBabbies; i++)
        {
            LDGameActor newActor = theGame.SpawnActorPrefab(vWorldPos, Prefab_SwarmBabby);
            LDAIMovementFlyingHunter flyComponent = newActor.GetComponent<LDAIMovementFlyingHunter>();
            if (flyComponent != null)
            {
                babbyFlies.Add(flyComponent);
            }
            // Each child is anchored to this master using the default leash.
            newActor.SetAnchorActor(this);
        }
	}

    /// <summary>
    /// Always false, so GetTargetsFromList skips the master itself.
    /// </summary>
    public override bool CanBeTargeted()
    {
        return false;
    }

    // Update is called once per frame
    protected override void Update () {
        base.Update();

        // The timer starts at 0, so the first Update already hops.
        fTimeTillNextHop -= Time.deltaTime;
        if (fTimeTillNextHop < 0.0f)
        {
            DoHop();
        }

        if (babbyFlies.Count == 0)
        {
            Destroy(gameObject);
        }

        // Null entries are removed first so that the IsDead check never touches a destroyed
        // component; the empty check above therefore destroys the master one frame after its last
        // child is pruned.
        babbyFlies.RemoveAll(a => a == null);
        babbyFlies.RemoveAll(a => a.myOwningActor.IsDead());
	}

    void DoHop()
    {
        // The float Random.Range includes both ends of the interval.
        fTimeTillNextHop = Random.Range(MinMaxTimeBetweenHops.x, MinMaxTimeBetweenHops.y);



    }
}
