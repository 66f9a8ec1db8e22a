/*
 * Coordinates a single play session. In Awake it activates every HUD child, finds the UI panels
 * and managers by scene object name, and creates the spawned-object list. Start wipes stored
 * preferences when their version is out of date, then either starts a game or shows attract mode.
 * During play it keeps the score, scaled by a multiplier that GetSizeOfPlanetString sets, and
 * changes game state by switching UI panels on and off. It also converts between game-world
 * positions and camera-relative transform positions, and spawns effects and actors at those
 * positions. Spawned objects are tracked, pruned each frame and destroyed when a new game starts.
 */
using System.Collections.Generic;
using UnityEngine;

public class GameManager : MonoBehaviour {
    /// <summary>
    /// Filled lazily by GetGame on its first call and reused after that.
    /// </summary>
    static GameManager instance;
	
    /// <summary>
    /// Every effect and actor made through PlayParticleEffect or SpawnActorPrefab is added here so
    /// that StartNewGame can destroy whatever is still alive.
    /// </summary>
    List<GameObject> spawnedObjects;

    EGameState gameState;
    [Header("Debug Flags")]
    public bool SkipMenusJustPlay;

    [Header("World Data")]
    LDTerrainManager theTerrainManager;
    /// <summary>
    /// Forwards to the terrain manager's map, so it can only be read after Awake has assigned
    /// theTerrainManager.
    /// </summary>
    public MapGrid theWorld { get { return theTerrainManager.theMap; } }

    [Header("Gameplay")]
    public LDPlayer thePlayer;
    int iScore;
    /// <summary>
    /// Applied by AddScore. Only GetSizeOfPlanetString changes it, so scoring uses whatever tier
    /// that method last computed.
    /// </summary>
    float fScoreMultiplier = 1.0f;
    /// <summary>
    /// Compared as a squared distance in MaybeAlartPlayerAboutBase.
    /// </summary>
    public float MinRangeToAlertPlayerAboutBaseAttack;

    [Header("Colors and Fun!")]
    public Color color_Red;
    public Color color_Orange;
    public Color color_Gold;
    public GameObject Prefab_SummoningPoof;
    public GameObject Prefab_Multifoom;


    [Header("UI Info")]
    public GameObject HUDFolder;
    [HideInInspector] public UI_Leaderboards uiLeaderboards;
    /// <summary>
    /// Cache of the name stored under the "highscorename" preference key; GetHighScoreName fills it
    /// on demand.
    /// </summary>
    string strPlayerNameForHighScores;
    [HideInInspector] public UI_EnterName uiEnterName;
    [HideInInspector] public UI_GameOver uiGameOver;
    [HideInInspector] public UI_Gameplay uiGameplay;
    [HideInInspector] public UI_Attract uiAttract;
    /// <summary>
    /// Compared in Start with the stored "version" preference, so raising it clears every saved
    /// preference on the next launch.
    /// </summary>
    int iVersion = 1;
    
    //level actors
    [HideInInspector] public LDAIManager theAIManager;
    [HideInInspector] public LDCameraManager theCamera;
    [HideInInspector] public LDWorldSpawnManager theWorldSpawnManager;
    [HideInInspector] public LDGrowthManager theGrowthManager;


    /// <summary>
    /// Requires a scene object named "GameManager" carrying this component. Other scripts can call
    /// this from their own Awake before this object's Awake has run, because the lookup does not
    /// depend on Awake.
    /// </summary>
    public static GameManager GetGame()
    {
        if (instance == null)
        {
            instance = GameObject.Find("GameManager").GetComponent<GameManager>();
        }
        return instance;
    }

