using UnityEngine;

/// <summary>
/// Ground movement at a constant speed toward _vGoalPosition, restricted to tiles of
/// walkableTerrain.
/// </summary>
public class LDAIMovement : TM_MovementComponent {
    GameManager theGame;
    LDCameraManager mainCamera;

    public ETerrainType walkableTerrain;
    public float BaseMoveSpeedTilesPerSecond = .5f;

    public LDGameActor myOwningActor;


    public virtual void Awake()
    {
        theGame = GameManager.GetGame();
        mainCamera = Camera.main.GetComponent<LDCameraManager>();
    }

    // Use this for initialization
    void Start () {
		
	}
	
	// Update is called once per frame
	public virtual void Update () {
        CalculateMoveThisFrame();
	}

    public override void CalculateMoveThisFrame()
    {
        base.CalculateMoveThisFrame();
        // A goal of exactly (0,0) means no goal, so a real target at the world origin is never
        // walked to.
        if (_vGoalPosition == Vector2.zero)
        {
            return;
        }

        Vector2 vWorldPos = (Vector2)myOwningActor.vWorldPos;

        //movement is based on circle interpolation. You always get there at the exact same speed
        Vector2 vToGoalCircle = _vGoalPosition - vWorldPos;
        vToGoalCircle.Normalize();
        // Each step is speed times deltaTime, e.g. 0.5 tiles/s at 60 fps gives about 0.0083 tiles.
        Vector2 vSpotCircle = vWorldPos + (vToGoalCircle * BaseMoveSpeedTilesPerSecond * Time.deltaTime);

        //check to see if we collide with anything
        vSpotCircle = CalculateWorldCollision(vWorldPos, vSpotCircle);

        _vDesiredMoveThisFrame += (Vector3)(vSpotCircle - vWorldPos);

        //Debug draw
        Vector3 vGoalScreenspace = mainCamera.transform.position;
        vGoalScreenspace += (Vector3)_vGoalPosition - (Vector3)mainCamera.GetWorldPosition();
        vGoalScreenspace.z = transform.position.z;

        Debug.DrawLine(transform.position, vGoalScreenspace, Color.red, 0.2f, false);
    }

    //if my AI hits an unwalkable terrain type, go in a straight line until I'm walkable again
    public override Vector2 CalculateWorldCollision(Vector2 oldPosition, Vector2 desiredPosition)
    {
        ETerrainType desiredTerrainType = theGame.theWorld.GetTerrainForTile(desiredPosition);
        if (desiredTerrainType == walkableTerrain)
        {
            //we're allowed, go for it!
            bWasStuck = false;
            return desiredPosition;
        } else
        {
            bWasStuck = true;
            //try xBefore and y after to see if we can slip in
            Vector2 vXAfterYBefore = new Vector2(oldPosition.x, desiredPosition.y);

            desiredTerrainType = theGame.theWorld.GetTerrainForTile(vXAfterYBefore);
            if (desiredTerrainType == walkableTerrain)
            {
                return vXAfterYBefore;
            }

            //try xAfter and yBefore
            Vector2 vXBeforeyAfter = new Vector2(desiredPosition.x, oldPosition.y);
            desiredTerrainType = theGame.theWorld.GetTerrainForTile(vXBeforeyAfter);
            if (desiredTerrainType == walkableTerrain)
            {
                return vXBeforeyAfter;
            }

        }
        
        return oldPosition;
    }

}
