/*
 * Turns the left stick of Rewired player 0 into this frame's desired move, scaled by PlayerSpeed
 * and frame time, only while the game is in gameplay state.
 */
using UnityEngine;

public class LDPlayerMovement : TM_MovementComponent {
	
	Rewired.Player		myRewiredPlayer;

	GameManager theGame;

	public float PlayerSpeed = 3.0f;

	void Awake()
	{
		myRewiredPlayer = Rewired.ReInput.players.GetPlayer (0);
	}

	void Start () 
	{
		theGame = GameManager.GetGame ();	
	}

	void Update () 
	{
		if(theGame.GetGameState() != EGameState.gameplay)
		{
			return;
		}
		CalculateMoveThisFrame ();
	}

	public override void CalculateMoveThisFrame()
	{
		_vDesiredMoveThisFrame = Vector3.zero;

		Vector2 v = myRewiredPlayer.GetAxis2D("MoveHorizontal", "MoveVertical");

		// PlayerSpeed is in units per second at full stick. Example: (1,0) at 3.0 over 0.02 s
		// gives a 0.06 move.
		v *= Time.deltaTime * PlayerSpeed;

		_vDesiredMoveThisFrame = new Vector3(v.x, v.y, 0.0f);
	}
}
