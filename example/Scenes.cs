// The start's scene content: what the Unity scenes and prefabs would hold, built from the game's
// own components with blank placeholder art and clips, and registered on the engine stand-in.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using SA1;
using AppodealAds.Unity.Api;

/// <summary>
/// All state here is static and shared by every scene builder: layers is cleared at the start of
/// each builder, so it only ever holds the layers of the scene built last, and RegisterAll drops
/// the cached blank art.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// The layers and dialogs of the active scene, printed when shown.
    /// </summary>
    public static List<GameObject> layers = new List<GameObject>();

    /// <summary>
    /// The ten level names, in order; a name's position here is the levelIndex given to the
    /// matching cover button in LevelSelect, and each name also keys its own replay resource
    /// "Replays/&lt;name&gt;".
    /// </summary>
    public static readonly string[] levelScenes =
    {
        "Level_1_1", "Level_1_2", "Level_2_1", "Level_2_2", "Level_3_1",
        "Level_3_2", "Level_4_1", "Level_4_2", "Level_5_1", "Level_5_2"
    };

    /// <summary>
    /// Built lazily by Blank and Clip and reset by RegisterAll; between resets every caller gets
    /// the same instance.
    /// </summary>
    static Sprite blankSprite;
    static AudioClip blankClip;

    public static Sprite Blank()
    {
        // One sprite is shared by every renderer and prefab that asks for art.
        if (blankSprite == null)
        {
            // A 16 by 16 texture, a rect covering all of it, a centred pivot and 16 pixels per
            // unit, so the sprite is one world unit square.
            blankSprite = Sprite.Create(new Texture2D(16, 16), new Rect(0, 0, 16, 16), new Vector2(0.5f, 0.5f), 16);
        }
        return blankSprite;
    }

    public static AudioClip Clip()
    {
        if (blankClip == null)
        {
            // 22050 samples of one channel at 44100 Hz, so the clip lasts half a second.
            blankClip = AudioClip.Create("blank", 22050, 1, 44100, false);
        }
        return blankClip;
    }

    /// <summary>
    /// Registers every scene the scripts load and every prefab and replay they ask for.
    /// </summary>
    public static void RegisterAll()
    {
        // Cleared so the Blank and Clip calls made while registering build fresh objects instead
        // of reusing ones from before this call.
        blankSprite = null;
        blankClip = null;
        // The project's Physics2D setting: a walker's rays, which start inside its own collider, do
        // not hit it (its mask holds its own layer).
        Physics2D.queriesStartInColliders = false;
        // The ad network's setting: a finished hint video grants one reward, the others none.
        Appodeal.rewardAmounts["REWARDED_HINT"] = 1;
        // Each builder is passed as a method group, not called, and is run when its scene name is
        // loaded.
        EngineHost.RegisterScene("MainMenu", MainMenu);
        EngineHost.RegisterScene("LevelSelect", LevelSelect);
        EngineHost.RegisterScene("SolutionScene", SolutionScene);
        // All ten levels share the one Level builder, so they are built alike; each gets its own
        // Recording, since Solution makes a new one per call.
        foreach (string scene in levelScenes)
        {
            EngineHost.RegisterScene(scene, Level);
            EngineHost.RegisterResource("Replays/" + scene, Solution());
        }
        // Prefabs last; the scene builders above have not run yet, only been registered.
        RegisterPrefabs();
    }

    /// <summary>
    /// A named, tagged, layered object with the one-unit blank sprite and a BoxCollider2D of the
    /// given size, centred on position unless a caller changes the offset afterwards.
    /// </summary>
    public static GameObject Box(string name, Vector2 position, Vector2 size, string tag, string layer, Transform parent = null)
    {
        GameObject go = new GameObject(name);
        go.tag = tag;
        go.layer = LayerMask.NameToLayer(layer);
        if (parent != null)
        {
            go.transform.parent = parent;
        }
        go.transform.position = position;
        go.AddComponent<SpriteRenderer>().sprite = Blank();
        go.AddComponent<BoxCollider2D>().size = size;
        return go;
    }

    /// <summary>
    /// Hidden unless shown is true; every layer goes into layers, which is how Program.Print finds
    /// the ones that are active in the hierarchy.
    /// </summary>
    static GameObject Layer(string name, Transform parent, bool shown = false)
    {
        GameObject go = new GameObject(name);
        go.transform.parent = parent;
        go.SetActive(shown);
        layers.Add(go);
        return go;
    }

    /// <summary>
    /// Gives the object a RectTransform, as UI elements have, and returns the added component so
    /// the caller can store it in a controller field.
    /// </summary>
    static T UI<T>(string name, Transform parent) where T : Component
    {
        GameObject go = new GameObject(name, typeof(RectTransform));
        go.transform.parent = parent;
        return go.AddComponent<T>();
    }

    /// <summary>
    /// Tagged MainCamera so Camera.main finds it; BrickController reads Camera.main to tell when a
    /// falling brick is out of view.
    /// </summary>
    static Camera MainCamera(float size)
    {
        GameObject go = new GameObject("Main Camera");
        go.tag = "MainCamera";
        Camera camera = go.AddComponent<Camera>();
        camera.orthographicSize = size;
        return camera;
    }

    /// <summary>
    /// Of these builders only MainMenu adds a GameState, which Program.Print reads for the lives;
    /// the menu gets a single save slot, with one label and one delete button.
    /// </summary>
    static void MainMenu()
    {
        layers.Clear();
        MainCamera(5);
        new GameObject("GameState").AddComponent<GameState>();
        GameObject canvas = new GameObject("UI");
        UIMainMenuController menu = canvas.AddComponent<UIMainMenuController>();
        menu.rateLayer = Layer("RateLayer", canvas.transform);
        menu.BGMPlayer = canvas.AddComponent<AudioSource>();
        menu.sfxBtnIcon = UI<Image>("SFXButton", canvas.transform);
        menu.SFXOnSprite = Blank();
        menu.SFXOffSprite = Blank();
        menu.saveSlotsLabels = new Text[] { UI<Text>("Slot0", canvas.transform) };
        menu.deleteSaveDataBtns = new Button[] { UI<Button>("DeleteSlot0", canvas.transform) };
    }

    static void LevelSelect()
    {
        layers.Clear();
        MainCamera(5);
        GameObject canvas = new GameObject("UI");
        GraphicRaycaster raycaster = canvas.AddComponent<GraphicRaycaster>();
        // Starts disabled, and Program.Press refuses every press while a GraphicRaycaster in the
        // scene is disabled, so covers answer only once something enables it again.
        raycaster.enabled = false;
        canvas.AddComponent<UILevelSelectController>().raycaster = raycaster;
        for (int i = 0; i < levelScenes.Length; i++)
        {
            // Button i gets levelIndex i, and a child named Lock.
            Button button = UI<Button>("Cover" + i, canvas.transform);
            button.gameObject.AddComponent<UICoverController>().levelIndex = i;
            new GameObject("Lock").transform.parent = button.transform;
        }
    }

    /// <summary>
    /// One small level: ground with a gap, a question box with a coin, a checkpoint, a round goomba
    /// and a flag pole whose end trigger runs the next level.
    /// </summary>
    static void Level()
    {
        layers.Clear();
        // Enemy is in the player's mask too, so the player's rays stop at enemies as well as at
        // ground.
        int ground = LayerMask.GetMask("Ground", "Enemy");

        Camera camera = MainCamera(5);
        GameObject cameraObject = camera.gameObject;
        // Putting the camera on the Ground layer brings its two 1 by 20 colliders inside the
        // player's mask; FollowTarget receives both.
        cameraObject.layer = LayerMask.NameToLayer("Ground");
        cameraObject.AddComponent<CameraSize>();
        FollowTarget follow = cameraObject.AddComponent<FollowTarget>();
        BoxCollider2D left = cameraObject.AddComponent<BoxCollider2D>();
        BoxCollider2D right = cameraObject.AddComponent<BoxCollider2D>();
        left.size = right.size = new Vector2(1, 20);
        follow.LeftCollider = left;
        follow.RightCollider = right;
        // The camera's limits run from x -1 to x 50, the same values the recorded replay gives its
        // camera.
        follow.cameraMin = new GameObject("CameraMin").transform;
        follow.cameraMin.position = new Vector3(-1, 0, 0);
        follow.cameraMax = new GameObject("CameraMax").transform;
        follow.cameraMax.position = new Vector3(50, 0, 0);

        SegmentsController segments = new GameObject("Segments").AddComponent<SegmentsController>();
        segments.segments = new Transform[3];
        for (int i = 0; i < 3; i++)
        {
            // Segments start every 15 units: x 0, 15 and 30.
            segments.segments[i] = new GameObject("Segment" + i).transform;
            segments.segments[i].position = new Vector3(i * 15, 0, 0);
        }

        new GameObject("EventSystem").AddComponent<EventSystem>();
        GameObject canvas = new GameObject("UI");
        UIGameSceneController ui = canvas.AddComponent<UIGameSceneController>();
        ui.pauseLayer = Layer("PauseLayer", canvas.transform);
        ui.livesCounterPauseLayer = UI<Text>("Lives", ui.pauseLayer.transform);
        ui.deathLayer = Layer("DeathLayer", canvas.transform);
        ui.livesCounterDeathLayer = UI<Text>("Lives", ui.deathLayer.transform);
        ui.hintButton = UI<Button>("HintButton", ui.deathLayer.transform);
        ui.hintText = UI<Image>("HintText", ui.deathLayer.transform);
        ui.rewardedAdCountdownText = UI<Text>("AdCountdown", ui.deathLayer.transform);
        ui.endingLayer = Layer("EndingLayer", canvas.transform);
        ui.userPermissionLayer = Layer("PermissionLayer", canvas.transform);
        ui.noAdsDialogBox = Layer("NoAdsDialog", canvas.transform);
        ui.rateAppLayer = Layer("RateAppLayer", canvas.transform);
        // A plain object, not a Layer, so it is never listed in the printed layers.
        ui.pauseBtn = new GameObject("PauseButton");
        ui.pauseBtn.transform.parent = canvas.transform;
        ui.leftButton = UI<Image>("LeftArrow", canvas.transform);
        ui.rightButton = UI<Image>("RightArrow", canvas.transform);
        // The arrow objects are the same objects as the arrow images.
        ui.leftArrow = ui.leftButton.gameObject;
        ui.rightArrow = ui.rightButton.gameObject;
        ui.upArrow = UI<Image>("UpArrow", canvas.transform).gameObject;
        ui.downArrow = UI<Image>("DownArrow", canvas.transform).gameObject;
        ui.sfxBtnIcon = UI<Image>("SFXButton", canvas.transform);
        GameObject music = new GameObject("BGM");
        music.AddComponent<AudioSource>().clip = Clip();
        ui.BGMController = music.AddComponent<BGMController>();

        // Made ready for any code that takes parts from BrickPartPool.instance, as exploding
        // bricks do.
        new GameObject("BrickPartPool").AddComponent<BrickPartPool>();

        // Centre y 0.5 and height 1 put the player's feet at y 0, exactly the top of the ground
        // (centre -1, height 2).
        GameObject playerObject = Box("Player", new Vector2(1, 0.5f), new Vector2(0.8f, 1), "Player", "Player");
        playerObject.AddComponent<Animator>();
        Controller2D controller = playerObject.AddComponent<Controller2D>();
        controller.collisionMask = ground;
        Player player = playerObject.AddComponent<Player>();
        player.deathSoundClip = player.jumpSoundClip = player.bounceSoundClip = Clip();
        player.superSprite = Blank();
        follow.target = playerObject.transform;

        // The first ground spans x -2 to 12 and the second x 16 to 60, leaving a four-unit gap
        // from 12 to 16.
        Box("Ground", new Vector2(5, -1), new Vector2(14, 2), "Ground", "Ground");
        Box("Ground", new Vector2(38, -1), new Vector2(44, 2), "Ground", "Ground");

        GameObject boxObject = Box("Box", new Vector2(5, 2.5f), new Vector2(1, 1), "Box", "Ground");
        // With the offset the collider covers x 5 to 6 and y 2.5 to 3.5, its lower edge 2.5 units
        // above the ground.
        boxObject.GetComponent<BoxCollider2D>().offset = new Vector2(0.5f, 0.5f);
        BoxController box = boxObject.AddComponent<BoxController>();
        box.type = BoxType.Normal;
        box.payloadType = BoxPayload.Coin;
        box.trigger1 = box.trigger2 = string.Empty;
        box.normalSprite = box.emptySprite = box.brickedSprite = Blank();

        // On the Trigger layer with isTrigger set, over the second ground at x 20, spanning y 0 to
        // 2.
        GameObject checkpointObject = Box("Checkpoint", new Vector2(20, 1), new Vector2(1, 2), "Untagged", "Trigger");
        checkpointObject.GetComponent<BoxCollider2D>().isTrigger = true;
        CheckpointController checkpoint = checkpointObject.AddComponent<CheckpointController>();
        checkpoint.ID = 1;
        checkpoint.hitSound = Clip();

        // Centre y 0.5 and size 0.9 leave the goomba's feet at y 0.05, just above the ground.
        Goomba(Box("RoundGoomba", new Vector2(30, 0.5f), new Vector2(0.9f, 0.9f), "Enemy", "Enemy"));

        // The pole spans y 0 to 6; the flag starts at local (-0.5, 2.5), world (39.5, 5.5), and
        // its end sits at world (39.5, 0.5).
        GameObject pole = Box("FlagPole", new Vector2(40, 3), new Vector2(0.2f, 6), "FlagPole", "Ground");
        FlagPoleController flagPole = pole.AddComponent<FlagPoleController>();
        flagPole.flag = new GameObject("Flag");
        flagPole.flag.transform.parent = pole.transform;
        flagPole.flag.transform.localPosition = new Vector3(-0.5f, 2.5f, 0);
        flagPole.flagEnd = new GameObject("FlagEnd").transform;
        flagPole.flagEnd.parent = pole.transform;
        flagPole.flagEnd.localPosition = new Vector3(-0.5f, -2.5f, 0);

        // Placed past the pole at x 44, spanning y 0 to 4, and set to react to the player.
        GameObject end = Box("EndLevel", new Vector2(44, 2), new Vector2(1, 4), "Untagged", "Trigger");
        end.GetComponent<BoxCollider2D>().isTrigger = true;
        end.AddComponent<TriggeredEndLevel>().collisionType = SA1.CollisionType.Player;
    }

    /// <summary>
    /// Enemy walkers also stop at the player, unlike the player's own mask; buddies is an empty
    /// array rather than null.
    /// </summary>
    static void Goomba(GameObject go)
    {
        Controller2D controller = go.AddComponent<Controller2D>();
        controller.collisionMask = LayerMask.GetMask("Ground", "Enemy", "Player");
        RoundGoombaController goomba = go.AddComponent<RoundGoombaController>();
        goomba.buddies = new GameObject[0];
        goomba.deathClip = goomba.spawnClip = Clip();
        goomba.superSprite = Blank();
    }

    /// <summary>
    /// The loading panel is the one layer shown at the start; the second and third finger images
    /// start hidden.
    /// </summary>
    static void SolutionScene()
    {
        layers.Clear();
        MainCamera(5).gameObject.AddComponent<CameraSize>();
        GameObject canvas = new GameObject("UI");
        UISolutionScene ui = canvas.AddComponent<UISolutionScene>();
        ui.player = new GameObject("Replay").AddComponent<PlayRecording>();
        ui.playButtonSprite = ui.pauseButtonSprite = Blank();
        ui.buttonImage = UI<Image>("PlayPause", canvas.transform);
        ui.fingerImage = UI<Image>("Finger", canvas.transform);
        ui.finger2Image = UI<Image>("Finger2", canvas.transform);
        ui.finger3Image = UI<Image>("Finger3", canvas.transform);
        ui.finger2Image.gameObject.SetActive(false);
        ui.finger3Image.gameObject.SetActive(false);
        ui.progressImage = UI<Image>("Progress", canvas.transform);
        ui.loadingPanel = Layer("LoadingPanel", canvas.transform, true);
    }

    /// <summary>
    /// A recorded run: the player's sprite is created with the camera set up on it, then walks
    /// right a tenth of a unit a frame, in three segments of 20 frames.
    /// </summary>
    static Recording Solution()
    {
        Recording recording = ScriptableObject.CreateInstance<Recording>();
        // Frame index pairs; the last pair ends at 59, the index of the last of the 60 frames.
        recording.segments = new Vector2Int[] { new Vector2Int(0, 20), new Vector2Int(20, 40), new Vector2Int(40, 59) };
        for (int i = 0; i < 60; i++)
        {
            Frame frame = new Frame();
            // Frame 0 creates sprite 1 where the level puts the player, (1, 0.5), and points the
            // camera at it with the level's own limits.
            if (i == 0)
            {
                FrameActionCreate create = ScriptableObject.CreateInstance<FrameActionCreate>();
                create.id = 1;
                create.sprite = Blank();
                create.position = new Vector3(1, 0.5f, 0);
                create.scale = Vector3.one;
                create.rotation = Quaternion.identity;
                create.visible = true;
                create.color = Color.white;
                frame.AddAction(create);
                FrameActionCameraSetup setup = ScriptableObject.CreateInstance<FrameActionCameraSetup>();
                setup.targetID = 1;
                setup.cameraMin = new Vector3(-1, 0, 0);
                setup.cameraMax = new Vector3(50, 0, 0);
                setup.backgroundSprite = Blank();
                setup.backgroundScale = Vector3.one;
                frame.AddAction(setup);
            }
            else
            {
                FrameActionMove move = ScriptableObject.CreateInstance<FrameActionMove>();
                move.id = 1;
                // Frame i puts the sprite at x 1 + 0.1 i, so frame 1 is at x 1.1 and frame 59 at x
                // 6.9.
                move.position = new Vector3(1 + i * 0.1f, 0.5f, 0);
                frame.AddAction(move);
            }
            recording.AddFrame(frame);
        }
        return recording;
    }

    /// <summary>
    /// The name is the path's last part, so "Prefabs/SA_1/RoundGoomba" becomes "RoundGoomba".
    /// </summary>
    static GameObject Prefab(string path, string tag, string layer, Vector2 size)
    {
        GameObject go = EngineHost.CreatePrefab(path);
        go.name = path.Substring(path.LastIndexOf('/') + 1);
        go.tag = tag;
        go.layer = LayerMask.NameToLayer(layer);
        go.AddComponent<SpriteRenderer>().sprite = Blank();
        go.AddComponent<BoxCollider2D>().size = size;
        return go;
    }

    /// <summary>
    /// Always on the Enemy layer whatever the tag, with a Controller2D that stops at ground,
    /// enemies and the player, and ActivateAfterDelay; returns the added script so the caller can
    /// fill its fields.
    /// </summary>
    static T Walker<T>(string path, string tag = "Enemy") where T : Component
    {
        GameObject go = Prefab(path, tag, "Enemy", new Vector2(0.9f, 0.9f));
        go.AddComponent<Controller2D>().collisionMask = LayerMask.GetMask("Ground", "Enemy", "Player");
        go.AddComponent<ActivateAfterDelay>();
        return go.AddComponent<T>();
    }

    /// <summary>
    /// The prefabs that Resources.Load asks for, each with the components its users read.
    /// </summary>
    static void RegisterPrefabs()
    {
        // Named "Coin" so instantiated copies get the name "Coin(Clone)", which Program.Print
        // counts; the coin has no collider, and its sprite sits on a child.
        GameObject coin = EngineHost.CreatePrefab("Prefabs/Coin");
        coin.name = "Coin";
        GameObject coinSprite = new GameObject("Sprite");
        coinSprite.transform.parent = coin.transform;
        coinSprite.AddComponent<SpriteRenderer>().sprite = Blank();

        Prefab("Prefabs/BrickPart", "BrickPart", "Trigger", new Vector2(0.5f, 0.5f)).AddComponent<BrickPartController>();
        // The explosion gets no sprite or collider, only its controller.
        EngineHost.CreatePrefab("Prefabs/Explosion").AddComponent<ExplosionController>();
        Prefab("Prefabs/FireFlower", "FireFlower", "Ground", new Vector2(1, 1)).AddComponent<FireFlowerController>();
        GameObject circle = Prefab("Prefabs/Orange_Circle", "Enemy", "Trigger", new Vector2(0.5f, 0.5f));
        // A trigger, unlike the other prefabs made here.
        circle.GetComponent<BoxCollider2D>().isTrigger = true;
        circle.AddComponent<OrangeCircleController>();
        // A spawned platform rises from its spawner (PlatformDeserializer sets a placed one's height).
        Prefab("Prefabs/Platform", "Platform", "Ground", new Vector2(2, 0.5f)).AddComponent<PlatformController>()
            .localWaypoints = new[] { Vector3.zero, new Vector3(0, 10, 0) };
        GameObject rocketPrefab = Prefab("Prefabs/Rocket", "Rocket", "Trigger", new Vector2(1, 1));
        RocketController rocket = rocketPrefab.AddComponent<RocketController>();
        // The trail is a ParticleSystem on the rocket object itself.
        rocket.rocketTrail = rocketPrefab.AddComponent<ParticleSystem>();
        rocket.launchSound = Clip();

        GameObject grabby = Prefab("Prefabs/Grabby", "Grabby", "Enemy", new Vector2(0.9f, 0.9f));
        grabby.AddComponent<Controller2D>().collisionMask = LayerMask.GetMask("Ground", "Enemy", "Player");
        Grabby grabbyScript = grabby.AddComponent<Grabby>();
        grabbyScript.spawnClip = grabbyScript.bounceSoundClip = Clip();
        grabbyScript.throwSprite = grabbyScript.walkSprite = Blank();
        GameObject bear = Prefab("Prefabs/Pedro_Bear", "Enemy", "Enemy", new Vector2(1, 1));
        // The bear's rays only stop at ground, not at enemies or the player.
        bear.AddComponent<Controller2D>().collisionMask = LayerMask.GetMask("Ground");
        bear.AddComponent<PedroBearController>();

        ShellGoombaController shell = Walker<ShellGoombaController>("Prefabs/ShellGoomba");
        shell.stompedByPlayerSound = shell.hitSollidObjectSound = shell.spawnClip = Clip();
        shell.inShellSprite = Blank();
        Walker<SpikeGoombaController>("Prefabs/SpikeGoomba").superSprite = Blank();
        // These three walkers live under the Prefabs/SA_1 path, as the round goomba below does.
        Walker<PurpleMushroomController>("Prefabs/SA_1/PurpleMushroom").spawnSound = Clip();
        Walker<RedMushroomController>("Prefabs/SA_1/RedMushroom").spawnSound = Clip();
        Walker<StarController>("Prefabs/SA_1/Starman").spawnSound = Clip();
        RoundGoombaController goomba = Walker<RoundGoombaController>("Prefabs/SA_1/RoundGoomba");
        goomba.buddies = new GameObject[0];
        goomba.deathClip = goomba.spawnClip = Clip();
        goomba.superSprite = Blank();

        // The SFX player gets an AudioSource next to its SFXPlayer script.
        GameObject sfx = EngineHost.CreatePrefab("Prefabs/SA_1/SFXPlayer");
        sfx.AddComponent<AudioSource>();
        sfx.AddComponent<SFXPlayer>();
    }
}
