using UnityEngine;

/// <summary>
/// A shot fired by TM_Weapon. Its LDGameActor moves it; it strikes the combat component of what it
/// touches, never its owner's, and a shot that hits nothing ends after fLifetime seconds.
/// </summary>
public class TM_Projectile : MonoBehaviour
{
	public float fSpeed;
	public float fDamage;
	public float fLifetime = 3.0f;

	[HideInInspector]
	public Vector3 vDirection;

	[HideInInspector]
	public TM_CombatComponent owningCombatComponent;

	public void Launch(Vector3 vPosition, TM_CombatComponent owner)
	{
		transform.position = vPosition;
		owningCombatComponent = owner;
	}

	public void UpdateRotation()
	{
		transform.up = vDirection;
	}

	void Update()
	{
		UpdateMovement();
	}

	public virtual void UpdateMovement()
	{
		fLifetime -= Time.deltaTime;
		if (fLifetime <= 0.0f)
		{
			Destroy(gameObject);
		}
	}

	public virtual void OnTriggerEnter2D(Collider2D hitObject)
	{
		OnHitObject(hitObject.gameObject);
	}

	public virtual void OnTriggerStay2D(Collider2D hitObject)
	{
		OnHitObject(hitObject.gameObject);
	}

	protected virtual bool OnHitObject(GameObject hitObject)
	{
		TM_CombatComponent target = hitObject.GetComponent<TM_CombatComponent>();
		if (target == null || target == owningCombatComponent)
		{
			return false;
		}

		if (target.OnHitByProjectile(this))
		{
			DoImpact(transform.position);
			return true;
		}
		return false;
	}

	protected virtual void DoImpact(Vector3 vPosition)
	{
		Destroy(gameObject);
	}
}
