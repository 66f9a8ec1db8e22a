/*
 * Name-entry screen. It loads the saved high-score name on TurnOn and takes edits from input-field
 * callbacks, storing them through the game manager. On submit it opens the leaderboard and posts
 * the current score under that name.
 */
using UnityEngine;
using TMPro;

public class UI_EnterName : TM_UI_Base
{
	private GameManager theGame;
	
	private string strPlayerName;
	
	public TextMeshProUGUI txtNewName;
	
	void Start()
	{
		theGame = GameManager.GetGame();
	}

	public override void TurnOn()
	{
		base.TurnOn();
		
		strPlayerName = theGame.GetHighScoreName();
		txtNewName.text = strPlayerName;
	}
	
	public override void TurnOff()
	{
		base.TurnOff();
		
		// Saving is skipped when the game reference isn't set or no name is held.
		if ( theGame != null && !string.IsNullOrEmpty( strPlayerName ) )
		{
			theGame.SetHighScoreName( strPlayerName );
		}
	}
	
	void Update()
	{
		if ( bFirstUpdate )
		{
			bFirstUpdate = false;
			// The screen starts hidden by turning itself off on its first frame.
			TurnOff();
		}
	}
	
	void UpdateName( string s )
	{
		// Input that is empty or only asterisks is ignored. Otherwise asterisks are stripped, so
		// "*AB*" becomes "AB".
		if ( !string.IsNullOrEmpty( s ) && s.Trim( '*' ).Length > 0 )
		{
			s = s.Replace( "*", string.Empty );
			strPlayerName = s;
			txtNewName.text = strPlayerName;
			theGame.SetHighScoreName( strPlayerName );
		}
	}
	
	public void OnChanged( string s )
	{
		Debug.Log( "OnChanged: " + s );
	}
	
	public void OnEndEdit( string s )
	{
		UpdateName( s );
	}
	
	public void OnDeselect( string s )
	{
		UpdateName( s );
	}
	
	public void OnClick_Submit()
	{
		theGame.SetHighScoreName( strPlayerName );
		
		TurnOff();

		theGame.uiLeaderboards.TurnOn();
		theGame.uiLeaderboards.SubmitHighScore( strPlayerName, theGame.GetScore() );
	}
}
