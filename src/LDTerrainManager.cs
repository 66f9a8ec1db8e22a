using UnityEngine;

/// <summary>
/// Draws only a screen-sized window of the tile map as one mesh and shifts its UVs and sub-tile
/// offset as the camera moves, so the mesh never has to grow with the world.
/// </summary>
public class LDTerrainManager : MonoBehaviour
{
	public GameObject Prefab_Star;
	// all the verticies that we will be using in our mesh
	public Vector3[] newVertices;
	// all the UVs that we will be using in our mesh
	public Vector2[] newUV;
	// all the triangles that we will be using in our mesh
	public int[] newTriangles;
	
	
	MeshFilter myFilter;
	Mesh myMesh;
	MeshRenderer myRenderer;
	private int iMeshWidthInTiles = 10;
	private int iMeshHeightInTiles = 10;
	
	public int iWorldWidth;
	public int iWorldHeight;
	public Vector2 vStartLocation;
	
	private Vector2 vCurrentTopLeftPos;
	
	[Header("Starting Objects")]
	public LDGameActor PlayerActor;
	public GameObject Prefab_StartingTowerActor;
	
	[HideInInspector]
	public MapGrid		theMap;

	
	private LDCameraManager	theCamera;
	
	private Vector2 vOldBottomLeftPosFloor;

	private bool bFirstUpdate = true;

	void Start()
	{
		//	Build all of our data storage stuff
		myFilter = GetComponent<MeshFilter>();
		myRenderer = GetComponent<MeshRenderer>();
		theMap = new MapGrid();

		theCamera = Camera.main.GetComponent<LDCameraManager>();
	}
	
	void Update()
	{
		// The world is built on the first Update rather than in Start so the camera manager and
		// screen size are ready when the mesh is sized.
		if ( bFirstUpdate )
		{
			GenerateWorld();
			bFirstUpdate = false;
		}
		
		UpdateMeshPosition( theCamera.GetWorldPosition() );
	}
	
	public void PrepareNewGame()
	{
		GenerateWorld();
	}
	
    private void BuildMesh()
    {
		// The mesh is built once and kept by later calls to GenerateWorld, unless the screen size
		// has changed its tile counts.
		if ( myMesh != null && newUV.Length == iMeshWidthInTiles*iMeshHeightInTiles*4 ) { return; }

	    myMesh = new Mesh();
		myFilter.mesh = myMesh;
		
		//	Verticies
		newVertices = new Vector3[iMeshWidthInTiles*iMeshHeightInTiles*4];
		int iVertCounter = 0;
		for( int y = 0; y < iMeshHeightInTiles; y++ )
		{
			for( int x = 0; x < iMeshWidthInTiles; x++ )
			{
				newVertices[iVertCounter++] = new Vector3( x, y );
				newVertices[iVertCounter++] = new Vector3( x + 1, y );
				newVertices[iVertCounter++] = new Vector3( x, y + 1 );
				newVertices[iVertCounter++] = new Vector3( x + 1, y + 1 );
			}
		}

		//	Triangles
		int iTriangleCounter = 0;
		iVertCounter = 0;
		newTriangles = new int[iMeshWidthInTiles*iMeshHeightInTiles*6];
		for( int y = 0; y < iMeshHeightInTiles; y++ )
		{
			for( int x = 0; x < iMeshWidthInTiles; x++ )
			{
				// Two triangles per quad in the order 0-2-1 and 2-3-1, using the four corners laid
				// out above.
				newTriangles[iTriangleCounter++] = iVertCounter + 0;
				newTriangles[iTriangleCounter++] = iVertCounter + 2;
				newTriangles[iTriangleCounter++] = iVertCounter + 1;
				newTriangles[iTriangleCounter++] = iVertCounter + 2;
				newTriangles[iTriangleCounter++] = iVertCounter + 3;
				newTriangles[iTriangleCounter++] = iVertCounter + 1;

				iVertCounter += 4;
			}
		}

		// Texture Mapping for sprite sheets
		//	"I want to draw tile #3",  "I want to draw tile #8"
		//	UV crap goes from 0 to 1
		float fTiles_Across = myRenderer.material.mainTexture.width;
		float fTiles_Down = myRenderer.material.mainTexture.height;
		float pxTileSize = 24.0f;
		// UVs run from 0 to 1, so one 24 px tile in a 384 px wide texture is 24/384 = 0.0625
		// across.
		float uTileWidth = pxTileSize/fTiles_Across;
		float vTileHeight = pxTileSize/fTiles_Down;

		int iTextCounter = 0;
		newUV = new Vector2[iMeshHeightInTiles*iMeshWidthInTiles*4];		
		for( int y = 0; y < iMeshHeightInTiles; y++ )
		{
			for( int x = 0; x < iMeshWidthInTiles; x++ )
			{
				// These random tiles only fill the mesh until UpdateUVs rewrites it from the map.
				float u = uTileWidth * Random.Range( 0, 16 );
				float v = vTileHeight * Random.Range( 0, 20 );
				newUV[iTextCounter++] = new Vector2( u, v );
				newUV[iTextCounter++] = new Vector2( u + uTileWidth, v );
				newUV[iTextCounter++] = new Vector2( u, v + vTileHeight );
				newUV[iTextCounter++] = new Vector2( u + uTileWidth, v + vTileHeight );
			}
		}
		
		// assign the mesh its verticies, UVs, and finally triangles
		myMesh.vertices = newVertices;
		myMesh.uv = newUV;
		myMesh.triangles = newTriangles;
    }
	