    private void Awake()
    {
        //activates all UI
        for (int i=0;i<HUDFolder.transform.childCount;i++)
        {
            Transform trChild = HUDFolder.transform.GetChild(i);
            trChild.gameObject.SetActive(true);
            
        }

        // These lookups rely on the loop above having activated the HUD children, since
        // GameObject.Find only returns active objects.
        uiLeaderboards = GameObject.Find("UI_Leaderboards").GetComponent<UI_Leaderboards>();
        uiEnterName = GameObject.Find("UI_EnterName").GetComponent<UI_EnterName>();
        uiGameOver = GameObject.Find("UI_GameOver").GetComponent<UI_GameOver>();
        uiGameplay = GameObject.Find("UI_Gameplay").GetComponent<UI_Gameplay>();
        uiAttract = GameObject.Find("UI_Attract").GetComponent<UI_Attract>();

        thePlayer = GameObject.Find("Player").GetComponent<LDPlayer>();

        // Camera.main is the camera tagged MainCamera, and that camera must carry an
        // LDCameraManager.
        theCamera = Camera.main.GetComponent<LDCameraManager>();
        theTerrainManager = GameObject.Find("TerrainManager").GetComponent<LDTerrainManager>();
        theAIManager = GameObject.Find("AIManager").GetComponent<LDAIManager>();
        theWorldSpawnManager = GameObject.Find("WorldSpawnManager").GetComponent<LDWorldSpawnManager>();
        theGrowthManager = GameObject.Find("GrowthManager").GetComponent<LDGrowthManager>();

        // Created last; Update checks it for null, but StartNewGame and the spawn methods assume
        // Awake has already run.
        spawnedObjects = new List<GameObject>();
    }

    // Use this for initialization
    void Start () {
        //reset all the player pref in case struct data out of date
        if (PlayerPrefs.GetInt("version") < iVersion)
        {
            // A missing "version" key reads as 0, so a first launch with iVersion 1 also takes
            // this branch. DeleteAll also clears the stored high-score name.
            PlayerPrefs.DeleteAll();
            PlayerPrefs.SetInt("version", iVersion);
        }
        // Audio sources are initialised before StartNewGame can run on the skip-menus path.
        TM_AudioManager.InitSources();

        if (SkipMenusJustPlay)
        {
            StartNewGame();
        } else
        {
            SetGameState(EGameState.attract);
        }
	}
	
	// Update is called once per frame
	void Update () {

        TM_AudioManager.Update();

        if (spawnedObjects != null)
        {
            // Unity's null comparison is true for destroyed objects, so effects removed by their
            // 3-second timed Destroy drop out of the list here.
            spawnedObjects.RemoveAll(a => a == null);
        }

        if (Input.GetKeyDown(KeyCode.Alpha9))
        {
            // Pressing the 9 key deals 99999 damage to the player, credited to the player itself.
            thePlayer.TakeDamage(99999.0f, thePlayer);
        }
    }

    public void StartNewGame()
    {
        // Destroyed entries are pruned first, so Destroy is only called on objects that are still
        // alive.
        spawnedObjects.RemoveAll(a => a == null);
        spawnedObjects.ForEach(a => Destroy(a));

        // Only the score is reset here. fScoreMultiplier keeps its last value until
        // GetSizeOfPlanetString runs again.
        iScore = 0;
        theAIManager.PrepareNewGame();
        thePlayer.PrepareForNewGame();
        theTerrainManager.PrepareNewGame();
        SetGameState(EGameState.gameplay);
        uiGameplay.PrepareForNewGame();
        theWorldSpawnManager.PrepareForNewGame();
        // Reads vStartLocation only after theTerrainManager.PrepareNewGame has run in the steps
        // above.
        theWorldSpawnManager.PlaceStartingAsteroids(theTerrainManager.vStartLocation);
        theGrowthManager.OnNewGame();
    }


    public int GetScore()
    {
        return iScore;
    }
    public void AddScore(int iPoints)
    {
        // The cast truncates the result: 10 points at 1.15 gives 11.5, which becomes 11; at 1.5 it
        // gives 15.
        iPoints = (int)(iPoints * fScoreMultiplier);
        iScore += iPoints;
    }

    public void SetGameState(EGameState newState)
    {
        // The field is always stored. States without a case below, such as leaderboards and
        // enter_name, change only the field, and EndGameOverState assigns those states directly.
        gameState = newState;

        switch (newState)
        {
            case EGameState.attract:
                uiAttract.TurnOn();
                break;

            case EGameState.gameplay:
                uiAttract.TurnOff();
                uiGameplay.TurnOn();
                break;

            case EGameState.gameover:
                uiGameplay.TurnOff();
                uiGameOver.TurnOn();
                break;
        }
    }

