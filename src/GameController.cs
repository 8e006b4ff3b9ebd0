/*
 * Boots and drives the game. Start gathers every controller singleton, finds both cameras, applies
 * the saved quality setting, initialises the controllers in a fixed order, and opens either the
 * team picker or the home screen. Update polls input and measures the frame rate, warning once if
 * high quality runs slowly during play. FixedUpdate ticks characters, camera, animation and
 * interface, then clears the input direction, so a direction set in Update is consumed by the next
 * physics step. Collision callbacks turn Unity tag strings into GameTagObject values and pass them
 * to the level controller, and two static tables convert between tags and their strings.
 */
using UnityEngine;

public class GameController : Singleton<GameController>
{
    /// <summary>
    /// Protected so other code cannot construct it with new; the single instance is reached through
    /// Singleton&lt;GameController&gt;.Instance.
    /// </summary>
    protected GameController(){}

    /// <summary>
    /// These references are cached in Start, and every method below uses them, so none of those
    /// methods may run before Start.
    /// </summary>
    private AnimationController animationController;
    private CameraController cameraController;
    private PoolController poolController;
    private LevelController levelController;
    private InputController inputController;
    private InterfaceController interfaceController;
    private AudioController audioController;
    private ScoreController scoreController;
    private CharacterTeamController characterTeamController;
    private SpecialController specialController;
    private RankingController rankingController;
    private CharController charController;

    /// <summary>
    /// Last quality applied by SetQualitySettings; Update reads it to decide whether a low frame
    /// rate should count toward the warning.
    /// </summary>
    private                           Quality   currentGameQuality;
    /// <summary>
    /// Both cameras are looked up by tag in Start and rewritten by SetQualitySettings, so they must
    /// be assigned before any quality change.
    /// </summary>
    public  Camera                              gameCamera;
    public  Camera										cullingGameCamera;
    // Used for main Time.Update FPS Control
    private float                               timeA;
    /// <summary>
    /// Frames counted so far in the current window of about one second, which began at timeA.
    /// </summary>
    private int                                 fps;
    /// <summary>
    /// Frame count of the last completed window; this is the figure compared against 15.
    /// </summary>
    private int                                 lastFPS;

    /// <summary>
    /// Seconds accumulated while lastFPS stayed under 15 on high quality. Nothing here resets it,
    /// so slow stretches add up across the session.
    /// </summary>
    private float                               timeWithLowFPS;
    private void Start()
    {
        // Get Controllers Reference
        animationController = Singleton<AnimationController>.Instance;
        cameraController    = Singleton<CameraController>.Instance;
        poolController      = Singleton<PoolController>.Instance;
        levelController     = Singleton<LevelController>.Instance;
        inputController     = Singleton<InputController>.Instance;
        audioController     = Singleton<AudioController>.Instance;
        interfaceController = Singleton<InterfaceController>.Instance;
        scoreController     = Singleton<ScoreController>.Instance;
        charController      = Singleton<CharController>.Instance;
        characterTeamController = Singleton<CharacterTeamController>.Instance;
        specialController = Singleton<SpecialController>.Instance;
        rankingController = Singleton<RankingController>.Instance;

        // fps control
        timeA = Time.timeSinceLevelLoad;

        // The cameras must be found before SetQualitySettings below, because it writes their
        // rendering path and far clip plane.
        gameCamera = GameObject.FindWithTag ("MainCamera").camera;
        cullingGameCamera = GameObject.FindWithTag ("Tag_ClippingCamera").camera;

        // Adjust Quality Settings
        if (PlayerPrefs.GetString ("GAME_QUALITY", "HIGH") == "HIGH")
            SetQualitySettings (Quality.High);
        else
            SetQualitySettings (Quality.Low);

        // Start Animation Controller
        animationController.Init();

        // Start Camera Controller
        cameraController.Init();

        // Start Pool Controller
        poolController.Init();

        // Start Level Controller
        levelController.Init();

        // Start Input Controller
        inputController.Init();

        // Start Interface Controller
        interfaceController.Init();

        // Start Audio Controller
        audioController.Init();

        // ScoreController
        scoreController.Init();

        // Start Character Controller
        charController.Init();

        // start Character Team Controller
        characterTeamController.Init();

        // Start Specials Controller
        specialController.Init();

        // This runs after every Init above, so the interface's current layout has already been
        // cleared to Null and ShowLayout will not skip the first screen. Without a chosen team,
        // the character gets the neutral shirt and the team picker opens; otherwise the home
        // screen opens with menu music.
        if (!Singleton<CharacterTeamController>.Instance.PlayerHasSelectedTeam())
        {
            Singleton<CharacterTeamController>.Instance.SetCurrentCharacaterNeutralTeamShirt();
            ShowPickTeam();
        }
        else
        {
            ShowHomeScreen();
        }
    }