	public void UpdateUVs()
	{
		float fTiles_Across = myRenderer.material.mainTexture.width;
		float fTiles_Down = myRenderer.material.mainTexture.height;
		float pxTileSize = 24.0f;
		float uTileWidth = pxTileSize/fTiles_Across;
		float vTileHeight = pxTileSize/fTiles_Down;
		// Tiles per row of the sheet, used to split a tile index into column and row; with 384 px
		// and 24 px tiles that is 16, so index 35 is column 3, row 2.
		int iTilesAcross = (int)(fTiles_Across/pxTileSize);
		int iTilesDown = (int)(fTiles_Down/pxTileSize);

		int iWorldTileIndex = 0;
		

		int iTextCounter = 0;
		newUV = myMesh.uv;
		for( int y = 0; y < iMeshHeightInTiles; y++ )
		{
			for( int x = 0; x < iMeshWidthInTiles; x++ )
			{
				int xx = (int)vOldBottomLeftPosFloor.x + x;
				int yy = (int)vOldBottomLeftPosFloor.y + y;
				// The map is stored row by row, so a world tile index is x plus y times the map
				// width.
				iWorldTileIndex = xx + ( (yy) * theMap.Width );

				int index = (int)theMap.GetTile( iWorldTileIndex );

				int tHorz = index % iTilesAcross;
				int tVert = index / iTilesAcross;

				float u = uTileWidth * tHorz;
				float v = vTileHeight * tVert;
				newUV[iTextCounter++] = new Vector2( u, v );
				newUV[iTextCounter++] = new Vector2( u + uTileWidth, v );
				newUV[iTextCounter++] = new Vector2( u, v + vTileHeight );
				newUV[iTextCounter++] = new Vector2( u + uTileWidth, v + vTileHeight );
			}
		}
		myMesh.uv = newUV;
	}

