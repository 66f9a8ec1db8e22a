/*
 * Gives a scene object a logical world position and places its Unity transform relative to the
 * main camera each gameplay frame, lifted by its height above ground and snapped by the camera's
 * quantizer. Health, juice, facing and death handling all live here, and subclasses extend them
 * through the virtual methods. Awake caches sibling components and the camera manager, and Start
 * fetches the game manager, rolls max health and hooks projectile hits. Damage runs TakeDamage,
 * then OnKilled once health reaches zero. OnKilled sets the dead flag, so later damage and repeat
 * kills are ignored.
 */
using UnityEngine;

public class LDGameActor : MonoBehaviour
{
	public Vector3 vWorldPos;

	[Header("Base Stats")]
	public Vector2 MaxHealthRange;
	protected float fMaxHealth;
	protected float fCurrentHealth;
	public float MaxJuice;
	private float fCurrentJuice;
	/// <summary>
	/// Seconds handed to Destroy after death; a negative value keeps the object alive after
	/// OnKilled.
	/// </summary>
	public float TimeToDestroyAfterDying;
	protected bool bDeadAndDying;

	public GameObject Prefab_ExplosionOnDeath;
	public Vector2 MinMaxExplosionsOnDeath;
	public float MaxExplosionRadius;

	public EFaction Faction;

	public int ScoreValueOnDeath;

	public AudioClip clip_OnDeath;

	[Header("Shadow and Verticality")]
	public float fDistanceFromGround;
	public GameObject myShadow;
	/// <summary>
	/// Written as the transform's z each frame, so it sets draw order; the shadow offset is derived
	/// from it.
	/// </summary>
	public float ZSortValue = -1.0f;
	protected TM_MovementComponent myMovementComponent;
	TM_SpriteAnimator myAnimComponent;
	LDCameraManager mainCamera;
	ECompassDirection facing_NESW;

	protected GameManager dq;

	private LDGameActor myAnchorActor;

	// Use this for initialization
	protected virtual void Awake () 
	{
		
		this.myMovementComponent = GetComponent<TM_MovementComponent>();
		this.mainCamera = Camera.main.GetComponent<LDCameraManager>();
		this.myAnimComponent = GetComponent<TM_SpriteAnimator>();
		facing_NESW = ECompassDirection.east;
	}

	protected virtual void Start ()
	{
		dq = GameManager.GetGame();

		this.fCurrentJuice = this.MaxJuice;
		// Max health is rolled once per actor from the inclusive float range, e.g. (40,60) may
		// give 47.3.
		fMaxHealth = Random.Range(MaxHealthRange.x, MaxHealthRange.y);
		fCurrentHealth = fMaxHealth;

		LDCombatComponent combatComponent = GetComponent<LDCombatComponent>();
		if(combatComponent != null)
		{
			// Routes this actor's projectile hits into OnHitByProjectile, which turns them into
			// TakeDamage calls.
			combatComponent.AddOnHitFunction(this.OnHitByProjectile);
		}
	}

	protected virtual void Update ()
	{
		// Nothing moves or redraws while the game is outside gameplay; dq is only set in Start,
		// which Unity runs before the first Update.
		if(dq.GetGameState() != EGameState.gameplay)
		{
			return;
		}

		UpdateShadow();
		UpdateMovementAndTransformPosition();
	}

	public virtual Vector2 GetCameraFocusPosition() {
		return vWorldPos;
	}

	protected void UpdateShadow()
	{
		if(myShadow != null)
		{
			// The local z cancels the actor's own sort value, so with an unscaled parent the
			// shadow sits at world z -0.1 whatever ZSortValue is. The y offset undoes the height
			// lift, keeping the shadow on the ground.
			Vector3 shadowPos = new Vector3(0,0,-ZSortValue - .1f);
			shadowPos.y -= fDistanceFromGround;
			myShadow.transform.localPosition = shadowPos;
			myShadow.GetComponent<SpriteRenderer>().color = Camera.main.backgroundColor;
		}
	}

