/*
 * Player actor. During gameplay it aims and fires the main weapon from Rewired player 0's aim
 * stick and fire inputs. It doubles incoming damage, applies energy and health from collected
 * pickups and sets the game-over state when killed. PrepareForNewGame wires the weapon to this
 * player and restores health, visibility, the death flag and energy. GetCameraFocusPosition
 * rewrites fDistanceFromGround on each call, and that same value sets the pickup collection point.
 */
using UnityEngine;

public class LDPlayer : LDGameActor {

	public LDWeaponBeam mainWeapon;
	TM_CombatComponent myCombatComponent;

	[HideInInspector]
	public bool bIgnoreInputThisFrame;

	public Rewired.Player myRewiredPlayer;

	public int iEnergyCollected; 

	public AudioClip clip_GainHealth;
	public AudioClip clip_GainEnergy;
	public AudioClip clip_TakeDamage;
	public AudioClip clip_DiedLol;

	protected override void Awake()
	{
		base.Awake();

		myRewiredPlayer = Rewired.ReInput.players.GetPlayer(0);
		myCombatComponent = GetComponent<TM_CombatComponent>();
	}
	
	protected override void Start () 
	{
		base.Start ();
	
	}

	public void PrepareForNewGame()
	{
		// Registers with the AI manager and gives the weapon its owner. It also clears the state
		// OnKilled leaves behind: hidden sprite, bDeadAndDying set, energy kept.
		dq.theAIManager.RegisterPlayer(this);

		mainWeapon.OwningCombatComponent = myCombatComponent;
		mainWeapon.myOwningActor = this;

		GetComponent<SpriteRenderer>().enabled = true;

		fCurrentHealth = fMaxHealth;
		bDeadAndDying = false;

		iEnergyCollected = 0;
	}

	public override Vector2 GetCameraFocusPosition()
	{
		// PingPong(Time.time, 4) runs 0 to 4 and back over 8 seconds, so dividing by 4 gives 0 to
		// 1. The height therefore bobs between 1.2 and 2.0; at 2 s it is 1.6. The value is stored
		// in the field, so pickups fly to the same bobbing point.
		fDistanceFromGround = Mathf.Lerp(1.2f, 2.0f, Mathf.PingPong(Time.time, 4) / 4.0f);

		if( dq.GetGameState() != EGameState.gameplay )
		{
			fDistanceFromGround = 1.5f;
		}

		Vector2 v = vWorldPos;
		// The focus sits half the ground distance below the world position.
		v.y -= fDistanceFromGround * 0.5f;
		
		return v;
	}
	protected override void Update()
	{
		base.Update();

		// Outside gameplay no aiming or firing happens, though base.Update has already run.
		if( dq.GetGameState() != EGameState.gameplay )
		{
			return;
		}

		UpdateWeapon(mainWeapon, false);
		bIgnoreInputThisFrame = false;

		// Pressing the 2 key plays the same PlayMultifoom effect at the player position that
		// OnKilled uses.
		if(Input.GetKeyDown(KeyCode.Alpha2))
		{
			dq.PlayMultifoom(vWorldPos);
		}
	}

	void UpdateWeapon(TM_Weapon thisWeapon, bool bUseAltFire)
	{
		TM_SpriteAnimator sa = thisWeapon.GetComponent<TM_SpriteAnimator>();

		Vector2 v = myRewiredPlayer.GetAxis2D("AimHorizontal", "AimVertical");
		if( v != Vector2.zero )
		{
			Vector3 rotAngle = thisWeapon.transform.rotation.eulerAngles;
			// Vector2.Angle is unsigned, 0 to 180. It is negated when aiming right because
			// positive z rotation turns counterclockwise. Example: stick (1,0) gives 90, then -90,
			// which points the weapon's up axis to the right.
			rotAngle.z = Vector2.Angle( Vector2.up, v );

			if(v.x > 0.0f)
			{
				rotAngle.z *= -1.0f;
			}
			thisWeapon.transform.localRotation = Quaternion.Euler( rotAngle );

			v.Normalize();
			// After normalizing, the weapon sits one unit from the player's origin in the aim
			// direction. With a zero stick it keeps its last rotation and position.
			thisWeapon.transform.localPosition = new Vector3(v.x, v.y);
		
		}

		if( TM_InputManager.IsAnyFireKeyPressed( bUseAltFire ) || TM_InputManager.IsAnyFireTriggerPulled( bUseAltFire ))
		{
			thisWeapon.StartBurst();

			if(sa != null)
			{
				sa.StartIfNotRunning("fire");
			}
		}
		else
		{
			if(sa != null)
			{
				sa.SetAnimation("idle");
			}
		}
	}

	public override void TakeDamage(float fDamage, LDGameActor source)
	{
		TM_AudioManager.PlayClip(clip_TakeDamage);

		// Damage is doubled before the base class applies it, so a hit of 5 removes 10.
		fDamage *= 2.0f;
		base.TakeDamage(fDamage, source);

		TM_SpriteAnimator sa = GetComponent<TM_SpriteAnimator>();
		if( sa != null )
		{
			sa.StartIfNotRunning("hurt");
			sa.behavior = EShepAnimBehavior.play_once_then_idle;
		}
	}

	public override void OnCollectPickup(LDPickupProjectile pickup)
	{
		if(pickup.EnergyAwarded > 0)
		{
			TM_AudioManager.PlayClip(clip_GainEnergy);
			iEnergyCollected += pickup.EnergyAwarded;
		}
		if(pickup.HealthAwarded > 0)
		{
			TM_AudioManager.PlayClip(clip_GainHealth);
			GiveHealth(pickup.HealthAwarded);
		}
	}

	public override Vector2 GetPickupCollectionPosition()
	{
		return new Vector2( vWorldPos.x, vWorldPos.y + fDistanceFromGround);
	}


	public override void OnKilled(LDGameActor source)
	{
		// Later kills do nothing until PrepareForNewGame clears the flag, so the effect and the
		// game-over change happen once per life.
		if( bDeadAndDying )
		{
			return;
		}

		bDeadAndDying = true;
		dq.PlayMultifoom(vWorldPos);

		GetComponent<SpriteRenderer>().enabled = false;
		dq.SetGameState(EGameState.gameover);
	}
}
