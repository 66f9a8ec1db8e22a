/*
 * In-game HUD. Each frame it refreshes health, energy, planet size, score and player position from
 * the game manager. It hides the how-to-play text ten seconds after PrepareForNewGame. It also
 * flashes the location and alert text for three seconds after RemindPlayerAboutBase.
 */
using UnityEngine;
using TMPro;

public class UI_Gameplay : TM_UI_Base
{
	public TextMeshProUGUI txt_health;
	public TextMeshProUGUI txt_energy;
	public TextMeshProUGUI txt_planet;
	public TextMeshProUGUI txt_score;
	public TextMeshProUGUI txt_location;
	public TextMeshProUGUI txt_alart;
	
	public TextMeshProUGUI txt_how2play;
	
	private GameManager theGame;
	
	private float	fAlartTimer;
	private float	fTutorialTime;
	

	void Start()
	{
		theGame = GameManager.GetGame();
	}

	public void PrepareForNewGame()
	{
		txt_how2play.enabled = true;
		fTutorialTime = 10.0f;
		
		fAlartTimer = 0.0f;
	}
	
	public void RemindPlayerAboutBase()
	{
		fAlartTimer = 3.0f;
	}
	
	void Update()
	{
		if ( bFirstUpdate )
		{
			bFirstUpdate = false;
			// The HUD starts hidden by turning itself off on its first frame.
			TurnOff();
			return;
		}
			
		//	Disable the tutorial text after a while.
		fTutorialTime -= Time.deltaTime;
		if ( fTutorialTime < 0.0f )
		{
			txt_how2play.enabled = false;
		}
		
		// PingPong over Time.time*4 runs 0 to 1 and back every half second, blending gold into red
		// for the flashing colour.
		Color colorYell = Color.Lerp( theGame.color_Gold, theGame.color_Red, Mathf.PingPong( Time.time * 4, 1 ) );
		
		//	Update health!
		int iHealthValue = theGame.thePlayer.GetHealth();
		txt_health.text = "Health\n" + iHealthValue + "%";
		// At 30% health or below, the health text flashes.
		txt_health.color = iHealthValue > 30 ? Color.white : colorYell;
		
		//	Update Energy!
		txt_energy.text = "Enerjumz\n" + theGame.thePlayer.iEnergyCollected.ToString();
		txt_energy.color = Color.white;
		
		//	Update Planet size!
		txt_planet.text = "Planet size\n" + theGame.GetSizeOfPlanetString();
		
		//	Update Score
		txt_score.text = "Score\n" + theGame.GetScore();
		
		//	Update Location
		string strLocationText = "[" + theGame.thePlayer.vWorldPos.x.ToString( "0.0" ) + "," + theGame.thePlayer.vWorldPos.y.ToString( "0.0" ) + "]";
		txt_location.text = strLocationText;
		
		//	Alart 
		if ( fAlartTimer > 0 )
		{
			fAlartTimer -= Time.deltaTime;
			txt_alart.color = colorYell;
			txt_location.color = colorYell;
		}
		else
		{
			// Color.clear hides the alert text while leaving it enabled.
			txt_alart.color = Color.clear;
			txt_location.color = Color.white;
		}
	}
}
