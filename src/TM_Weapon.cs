/*
 * Fires projectile prefabs in bursts. StartBurst fires the first shot at once and sets bIsFiring,
 * then Update calls TickDownShots each frame to fire the remaining shots every DelayBetweenShots
 * seconds. A separate burst cooldown, set on each successful StartBurst, blocks new bursts until
 * it runs out. Each fire event spawns one projectile along the weapon's up axis, plus one per
 * entry in AnglesToFireMultipleProjectilesFrom, each with random spread. FireOneShot places, aims,
 * speeds up and scales each projectile, then launches it with the owning combat component, adding
 * the owner movement stored by SetVelocityAdjustmentVector.
 */
using UnityEngine;
using System.Collections.Generic;

public class TM_Weapon : MonoBehaviour
{
	// Access to the creature this weapon is attached to, in order to ask for buff values and the such
    public TM_CombatComponent OwningCombatComponent;


    [Tooltip("Pew pew!")]
    public GameObject Prefab_Projectile;

    [Tooltip("Used for beam type weapons")]
    public bool bAttachProjectileToWeapon;

    [Tooltip("Offset from origin from which to launch projectiles. Typically the end of the weapon barrel")]
    public Vector2 vFireOriginOffset;

    [Space(12)]
    [Header("Weapon Cooldown")]

    [Tooltip("Minimum number of seconds after starting a burst to prevent further bursts.")]
    public float BurstCooldown;    
    /// <summary>
    /// Counts down in Update; StartBurst refuses while it is positive and sets it back to
    /// BurstCooldown on success.
    /// </summary>
    float fBurstCooldownRemaining;

    [Space(12)]
    [Header("Burst Fire")]
    [Tooltip("Number of fire events generated from one pull of the trigger.")]
    public int ShotsPerBurst;

    [Tooltip("Delay between each fire event generated")]
    public float DelayBetweenShots;
    /// <summary>
    /// Filled from ShotsPerBurst in Start and ResetBurst, and decremented once per fire event.
    /// </summary>
    private int iShotsLeftInBurst;

    protected float fShotDelay;

    [Tooltip("Use for spread fire to launch multiple projectiles per fire event")]
    public List<float> AnglesToFireMultipleProjectilesFrom;

    [Tooltip("Multiplier for base projectile speed")]
    public float ProjectileSpeedMultiplier = 1f;

    [Tooltip("Inaccuracy measured in degrees of variance. Use for spray weapons.")]
    public float ShotInaccuracy;

    /// <summary>
    /// Fractional growth added on top of base size, so 0.5 makes projectiles and the fire offset
    /// 1.5 times as large.
    /// </summary>
    public float ScaledSize;

    [HideInInspector]
    public bool bIsFiring;

    Vector2 vProjectileVelocityAdjustmentFromOwnerMovement;

    protected virtual void Start()
    {
        // With ShotsPerBurst of zero or less, the first decrement already reaches zero, so each
        // burst still fires exactly one shot.
        iShotsLeftInBurst = ShotsPerBurst;
    }

    protected virtual void Update()
    {
        if (bIsFiring)
        {
            TickDownShots();
        }
        // Ticks whether or not a burst is running, so it can expire mid-burst; the bIsFiring check
        // still blocks a new burst.
        if(fBurstCooldownRemaining > 0)
        {
            fBurstCooldownRemaining -= Time.deltaTime;
        }        
    }

    // Returns true if the burst succeeds, false if the weapon is still cooling down
    public virtual bool StartBurst()
    {
        if (Prefab_Projectile == null)
        {
            return false;
        }
        else if (bIsFiring == true)
        {
            return false;
        }
        else if (fBurstCooldownRemaining > 0f)
        {
            return false;
        }
        else
        {
            // We want the first shot to happen instantly, otherwise weapons feel very unresponsive
            Fire();
            // With ShotsPerBurst 3, this leaves 2, bIsFiring turns true, and Fire has set
            // fShotDelay, so the other two shots follow at DelayBetweenShots intervals.
            iShotsLeftInBurst--;

            if (iShotsLeftInBurst <= 0)
            {
                ResetBurst();
                bIsFiring = false;
            }
            else
            {
                bIsFiring = true;
            }

            // Cooldown is measured from the start of the burst, not its end.
            fBurstCooldownRemaining = BurstCooldown;
            return true;
        }
    }

    protected void ResetBurst()
    {
        iShotsLeftInBurst = ShotsPerBurst;
        fShotDelay = 0.0f;
    }

