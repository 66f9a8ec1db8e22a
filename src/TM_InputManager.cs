/*
 * Reports whether fire is held, either from a fixed list of keyboard keys or from player 0's named
 * button, with the flag choosing the alt-fire set.
 */
using UnityEngine;

public static class TM_InputManager
{
	static KeyCode[] aFireKeys = { KeyCode.Space, KeyCode.LeftControl };
	static KeyCode[] aAltFireKeys = { KeyCode.LeftAlt };

	public static bool IsAnyFireKeyPressed(bool bUseAltFire)
	{
		foreach (KeyCode key in bUseAltFire ? aAltFireKeys : aFireKeys)
		{
			if (Input.GetKey(key))
			{
				return true;
			}
		}
		return false;
	}

	public static bool IsAnyFireTriggerPulled(bool bUseAltFire)
	{
		return Rewired.ReInput.players.GetPlayer(0).GetButton(bUseAltFire ? "AltFireWeapon" : "FireWeapon");
	}
}