    // QUALITY
    // Sets quality in certain controllers
    public void SetQualitySettings(Quality quality)
    {
        // Stored first so that Update's low-FPS check sees the new level. Each branch also saves
        // the choice under GAME_QUALITY, which Start reads on the next launch with HIGH as the
        // default.
        currentGameQuality = quality;
        if(currentGameQuality == Quality.High)
        {
            // High quality uses a 60 fps target, forward rendering, far clip 1000 on the main
            // camera and 130 on the clipping camera, projector shadows on, and quality level index
            // 1.
            Application.targetFrameRate = 60;

            PlayerPrefs.SetString("GAME_QUALITY", "HIGH");

            gameCamera.renderingPath        = RenderingPath.Forward;
            gameCamera.farClipPlane         = 1000;

            cullingGameCamera.renderingPath = RenderingPath.Forward;
            cullingGameCamera.farClipPlane = 130f;

            // FindGameObjectsWithTag returns only active objects, so shadow casters that are
            // inactive or spawned later are not switched by this call.
            GameObject[] shadowCasters      = GameObject.FindGameObjectsWithTag ("Tag_ShadowCaster");
            foreach (GameObject shadowCaster in shadowCasters)
            {
                Projector projector = shadowCaster.GetComponent<Projector> ();
                if (projector)
                    projector.enabled = true;
            }
            // Passing true also applies the level's expensive changes, such as anti-aliasing,
            // immediately.
            QualitySettings.SetQualityLevel (1, true);
        }
        else
        {
            // Low quality mirrors the branch above with cheaper values: 30 fps, VertexLit
            // rendering, far clips of 450 and 90, projectors off, and quality level index 0.
            Application.targetFrameRate = 30;

            PlayerPrefs.SetString("GAME_QUALITY", "LOW");


            gameCamera.renderingPath        = RenderingPath.VertexLit;
            gameCamera.farClipPlane         = 450;

            cullingGameCamera.renderingPath = RenderingPath.VertexLit;
            cullingGameCamera.farClipPlane = 90f;

            GameObject[] shadowCasters      = GameObject.FindGameObjectsWithTag ("Tag_ShadowCaster");
            foreach (GameObject shadowCaster in shadowCasters)
            {
                Projector projector = shadowCaster.GetComponent<Projector> ();
                if (projector)
                    projector.enabled = false;
            }
            QualitySettings.SetQualityLevel (0, true);
        }
    }

    public Quality GetCurrentQualitySettings()
    {
        // Reads the stored preference rather than currentGameQuality; any value other than HIGH,
        // including a missing key, yields Low.
        if (PlayerPrefs.GetString ("GAME_QUALITY").Equals ("HIGH"))
            return Quality.High;
        else
            return Quality.Low;
    }

    public void ShowHomeScreen ()
    {
        // ShowLayout ignores a request for the screen already shown, but the soundtrack switch
        // below still runs.
        interfaceController.ShowLayout (LayoutScreen.Home);
        Singleton<AudioController>.Instance.ChangeSoundtrack (Soundtrack.Menu);

    }

    public void ShowPickTeam ()
    {
        interfaceController.ShowLayout (LayoutScreen.PickTeam);
    }

    public void StartGame ()
    {
        levelController.StartLevel ();
        Singleton<AudioController>.Instance.ChangeSoundtrack (Soundtrack.Game);
    }

    //
    // Game Loop
    //
    private void Update ()
    {
        // Input is polled every rendered frame because key-down and touch phases last only one
        // frame. The resulting direction waits until FixedUpdate consumes and clears it.
        inputController.Tick();

        // FPS CONTROL
        if ((Time.timeSinceLevelLoad - timeA) <= 1)
        {
            fps ++;
        }
        else
        {
            // Once more than one second has passed since timeA, the frame that closes the window
            // is counted too. For example, 40 counted frames give lastFPS 41, and counting then
            // restarts from this moment.
            lastFPS = fps + 1;
            timeA = Time.timeSinceLevelLoad;
            fps = 0;
        }

        // lastFPS starts at 0, so on high quality the first second already adds to timeWithLowFPS.
        if (lastFPS < 15 && currentGameQuality == Quality.High)
            timeWithLowFPS += Time.deltaTime;
        // The warning shows only during play on high quality, after more than 8 slow seconds in
        // total. The GAME_QUALITY_WARNING key persists in PlayerPrefs, so the warning appears once
        // unless the preferences are cleared, not once per session.
        if (timeWithLowFPS > 8 && currentGameQuality == Quality.High && Singleton<InterfaceController>.Instance.GetCurrentLayout() == LayoutScreen.Game && !PlayerPrefs.HasKey ("GAME_QUALITY_WARNING"))
        {
            Singleton<InterfaceController>.Instance.layoutGame.ShowLowFPSWarning ();
            PlayerPrefs.SetInt ("GAME_QUALITY_WARNING", 1);
        }
    }