    void TickDownShots()
    {
        fShotDelay -= Time.deltaTime;
        // At most one shot per frame; time overshot past zero is dropped because the delay is
        // reset to its full value.
        if (fShotDelay <= 0)
        {
            fShotDelay = DelayBetweenShots;

            Fire();
            iShotsLeftInBurst--;

            if (iShotsLeftInBurst <= 0)
            {
                ResetBurst();
                bIsFiring = false;
            }
        }            
    }

    protected virtual void Fire()
    {
        // If ShotInaccuracy is zero the range collapses to zero, so FireOneShot skips the
        // rotation.
        float fInaccuracy = Random.Range(-ShotInaccuracy, ShotInaccuracy);
        FireOneShot(fInaccuracy);

        if (AnglesToFireMultipleProjectilesFrom != null && AnglesToFireMultipleProjectilesFrom.Count > 0)
        {
            // Each angle is a degree offset from the weapon's facing, so a list of -15 and 15
            // gives three projectiles per fire event.
            foreach(float Angle in AnglesToFireMultipleProjectilesFrom)
            {
                fInaccuracy = Random.Range(-ShotInaccuracy, ShotInaccuracy);
                FireOneShot(Angle + fInaccuracy);
            }
        }

        fShotDelay = DelayBetweenShots;
    }

    // Normally takes zero as argument, but you can use it to add a deviation angle (in degrees) from -ShotInaccuracy to ShotInaccuracy as a variance factor
    protected virtual TM_Projectile FireOneShot(float deviateAngle)
    {        
        GameObject NewProjectileGO = Instantiate<GameObject>(Prefab_Projectile);
        TM_Projectile NewProjectile = NewProjectileGO.GetComponent<TM_Projectile>();

        Vector3 NewPosition = transform.position;
        // For ye olde rotation callakaination (done 2dly to get spirals working)
        if(vFireOriginOffset != Vector2.zero)
        {
            // Rotating by the weapon's z angle keeps the origin at the barrel as the weapon turns.
            Vector2 RotatedOffset = TM_Utilities.Rotate2DVector(vFireOriginOffset, transform.rotation.eulerAngles.z);
            // Scale offset for upgraded weapons
            RotatedOffset = RotatedOffset + (RotatedOffset * ScaledSize);

            NewPosition.x += RotatedOffset.x;
            NewPosition.y += RotatedOffset.y;
        }

        NewProjectile.transform.position = NewPosition;

        // Scales whatever speed the projectile prefab starts with.
        NewProjectile.fSpeed *= ProjectileSpeedMultiplier;

        // Direction to be projected
        Vector3 FireDirection = transform.up.normalized;

        if (deviateAngle != 0f)
        {
            Vector2 FireDir2 = FireDirection;
            FireDir2 = TM_Utilities.Rotate2DVector(FireDir2, deviateAngle);
            FireDirection.x = FireDir2.x;
            FireDirection.y = FireDir2.y;
        }

        // Tell the weapon and the projectile where they point and where to rotate their sprites to face that
        NewProjectile.vDirection = FireDirection;
        // Must follow the vDirection assignment so the sprite faces the final, deviated direction.
        NewProjectile.UpdateRotation();

        if (bAttachProjectileToWeapon)
        {
            // Parenting makes beam projectiles follow the weapon's movement.
            NewProjectileGO.transform.parent = transform;
        }

        Vector2 VelocityAdjust = vProjectileVelocityAdjustmentFromOwnerMovement.normalized;
        float ScalarVelocity = vProjectileVelocityAdjustmentFromOwnerMovement.magnitude;
        // Projects owner velocity onto the shot direction: moving (3,0) while firing along (1,0)
        // adds 3 speed, firing backward subtracts 3, perpendicular adds nothing; a zero vector
        // adds nothing.
        float FinalProjectileAdjust = Vector2.Dot(VelocityAdjust, NewProjectile.vDirection) * ScalarVelocity;

        NewProjectile.fSpeed += FinalProjectileAdjust;

        // Called only after position, direction and speed are final.
        NewProjectile.Launch(NewProjectile.transform.position, OwningCombatComponent);

        // Finally, what about scale?
        Vector3 NewTransformx = NewProjectile.gameObject.transform.localScale;
        // Same fractional growth as the fire offset, applied after launch.
        NewTransformx = NewTransformx + (NewTransformx * ScaledSize);
        NewProjectile.gameObject.transform.localScale = NewTransformx;        

        return NewProjectile;
    }

    public void SetVelocityAdjustmentVector(Vector2 vAdjustment)
    {
        // Only shots fired after this call use the new value.
        vProjectileVelocityAdjustmentFromOwnerMovement = vAdjustment;
    }
}
