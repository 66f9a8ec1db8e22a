/*
 * Title screen. After a three-second delay, pressing fire or moving the aim stick starts a new
 * game. It also offers quitting and a reset that erases all saved preferences.
 */
using UnityEngine;
using TMPro;

public class UI_Attract : TM_UI_Base
{
	public AudioClip	clip_StartGame;
	public AudioClip	clip_ClearPrefs;
	private GameManager theGame;
	
	public GameObject btnClearHighScoreName;
	
	private float		fDelay = 3.0f;
	
	public override void TurnOn()
	{
		base.TurnOn();
		
		theGame = GameManager.GetGame();
		
		// The delay restarts on every TurnOn, so input is ignored for three seconds each time the
		// screen is shown.
		fDelay = 3.0f;
		
		// The clear button appears only while a saved high-score name exists.
		if ( string.IsNullOrEmpty( PlayerPrefs.GetString( "highscorename" ) ) )
		{
			btnClearHighScoreName.SetActive( false );
		}
		else
		{
			btnClearHighScoreName.SetActive( true );
		}
	}
	
	public override void Update()
	{
		if ( bFirstUpdate )
		{
			bFirstUpdate = false;
		}
		
		if ( fDelay > 0.0f )
		{
			fDelay -= Time.deltaTime;
		}
		else
		{
			bool bIsFiring = theGame.thePlayer.myRewiredPlayer.GetButton( "FireWeapon" );
		
			// A squared length above 0.1 means a deflection above about 0.32.
			bool bJoysticking = theGame.thePlayer.myRewiredPlayer.GetAxis2D( "AimVertical", "AimHorizontal" ).sqrMagnitude > 0.1f;
			if ( bIsFiring || bJoysticking )
			{
				TM_AudioManager.PlayClip( clip_StartGame );
				theGame.StartNewGame();
			}
		}
	}
	
	public void OnClick_Exit()
	{
		Application.Quit();
	}	
	
	public void OnClick_Reset()
	{
		PlayerPrefs.DeleteAll();
		TM_AudioManager.PlayClip( clip_ClearPrefs );
		// Re-running TurnOn hides the clear button now that the saved name is gone.
		TurnOn();
	}
}
