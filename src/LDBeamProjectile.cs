/*
 * Draws a flickering textured beam between an origin and a target actor. The origin is either a
 * weapon's anchor or another actor. The quad is stretched and rotated between the two points each
 * frame, and a random strip of the beam texture is shown each time.
 */
using UnityEngine;

public class LDBeamProjectile : MonoBehaviour 
{
	private MeshRenderer myMeshRenderer;
	private Material myMaterial;
	private bool bShouldDraw;

	public LDGameActor targetActor;
	public LDWeaponBeam originWeaponBeam;
	public LDGameActor originBeamActor;

	private GameManager theGame;

	public float ratioLengthVsHeight = 1f;
	public int numBeamSpritesOnMaterial = 2;


	void Awake()
	{
		myMeshRenderer = GetComponent<MeshRenderer>();
		myMaterial = myMeshRenderer.material;
		// The texture is split vertically into numBeamSpritesOnMaterial strips. With 2 strips,
		// each shows half the texture height.
		myMaterial.mainTextureScale = new Vector2(1, 1f / numBeamSpritesOnMaterial);
	}

	void Start()
	{
		theGame = GameManager.GetGame();
	}

	// Update is called once per frame
	void Update () 
	{
		if (bShouldDraw)
		{
			// A hidden beam always reappears the next frame. A visible one hides with 40% chance,
			// which gives the flicker.
			if (myMeshRenderer.enabled == false)
			{
				myMeshRenderer.enabled = true;
			}
			else if (Random.value < 0.4)
			{
				myMeshRenderer.enabled = false;
			}
			if (myMeshRenderer.enabled)
			{
				Vector3 vScreenpos = theGame.GetScreenspaceVectorFromGamePosition(targetActor.GetTargetingPosition());
				DrawBeamToPoint(vScreenpos);
			}
		}
	}

	public void EnableBeam(LDWeaponBeam origin, LDGameActor target)
	{
		bShouldDraw = true;
		originBeamActor = null;
		originWeaponBeam = origin;
		targetActor = target;
	}

	public void EnableBeam(LDGameActor originActor, LDGameActor target)
	{
		bShouldDraw = true;
		originWeaponBeam = null;
		originBeamActor = originActor;
		targetActor = target;
	}

	public void DisableBeam()
	{
		bShouldDraw = false;
		myMeshRenderer.enabled = false;
	}

	private Vector3 GetBeamOrigin()
	{
		if (originWeaponBeam != null)
		{
			return originWeaponBeam.GetBeamAnchorScreenPosition();
		}
		else if (originBeamActor != null)
		{
			return originBeamActor.transform.position;
		}

		// A zero vector means no origin, and DrawBeamToPoint treats it as a signal to turn the
		// beam off.
		return Vector3.zero;
	}

	private void DrawBeamToPoint(Vector3 vScreenspaceEndpoint)
	{
		// figure out where we should go
		Vector3 vBeamPoint = GetBeamOrigin();
		// An origin lying exactly at the world zero point also disables the beam.
		if (vBeamPoint == Vector3.zero)
		{
			DisableBeam();
			return;
		}

		// enable us
		myMeshRenderer.enabled = true;
		myMeshRenderer.sortingOrder = 4; // that should be over the creatures

		// draw!! magically point and scale
		Vector3 vDiff = vScreenspaceEndpoint - vBeamPoint;
		vDiff.z = 0;
		float fMagnitude = vDiff.magnitude;

		Vector3 vBeamMid = vBeamPoint;
		vDiff.Normalize();
		// The quad is centred halfway along the beam, and its x axis points at the target, so an x
		// scale equal to the length spans both ends.
		vBeamMid += vDiff * fMagnitude * .5f;
		vBeamMid.z = -3f; // needs to be in front of everything
		transform.position = vBeamMid;
		transform.right = vDiff;
		Vector3 vScale = transform.localScale;
		vScale.x = fMagnitude;
		vScale.z = 0.25f;
		transform.localScale = vScale;
		float numVertSpriteThingRatio = 1f / numBeamSpritesOnMaterial;
		// The texture repeats along the length. For example, a length of 6 with ratio 1 tiles it 6
		// times.
		myMaterial.mainTextureScale = new Vector2(fMagnitude / ratioLengthVsHeight, numVertSpriteThingRatio);
		Vector2 offs = myMaterial.mainTextureOffset;
		// This picks a random strip. With 2 strips the offset is 0 or 0.5.
		offs.y = Random.Range(0, numBeamSpritesOnMaterial) * numVertSpriteThingRatio;
		myMaterial.mainTextureOffset = offs;
		myMaterial.color = Color.white;
	}
}