    public EGameState GetGameState()
    {
        return gameState;
    }

    /// <summary>
    /// Maps the growth score to a size label using upper-exclusive thresholds, and as a side effect
    /// sets the score multiplier. For example, a score of 300 falls under 500, so it returns
    /// "Comfy" and sets the multiplier to 1.15; any score of 3600 or more gives 3.
    /// </summary>
    public string GetSizeOfPlanetString()
    {
        int iSizeIndex = theGrowthManager.iGrowthScore;
        if (iSizeIndex < 10)
        {
            fScoreMultiplier = 1.0f;
            return "V. V. Smol";
        }
        else if (iSizeIndex < 40)
        {
            fScoreMultiplier = 1.0f;
            return "V Small";
        }
        else if (iSizeIndex < 80)
        {
            fScoreMultiplier = 1.0f;
            return "P Small";
        }
        else if (iSizeIndex < 250)
        {
            fScoreMultiplier = 1.1f;
            return "Cramped";
        }
        else if (iSizeIndex < 500)
        {
            fScoreMultiplier = 1.15f;
            return "Comfy";
        }
        else if (iSizeIndex < 750)
        {
            fScoreMultiplier = 1.2f;
            return "Spacious";
        }
        else if (iSizeIndex < 1200)
        {
            fScoreMultiplier = 1.25f;
            return "Regal";
        }
        else if (iSizeIndex < 2400)
        {
            fScoreMultiplier = 1.5f;
            return "Colossal";
        }
        else if (iSizeIndex < 3600)
        {
            fScoreMultiplier = 2.0f;
            return "Massive";
        }
        else
        {
            fScoreMultiplier = 3f;
            return "Your Mom";
        }
    }

    /// <summary>
    /// Returns the cached name, or else the stored preference, or null when both are empty. A
    /// non-empty name is written back to preferences on every call.
    /// </summary>
    public string GetHighScoreName()
    {
        if (string.IsNullOrEmpty(strPlayerNameForHighScores)) {
            strPlayerNameForHighScores = PlayerPrefs.GetString("highscorename");
            if (string.IsNullOrEmpty(strPlayerNameForHighScores))
            {
                return null;
            }
        }
        PlayerPrefs.SetString("highscorename", strPlayerNameForHighScores);
        return strPlayerNameForHighScores;
    }

    public void SetHighScoreName(string newName)
    {
        strPlayerNameForHighScores = newName;
        PlayerPrefs.SetString("highscorename", strPlayerNameForHighScores);
    }

    /// <summary>
    /// Does nothing when SkipMenusJustPlay is set. Otherwise it hides the game-over panel and then
    /// goes either to the leaderboard or to name entry.
    /// </summary>
    public void EndGameOverState()
    {
        if (SkipMenusJustPlay)
        {
            return;
        }

        uiGameOver.TurnOff();

        // This call also loads the cached name from preferences, so strPlayerNameForHighScores is
        // non-empty when the score is submitted below.
        if (!string.IsNullOrEmpty(GetHighScoreName()))
        {
            gameState = EGameState.leaderboards;
            uiLeaderboards.TurnOn();
            uiLeaderboards.SubmitHighScore(strPlayerNameForHighScores, iScore);
        } else
        {
            // Stores a default name before name entry opens, so later calls to GetHighScoreName
            // return it until a new name is set.
            SetHighScoreName("No Name Jabroni");
            gameState = EGameState.enter_name;
            uiEnterName.TurnOn();
        }


    }

    public void UpdateWorldFromTileChange()
    {
        theTerrainManager.UpdateUVs();
    }

    /// <summary>
    /// Each added tile raises the growth score by 1 and awards 10 points, scaled by the current
    /// multiplier.
    /// </summary>
    public void OnAddNewLand()
    {
        theGrowthManager.iGrowthScore+=1;
        AddScore(10);
    }

