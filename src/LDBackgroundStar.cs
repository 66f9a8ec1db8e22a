/*
 * Background star whose position in game space drifts opposite to camera movement, scaled down by
 * its parallax level. Each frame it is converted to a screen position behind the scene.
 */
using UnityEngine;

public class LDBackgroundStar : MonoBehaviour 
{
	private GameManager theGame;
	private Vector2 vOldCamPos;
	private Vector2 vGamePos;
	public float ParallaxLevel;

	private void Start()
	{
		theGame = GameManager.GetGame();
		vOldCamPos = theGame.theCamera.GetWorldPosition();
	}

	public void Init(Vector2 gamePos, float parallax)
	{
		vGamePos = gamePos;
		ParallaxLevel = parallax;
	}

	private void Update()
	{
		Vector2 cameraWorldPosition = theGame.theCamera.GetWorldPosition();
		if (cameraWorldPosition != vOldCamPos)
		{
			// move by parallax based on cam
			Vector2 diff = cameraWorldPosition - vOldCamPos;
			vOldCamPos = cameraWorldPosition;
			diff *= -1f; // parallax goes opposite of camera
			// A higher level means slower drift. For example, with ParallaxLevel 4, a camera move
			// of (8, 0) shifts the star by (-2, 0).
			diff /= ParallaxLevel;
			vGamePos += diff;
		}
		Vector3 theSpot = theGame.GetScreenspaceVectorFromGamePosition(vGamePos);
		// A depth of 10 keeps stars behind the other sprites.
		theSpot.z = 10f;
		transform.position = theSpot;
	}
}
