/*
 * Combat component that also stores the actor it belongs to.
 */
using UnityEngine;
using TMPro;


public class LDCombatComponent : TM_CombatComponent
{
	public LDGameActor myOwningActor;
}
