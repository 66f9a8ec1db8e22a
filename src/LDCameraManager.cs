/*
 * Holds the camera's logical world position, eases it toward a focus actor within fixed bounds,
 * and sets the orthographic size so one tile covers pxPerTile pixels. The transform itself sits at
 * a base position set from outside, with pixel-snapped screenshake added on top.
 */
using UnityEngine;

public class LDCameraManager : MonoBehaviour 
{
	public int pxPerTile;

	int iOldScreenHeight;
	int iOldScreenWidth;

	public Vector2 StartWorldPos;
	private Vector2 vWorldPos;
	/// <summary>
	/// Only stored by SetMeshSizeInTiles, and not read anywhere here.
	/// </summary>
	private Vector2 vMeshSize; // how big is the full world mesh we are viewing in tiles

	public LDGameActor focusActor;
	public float fCameraFloatSharpness = 0.05f;

	public Rect rectCameraBounds;

	private Vector3 vBaseTransformPosition;

	/// <summary>
	/// Remaining shake time in seconds, counted down each frame.
	/// </summary>
	public float fScreenshake;

	void Start()
	{
		vWorldPos = StartWorldPos;
		SetOrtho();
	}

	void Update () 
	{
		// Rebuilds the projection whenever the window size changes.
		if (iOldScreenHeight != Screen.height || iOldScreenWidth != Screen.width)
		{
			SetOrtho();
		}

		if (focusActor != null)
		{
			SetPositionBasedOnFocusActor();
		}

		if (fScreenshake > 0f)
		{
			fScreenshake -= Time.deltaTime;
			Vector3 vPos = vBaseTransformPosition + (Vector3)UnityEngine.Random.insideUnitCircle * UnityEngine.Random.Range(.1f, .3f);
			vPos = QuantizeVectorForPixelPerfection(vPos);
			transform.position = vPos;
		}
		else
		{
			transform.position = vBaseTransformPosition;
		}

		Color color = Color.black;
		// The red channel grows with distance from the world origin and reaches 0.25 at 300 units;
		// Lerp clamps the value beyond that.
		color.r = Mathf.Lerp(0f, 0.25f, vWorldPos.magnitude / 300f);
		UnityEngine.Camera.main.backgroundColor = color;
	}

	public void SetTransformBase(Vector3 vPos)
	{
		UnityEngine.Camera.main.transform.position = vPos;
		vBaseTransformPosition = vPos;
	}

	public Vector2 GetWorldPosition()
	{
		return vWorldPos;
	}

	void SetOrtho()
	{
		float fOrtho = 0;
		float fOrthoHeight = Screen.height;
		fOrthoHeight *= .5f;

		fOrtho = fOrthoHeight;
		// Half the screen height in tiles. For example, 720 pixels at 16 px per tile gives a size
		// of 22.5.
		fOrtho /= pxPerTile;

		UnityEngine.Camera.main.orthographicSize = fOrtho;

		iOldScreenHeight = Screen.height;
		iOldScreenWidth = Screen.width;

		rectCameraBounds = new Rect();
		rectCameraBounds.xMin = 15f;
		rectCameraBounds.yMin = 15f;
		rectCameraBounds.xMax = 185f;
		rectCameraBounds.yMax = 185f;
	}

	void SetPositionBasedOnFocusActor()
	{
		Vector2 vDiff = focusActor.GetCameraFocusPosition() - vWorldPos;
		Vector2 vOriginalPos = vWorldPos;

		// The camera moves a fixed fraction of the remaining gap each frame. At 0.05 it closes 5%
		// per frame.
		vWorldPos += vDiff * fCameraFloatSharpness;

		// Each axis that would leave the bounds keeps its old value, while the other axis still
		// moves.
		if (vWorldPos.x < rectCameraBounds.xMin || vWorldPos.x > rectCameraBounds.xMax)
		{
			vWorldPos.x = vOriginalPos.x;
		}

		if (vWorldPos.y < rectCameraBounds.yMin || vWorldPos.y > rectCameraBounds.yMax)
		{
			vWorldPos.y = vOriginalPos.y;
		}
	}

	public void SetMeshSizeInTiles(int iWide, int iTall)
	{
		vMeshSize = new Vector2(iWide, iTall);
	}

	public Vector3 QuantizeVectorForPixelPerfection(Vector3 vNewPos)
	{
		vNewPos.x *= pxPerTile;
		// Floors to the pixel grid. For example, at 16 px per tile, x = 1.03 becomes 16.48, then
		// 16, then 1.0.
		vNewPos.x = Mathf.Floor(vNewPos.x);
		vNewPos.x /= pxPerTile;

		vNewPos.y *= pxPerTile;
		vNewPos.y = Mathf.Floor(vNewPos.y);
		vNewPos.y /= pxPerTile;
		return vNewPos;
	}
}