	protected void UpdateMovementAndTransformPosition()
	{
		if(myMovementComponent != null)
		{
			Vector3 originalPosition = this.vWorldPos;
			Vector3 desiredMove = myMovementComponent.GetDesiredMove();
			// vWorldPos is the actor's logical position; the transform is derived from it below
			// and is never read back.
			this.vWorldPos = this.vWorldPos + desiredMove;

		}

		Vector3 cameraPos = mainCamera.transform.position;
		// Screen placement is the camera transform plus the actor's offset from the camera's world
		// position: camera at (0,0,-10) with world position (100,50) and an actor at (103,52)
		// gives x=3, y=2 before the height lift.
		cameraPos += (vWorldPos - (Vector3)mainCamera.GetWorldPosition());
		cameraPos.y += fDistanceFromGround;
		cameraPos.z = ZSortValue;
		
		cameraPos = mainCamera.QuantizeVectorForPixelPerfection(cameraPos);
		
		this.transform.position = cameraPos;
	}

	/// <summary>
	/// The larger absolute delta picks the facing, and a tie goes to the vertical axis: (3,-5)
	/// faces south and (2,2) faces north. Zero movement keeps the old facing.
	/// </summary>
	protected void UpdateMovementAnims(float xDelta, float yDelta)
	{
		ECompassDirection oldDirection = facing_NESW;

		if(xDelta != 0 || yDelta != 0)
		{
			float fX = Mathf.Abs(xDelta);
			float fY = Mathf.Abs(yDelta);
			
			
			
			if(fX > fY)
			{
				if(xDelta  > 0)
				{
					facing_NESW = ECompassDirection.east;
				}else
				{
					facing_NESW = ECompassDirection.west;
				}
			}else
			{
				if(yDelta > 0)
				{
					facing_NESW = ECompassDirection.north;
				}else
				{
					facing_NESW = ECompassDirection.south;
				}
			}
		}

		// The walk animation is only requested when the facing changes, so steady movement does
		// not restart it each frame.
		if(oldDirection != facing_NESW)
		{
			switch(facing_NESW)
			{
			case ECompassDirection.north:
				myAnimComponent.StartIfNotRunning("WalkNorth");
				break;
			case ECompassDirection.south:
				myAnimComponent.StartIfNotRunning("WalkSouth");
				break;
			case ECompassDirection.east:
				myAnimComponent.StartIfNotRunning("WalkEast");
				break;
			case ECompassDirection.west:
				myAnimComponent.StartIfNotRunning("WalkWest");
				break;
			}
		}
	}

	public virtual bool CanBeTargeted()
	{
		return !this.bDeadAndDying;
	}

	public virtual Vector2 GetTargetingPosition()
	{
		Vector2 vTargetingPosition = this.vWorldPos;
		// Aiming uses the lifted body position rather than the ground point, matching where the
		// sprite is drawn.
		vTargetingPosition.y += fDistanceFromGround;
		return vTargetingPosition;
	}

	public virtual void TakeDamage(float fDamage, LDGameActor source)
	{
		if(this.bDeadAndDying)
		{
			return;
		}

		fCurrentHealth -= fDamage;
		
		if(fCurrentHealth <= 0)
		{
			// OnKilled runs before the base alert so death effects and scoring happen first;
			// player-faction actors other than the player then trigger the base alert at their
			// position.
			OnKilled(source);

			if(Faction == EFaction.player)
			{
				if(this.gameObject != this.dq.thePlayer.gameObject)
				{
					dq.MaybeAlartPlayerAboutBase(this.vWorldPos);
				}
			}
		}
	}

