using UnityEngine;

/// <summary>
/// Base of the screens. Every screen starts shown, so GameObject.Find can reach it, and hides
/// itself on its first frame; a hidden screen gets no Update.
/// </summary>
public class TM_UI_Base : MonoBehaviour
{
	protected bool bFirstUpdate = true;

	public virtual void TurnOn()
	{
		gameObject.SetActive(true);
	}

	public virtual void TurnOff()
	{
		gameObject.SetActive(false);
	}

	public virtual void Update()
	{
		if (bFirstUpdate)
		{
			bFirstUpdate = false;
			TurnOff();
		}
	}
}