    /// <summary>
    /// Adds the x/y offset from the camera transform to the camera's game-world position. For
    /// example, with the camera at world (100,50) and transform (0,0), a transform position of
    /// (2,-1) maps to (102,49).
    /// </summary>
    public Vector2 GetGameWorldPositionFromTransformPosition(Vector3 vUnityPosition)
    {
        Vector2 vDesiredPosition = theCamera.GetWorldPosition();
        Vector2 vDelta = (Vector2)vUnityPosition - (Vector2)theCamera.transform.position;
        vDesiredPosition += vDelta;
        return vDesiredPosition;
    }

    /// <summary>
    /// The inverse of GetGameWorldPositionFromTransformPosition; z is fixed at -1, and callers
    /// overwrite it.
    /// </summary>
    public Vector3 GetScreenspaceVectorFromGamePosition(Vector2 vGamePos)
    {
        Vector3 vScreenSpace = theCamera.transform.position;
        vScreenSpace += (Vector3)(vGamePos - theCamera.GetWorldPosition());
        vScreenSpace.z = -1;
        return vScreenSpace;
    }

    public GameObject PlaySummoningPoof(Vector2 vGamePos)
    {
        return PlayParticleEffect(vGamePos, Prefab_SummoningPoof);
    }

    /// <summary>
    /// Spawned as an actor at z 0 with no timed destroy, and it adds 0.5 to the camera's
    /// screenshake.
    /// </summary>
    public void PlayMultifoom(Vector2 vGamePos)
    {
        SpawnActorPrefab(vGamePos, Prefab_Multifoom);
        theCamera.fScreenshake += 0.5f;
    }

    /// <summary>
    /// Places the effect 2 units beyond the camera's z and destroys it after 3 seconds. If the
    /// prefab has an LDGameActor, its world position is set so that it can follow game-world
    /// coordinates.
    /// </summary>
    public GameObject PlayParticleEffect(Vector2 vGamePos, GameObject prefab)
    {
        GameObject newEffect = GameObject.Instantiate(prefab);
        Vector3 desiredPosition = GetScreenspaceVectorFromGamePosition(vGamePos);
        desiredPosition.z = theCamera.gameObject.transform.position.z + 2.0f;
        newEffect.transform.position = desiredPosition;
        Destroy(newEffect, 3.0f);
        spawnedObjects.Add(newEffect);

        LDGameActor setWorldPos = newEffect.GetComponent<LDGameActor>();
        if (setWorldPos != null) { setWorldPos.vWorldPos = vGamePos;  }

        return newEffect;
    }


    /// <summary>
    /// Places the actor at z 0 and records it in vWorldPos. Returns null and logs an error when the
    /// prefab has no LDGameActor.
    /// </summary>
    public LDGameActor SpawnActorPrefab(Vector2 vGamePos, GameObject prefab)
    {
        GameObject newActor = GameObject.Instantiate(prefab);
        Vector3 desiredPosition = GetScreenspaceVectorFromGamePosition(vGamePos);
        desiredPosition.z = 0.0f;
        newActor.transform.position = desiredPosition;
        // Added before the component check, so even an object without an actor component is
        // destroyed at the next new game.
        spawnedObjects.Add(newActor);

        LDGameActor newActorComponent = newActor.GetComponent<LDGameActor>();
        if (newActorComponent == null)
        {
            Debug.LogError("lol what");
            return null;
        }
        newActorComponent.vWorldPos = vGamePos;
        return newActorComponent;
    }

    /// <summary>
    /// Reminds the player only when the ping is at least the minimum range away, compared as
    /// squared distances. With a range of 10, a ping 12 away triggers the reminder and a ping 8
    /// away does not.
    /// </summary>
    public void MaybeAlartPlayerAboutBase(Vector2 vPingPosition)
    {
        float fSqrDist = (vPingPosition - (Vector2)thePlayer.vWorldPos).sqrMagnitude;
        if (fSqrDist >= MinRangeToAlertPlayerAboutBaseAttack * MinRangeToAlertPlayerAboutBaseAttack)
        {
            uiGameplay.RemindPlayerAboutBase();
        }
    }
    

}