	public virtual bool OnHitByProjectile(TM_Projectile proj)
	{
		TM_CombatComponent owningComponent = proj.owningCombatComponent;

		// The damage source is the actor owning the firing combat component, or null when there is
		// none; scoring in OnKilled then does nothing.
		LDGameActor srcActor = owningComponent == null ? null : owningComponent.GetComponent<LDGameActor>();

		if(proj.fDamage > 0)
		{
			TakeDamage(proj.fDamage, srcActor);
		}

		// Always reports the hit as handled, even when the projectile carries no damage.
		return true;
	}

	public virtual void OnKilled(LDGameActor source)
	{
		if(bDeadAndDying)
		{
			return;
		}

		this.bDeadAndDying = true;

		if(source != null)
		{
			if(source.Faction == EFaction.player)
			{
				// Score is only granted when the killer belongs to the player faction; kills with
				// no source give nothing.
				dq.AddScore(this.ScoreValueOnDeath);
			}
		}

		dq.theAIManager.RemoveFromLists(this.gameObject);


		if(clip_OnDeath != null)
		{
			TM_AudioManager.PlayClip(clip_OnDeath);
		}

		if(Prefab_ExplosionOnDeath != null)
		{
			// Integer Random.Range excludes its max, so the +1 makes the range inclusive: (2,4)
			// yields 2, 3 or 4 explosions.
			int iNumExplosions = Random.Range((int)this.MinMaxExplosionsOnDeath.x, ((int)MinMaxExplosionsOnDeath.y)+1);

			for(int i = 0; i < iNumExplosions; i++)
			{
				// Each blast lands in a random direction at a random distance up to
				// MaxExplosionRadius from the targeting position.
				Vector2 randomLocation = this.GetTargetingPosition() + Random.insideUnitCircle.normalized * Random.Range(0, MaxExplosionRadius);
				if(Prefab_ExplosionOnDeath == dq.Prefab_Multifoom)
				{
					dq.PlayMultifoom(randomLocation);
				}else
				{
					GameObject goEffect = dq.PlayParticleEffect(randomLocation, Prefab_ExplosionOnDeath);
					TM_SpriteAnimator animator = goEffect.GetComponent<TM_SpriteAnimator>();
					if(animator != null)
					{
						animator.PlayAnim();
						// Delays stagger the blasts by index, e.g. the third (i=2) waits 0.04 to
						// 0.08 seconds.
						animator.fDelayBeforeStart = Random.Range(0.02f, 0.04f) * (float)i;
					}
				}
			}
		}

		if(TimeToDestroyAfterDying >= -0)
		{
			Destroy(this.gameObject, TimeToDestroyAfterDying);
		}
	}

	public bool IsDead()
	{
		return this.bDeadAndDying;
	}

	public virtual bool SpendJuice(float fJuice)
	{
		// Spending is refused only once juice is already empty, so a cost above the remainder
		// still succeeds: 5 left and a cost of 8 returns true and leaves 0.
		if(fCurrentJuice <= 0)
		{
			return false;
		}
		fCurrentJuice -= fJuice;
		if(fCurrentJuice < 0)
		{
			fCurrentJuice = 0;
		}

		return true;
	}

	public void GiveHealth(float fValue)
	{
		// Health is capped at the rolled max but has no lower bound here.
		fCurrentHealth += fValue;
		if(fCurrentHealth > fMaxHealth)
		{
			fCurrentHealth = fMaxHealth;
		}
	}

	public int GetHealth()
	{
		// The cast truncates toward zero: 3.9 reports 3 and -0.5 reports 0.
		return (int)fCurrentHealth;
	}

	// this will be a pickup projectile.
	public virtual void OnCollectPickup(LDPickupProjectile pickup)
	{
		// do nothing for the specific actors.
	}

	public virtual Vector2 GetPickupCollectionPosition()
	{
		return this.vWorldPos;
	}

	public virtual LDGameActor GetLastTarget()
	{
		return null;
	}

	public virtual void SetAnchorActor(LDGameActor anchor)
	{
		this.myAnchorActor = anchor;
	}

	public virtual LDGameActor GetAnchorActor()
	{
		return myAnchorActor;
	}
}
