using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Hands projectile hits to the functions its owner registered.
/// </summary>
public class TM_CombatComponent : MonoBehaviour
{
	List<System.Func<TM_Projectile, bool>> listOnHitFunctions = new List<System.Func<TM_Projectile, bool>>();

	public void AddOnHitFunction(System.Func<TM_Projectile, bool> onHit)
	{
		listOnHitFunctions.Add(onHit);
	}

	/// <summary>
	/// Runs every function; the projectile struck when any of them says so.
	/// </summary>
	public bool OnHitByProjectile(TM_Projectile proj)
	{
		bool bStruck = false;
		for (int i = 0; i < listOnHitFunctions.Count; i++)
		{
			bStruck |= listOnHitFunctions[i](proj);
		}
		return bStruck;
	}
}
