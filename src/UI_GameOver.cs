using UnityEngine;
using TMPro;

/// <summary>
/// Shows the final planet size and score; pressing fire leaves the screen.
/// </summary>
public class UI_GameOver : TM_UI_Base
{
	public TextMeshProUGUI txtScore;
	public TextMeshProUGUI txtInformation;
	
	private GameManager theGame;
	
	void Start()
	{
		theGame = GameManager.GetGame();
	}
	
	void Update()
	{
		if ( bFirstUpdate )
		{
			bFirstUpdate = false;
			TurnOff();
			return;
		}
		
		txtInformation.text = "Your planet was:\n\n<size=48>" + theGame.GetSizeOfPlanetString() + "</size>\n\nFinal Score";
		txtScore.text = theGame.GetScore().ToString();

		//	Press fire button to submit high score
		if ( theGame.thePlayer.myRewiredPlayer.GetButtonDown( "FireWeapon" ) )
		{
			OnClick_Submit();
		}
	}
	
	public void OnClick_Submit()
	{
		theGame.EndGameOverState();
	}	
}