    private void FixedUpdate()
    {
        // Global ticks
        charController.Tick();
        cameraController.Tick();
        animationController.Tick();
        interfaceController.Tick();

        // Cleared after the ticks so each swipe or key press is acted on in one physics step only.
        // If no FixedUpdate runs between two frames, the later input overwrites the earlier one.
        inputController.ResetInputDirection();
    }

    public void ExitGame ()
    {
        Singleton<AudioController>.Instance.ChangeSoundtrack (Soundtrack.Menu);
        // In both ExitGame and RestartGame, the character and pools are reset before the level's
        // own reset. Only ExitGame switches back to menu music; RestartGame leaves the current
        // track playing.
        charController.Reset ();
        poolController.ReclameAllPools ();
        levelController.ResetLevel ();
    }

    public void RestartGame ()
    {
        charController.Reset ();
        poolController.ReclameAllPools ();
        levelController.RestartLevel ();
    }


    public void OnTriggerEnter(Collider other)
    {
        // Both collision callbacks map the other collider's tag with ReturnTagFromString, so an
        // unlisted tag reaches HitLogic as GameTagObject.Null. The raw collider is passed along
        // too.
        GameTagObject incollider = ReturnTagFromString (other.tag);

        // The coin animation activator tag is also logged to the console, and it still goes to
        // HitLogic below.
        if (other.tag.Equals ("Tag_GameMoedaAnimActivator"))
        {
            Debug.Log (other.tag);
        }

        levelController.HitLogic (incollider, other);
    }

    public void OnControllerColliderHit(ControllerColliderHit hit)
    {
        GameTagObject incollider = ReturnTagFromString (hit.collider.tag);
        levelController.HitLogic (incollider, hit.collider);
    }


    // Utility Methods
    public GameObject ReturnPlayerGameObject ()
    {
        // Looks the player up by tag on each call instead of caching it; if no player exists, an
        // error is logged and null is returned.
        GameObject player = GameObject.FindGameObjectWithTag (ReturnStringFromTag (GameTagObject.Player));
        if (player == null)
            Debug.LogError ("GAME ERROR: NO PLAYER OBJECT");
        return player;
    }

    public static GameObject ReturnGameObjectFromTag(GameTagObject tag)
    {
        // Works like ReturnPlayerGameObject but is static and takes any tag, and it logs a warning
        // rather than an error when nothing is found.
        GameObject retObj = GameObject.FindGameObjectWithTag (ReturnStringFromTag (tag));
        if (retObj == null)
        {
            Debug.LogWarning ("NO OBJECT TAG RETURNED");
            return null;
        }
        else
            return retObj;
    }