	private void GenerateWorld()
	{
		theMap.InitMap( iWorldWidth, iWorldHeight, vStartLocation, this );

		//	The mesh size is the number of tiles it needs to draw based on the camera distance!
		LDCameraManager cam = Camera.main.GetComponent<LDCameraManager>();
		var pxPerTile = cam.pxPerTile;
		var iScreenPixelWidth = Screen.width;
		var iScreenPixelHeight = Screen.height;
		// Four extra tiles on each axis keep the edges covered while the mesh slides by part of a
		// tile.
		iMeshWidthInTiles = ((int)iScreenPixelWidth / pxPerTile) + 4;
		iMeshHeightInTiles = ((int)iScreenPixelHeight / pxPerTile);
		iMeshHeightInTiles = iMeshHeightInTiles + 4;

		BuildMesh();
		
		Vector3 vPos = new Vector3( iMeshWidthInTiles / 2, iMeshHeightInTiles / 2, -10 );
		theCamera.SetTransformBase( vPos );
		
		AddStars();
	}
	
	void AddStars()
	{
		//	Add the background stars!
		LDBackgroundStar stargit = GetComponentInChildren<LDBackgroundStar>();
		// Stars are only made when none exist yet, so starting a new game does not add another
		// 800.
		if ( stargit == null )
		{
			int iStars = 800;
			for( int i = 0; i < iStars; i++ )
			{
				GameObject star = (GameObject)Instantiate( Prefab_Star );
				star.transform.parent = this.transform;
				
				LDBackgroundStar sscript = star.GetComponent<LDBackgroundStar>();
				float fScale = Random.Range( 3.0f, 8.0f );
				sscript.Init( new Vector2( Random.Range(10, 190), Random.Range(10, 190) ), fScale );
				
				Vector3 oldScale = star.transform.localScale;
				// Each star is shrunk by the same factor passed to Init.
				oldScale = oldScale / fScale;
				star.transform.localScale = oldScale;
			}
		}
	}

	public void UpdateMeshPosition( Vector2 vCamPosInGameWorld )
	{
		Vector2 vTopLeftWorldPos = vCamPosInGameWorld;
		
		//	Super duper speed quick convert world pos to top left screen pos
		vTopLeftWorldPos.x -= iMeshWidthInTiles/2;
		vTopLeftWorldPos.y -= iMeshHeightInTiles/2;
		
		// Clamping at zero keeps the window from reading tiles at negative map coordinates.
		if ( vTopLeftWorldPos.x < 0 ) { vTopLeftWorldPos.x = 0; }
		if ( vTopLeftWorldPos.y < 0 ) { vTopLeftWorldPos.y = 0; }
		
		
		// UVs are only rewritten when the window crosses a whole tile; inside a tile only the
		// transform moves.
		if ( vOldBottomLeftPosFloor.x != Mathf.Floor( vTopLeftWorldPos.x ) ||
			 vOldBottomLeftPosFloor.y != Mathf.Floor( vTopLeftWorldPos.y ) )
		{
			vOldBottomLeftPosFloor.x = Mathf.Floor( vTopLeftWorldPos.x );
			vOldBottomLeftPosFloor.y = Mathf.Floor( vTopLeftWorldPos.y );
			UpdateUVs();
		}

		//	Do a total reposition of the transform at the pixel level.
		int iPixelsPerTile = theCamera.pxPerTile;
		// Only the fractional part moves the mesh, e.g. a left edge at 12.37 shifts the mesh left
		// by 0.37 of a tile.
		float dx = vTopLeftWorldPos.x - (int)vTopLeftWorldPos.x;
		float dy = vTopLeftWorldPos.y - (int)vTopLeftWorldPos.y;
		Vector3 finalPos = new Vector3( 0, 0, 0 );
		finalPos.x = dx * -1.0f;
		finalPos.y = dy * -1.0f;


		//	Round the position to keep the pixels grid
		finalPos.x *= iPixelsPerTile;
		finalPos.x = Mathf.Floor( finalPos.x );
		finalPos.x /= iPixelsPerTile;

		finalPos.y *= iPixelsPerTile;
		finalPos.y = Mathf.Floor( finalPos.y );
		finalPos.y /= iPixelsPerTile;
		
		finalPos = theCamera.QuantizeVectorForPixelPerfection( finalPos );
		
		this.transform.position = finalPos;
	}
}