    /// <summary>
    /// Converts a Unity tag string to a GameTagObject; any string not listed gives
    /// GameTagObject.Null. Each case is paired with one in ReturnStringFromTag below, so a new tag
    /// needs an entry in both switches.
    /// </summary>
    public static GameTagObject ReturnTagFromString(string tag)
    {
        GameTagObject retValue = GameTagObject.Null;
        switch (tag)
        {
            case "Tag_ControllersContainer":
                retValue = GameTagObject.ControllersContainer;
                break;

            case "Tag_PlayerRoot":
                retValue = GameTagObject.PlayerRoot;
                break;

            case "Tag_Player":
                retValue = GameTagObject.Player;
                break;

            case "Tag_PlayerTurn":
                retValue = GameTagObject.PlayerTurn;
                break;

            // MainCamera is Unity's built-in camera tag, so unlike the others it has no Tag_
            // prefix.
            case "MainCamera":
                retValue = GameTagObject.MainCamera;
                break;

            case "Tag_GameCoin":
                retValue = GameTagObject.Coin;
                break;

            case "Tag_GameWall":
                retValue = GameTagObject.Wall;
                break;

            case "Tag_GameGround":
                retValue = GameTagObject.Ground;
                break;

            case "Tag_PoolContainer":
                retValue = GameTagObject.PoolContainer;
                break;

            case "Tag_PoolObject":
                retValue = GameTagObject.PoolObject;
                break;

            case "Tag_PlayerTurnCurveList":
                retValue = GameTagObject.TurnCurveList;
                break;

            case "Tag_GlebasRoot":
                retValue = GameTagObject.GlebasRoot;
                break;

            case "Tag_Special_Jump":
                retValue = GameTagObject.Special_Jump;
                break;

            case "Tag_Special_Magnet":
                retValue = GameTagObject.Special_Magnet;

                break;
            case "Tag_Special_Magnet_Collider":
                retValue = GameTagObject.Special_Magnet_Collider;
                break;

            case "Tag_Special_Slowdown":
                retValue = GameTagObject.Special_Slowdown;
                break;

            case "Tag_Special_2x":
                retValue = GameTagObject.Special_2x;
                break;

            case "Tag_Special_Blocker":
                retValue = GameTagObject.Special_Blocker;
                break;

            case "Tag_GameWallSlide":
                retValue = GameTagObject.WallSlide;
                break;

            case "Tag_ClippingCamera":
                retValue = GameTagObject.ClippingCamera;
                break;

            case "Tag_EffectPickCoin":
                retValue = GameTagObject.PickCoinEffect;
                break;

            case "Tag_FrontCollisionObject":
                retValue = GameTagObject.FrontCollisionObject;
                break;
            case "Tag_Ball":
                retValue = GameTagObject.Ball;
                break;
            case "Tag_GameMoedaAnimActivator":
                retValue = GameTagObject.MoedaAnimActivator;
                break;

        }
        return retValue;
    }
    public static string ReturnStringFromTag(GameTagObject tagObject)
    {
        // Unlisted members, including GameTagObject.Null, fall back to Tag_GameNull.
        string retValue = "Tag_GameNull";
        switch (tagObject)
        {
            case GameTagObject.ControllersContainer:
                retValue = "Tag_ControllersContainer";
                break;

            case GameTagObject.PlayerRoot:
                retValue = "Tag_PlayerRoot";
                break;

            case GameTagObject.PlayerTurn:
                retValue = "Tag_PlayerTurn";
                break;

            case GameTagObject.Player:
                retValue = "Tag_Player";
                break;

            case GameTagObject.MainCamera:
                retValue = "MainCamera";
                break;

            case GameTagObject.Ground:
                retValue = "Tag_GameGround";
                break;

            case GameTagObject.Coin:
                retValue = "Tag_GameCoin";
                break;

            case GameTagObject.Wall:
                retValue = "Tag_GameWall";
                break;

            case GameTagObject.PoolContainer:
                retValue = "Tag_PoolContainer";
                break;

            case GameTagObject.PoolObject:
                retValue = "Tag_PoolObject";
                break;

            case GameTagObject.TurnCurveList:
                retValue = "Tag_PlayerTurnCurveList";
                break;
            case GameTagObject.GlebasRoot:
                retValue = "Tag_GlebasRoot";
                break;

            case GameTagObject.Special_Jump:
                retValue = "Tag_Special_Jump";
                break;

            case GameTagObject.Special_Magnet:
                retValue = "Tag_Special_Magnet";

                break;
            case GameTagObject.Special_Magnet_Collider:
                retValue = "Tag_Special_Magnet_Collider";
                break;

            case GameTagObject.Special_Slowdown:
                retValue = "Tag_Special_Slowdown";
                break;

            case GameTagObject.Special_2x:
                retValue = "Tag_Special_2x";
                break;

            case GameTagObject.Special_Blocker:
                retValue = "Tag_Special_Blocker";
                break;

            case GameTagObject.WallSlide:
                retValue = "Tag_GameWallSlide";
                break;

            case GameTagObject.ClippingCamera:
                retValue = "Tag_ClippingCamera";
                break;

            case GameTagObject.PickCoinEffect:
                retValue = "Tag_EffectPickCoin";
                break;

            case GameTagObject.FrontCollisionObject:
                retValue = "Tag_FrontCollisionObject";
                break;
            case GameTagObject.Ball:
                retValue = "Tag_Ball";
                break;
            case GameTagObject.MoedaAnimActivator:
                retValue = "Tag_GameMoedaAnimActivator";
                break;
        }

        return retValue;
    }
}
