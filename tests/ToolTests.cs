// Jobs 15 (replay), 18 (level data), 19 (editor tools), 20 (demo character), 21 (small behaviours).
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using Prime31;
using SA1;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The base for the tool tests below, adding two shared helpers to World.
/// </summary>
public abstract class ToolWorld : World
{
    /// <summary>
    /// Compares the length of the difference vector, so the tolerance bounds the whole offset, not
    /// each axis.
    /// </summary>
    protected static void Near(Vector3 expected, Vector3 actual, float tolerance = 1e-3f)
    {
        Assert.True((expected - actual).magnitude < tolerance, "expected " + expected + " but was " + actual);
    }

    /// <summary>
    /// 16 pixels at 16 per unit makes a 1x1-unit sprite; each call makes a new object, so tests can
    /// tell sprites apart by reference.
    /// </summary>
    protected static Sprite NewSprite() =>
        Sprite.Create(new Texture2D(16, 16), new Rect(0, 0, 16, 16), new Vector2(0.5f, 0.5f), 16);
}

public class ReplayToolTests : ToolWorld
{
    /// <summary>
    /// Creates a ScriptableObject action of type T and lets the caller fill its fields in one
    /// expression.
    /// </summary>
    static T Act<T>(Action<T> set) where T : FrameAction
    {
        T action = ScriptableObject.CreateInstance<T>();
        set(action);
        return action;
    }

    /// <summary>
    /// A visible, white, unscaled and unrotated sprite object; parentID defaults to 0, which the
    /// top-level objects here use.
    /// </summary>
    static FrameActionCreate Create(int id, Vector3 position, int parentID = 0) => Act<FrameActionCreate>(a =>
    {
        a.id = id; a.parentID = parentID; a.position = position; a.scale = Vector3.one;
        a.rotation = Quaternion.identity; a.visible = true; a.color = Color.white; a.sprite = Scenes.Blank();
    });

    /// <summary>
    /// A camera setup following the object with targetID, with bounds from x -1 to 50.
    /// </summary>
    static FrameActionCameraSetup CameraOn(int targetID) => Act<FrameActionCameraSetup>(a =>
    {
        a.targetID = targetID; a.cameraMin = new Vector3(-1, 0, 0); a.cameraMax = new Vector3(50, 0, 0);
        a.backgroundSprite = Scenes.Blank(); a.backgroundScale = Vector3.one;
    });

    /// <summary>
    /// Moves the object to (x, 1, 0); y is always 1.
    /// </summary>
    static FrameActionMove Move(int id, float x) => Act<FrameActionMove>(a => { a.id = id; a.position = new Vector3(x, 1, 0); });

    /// <summary>
    /// Adds one Frame per array, in order, so a frame's index equals its argument position.
    /// </summary>
    static Recording Record(params FrameAction[][] frames)
    {
        Recording recording = ScriptableObject.CreateInstance<Recording>();
        foreach (FrameAction[] actions in frames)
        {
            Frame frame = new Frame();
            foreach (FrameAction action in actions) frame.AddAction(action);
            recording.AddFrame(frame);
        }
        return recording;
    }

    /// <summary>The replay scene: a main camera with its CameraSize and the Replayer.</summary>
    static Replayer Replay(Recording recording, int segment)
    {
        // Tagged MainCamera so that Camera.main finds it.
        GameObject camera = new GameObject("Main Camera") { tag = "MainCamera" };
        camera.AddComponent<Camera>();
        camera.AddComponent<CameraSize>();
        Replayer replayer = new GameObject("Replayer").AddComponent<Replayer>();
        replayer.recording = recording;
        // segment selects which part of the recording plays.
        replayer.segment = segment;
        return replayer;
    }

    [Fact]
    public void ReplayerAppliesEveryFrameActionAndSetsUpTheCamera()
    {
        Sprite other = NewSprite();
        FrameActionCreate tiled = Create(1, new Vector3(2, 1, 0));
        tiled.drawMode = SpriteDrawMode.Tiled;
        tiled.size = new Vector2(4, 1);
        Replay(Record(
            new FrameAction[] { tiled, CameraOn(1) },
            new FrameAction[] { Move(1, 3) },
            new FrameAction[] { Act<FrameActionScale>(a => { a.id = 1; a.scale = new Vector3(2, 2, 1); }) },
            new FrameAction[] { Act<FrameActionRotate>(a => { a.id = 1; a.rot = Quaternion.Euler(0, 0, 90); }) },
            new FrameAction[] { Act<FrameActionFlip>(a => { a.id = 1; a.flipX = true; }) },
            new FrameAction[] { Act<FrameActionSpriteChange>(a => { a.id = 1; a.sprite = other; }) },
            new FrameAction[] { Act<FrameActionSpriteTint>(a => { a.id = 1; a.color = Color.red; }) },
            new FrameAction[] { Act<FrameActionSpriteVisibility>(a => { a.id = 1; a.visible = false; }) },
            new FrameAction[] { Act<FrameActionSpriteSorting>(a => { a.id = 1; a.sortingLayerID = 2; a.orderInLayer = 5; }) },
            new FrameAction[] { Create(2, Vector3.zero) },
            new FrameAction[] { Act<FrameActionDestroy>(a => a.id = 2) },
            new FrameAction[] { Move(1, 99) }), 0);
        // Recording is off in this build: a recorder in the scene removes itself at Start.
        new GameObject("Recorder").AddComponent<Recorder>();

        // Twenty frames cover all 12 recorded frames.
        EngineHost.RunFrames(20);

        GameObject sprite = Find("1");
        SpriteRenderer renderer = sprite.GetComponent<SpriteRenderer>();
        Near(new Vector3(99, 1, 0), sprite.transform.position);    // the last frame plays too
        Assert.Equal(new Vector2(4, 1), renderer.size);
        Near(new Vector3(2, 2, 1), sprite.transform.localScale);
        // A 90° turn about z maps the right vector to up.
        Near(Vector3.up, sprite.transform.rotation * Vector3.right);
        Assert.True(renderer.flipX);
        Assert.Same(other, renderer.sprite);
        Assert.Equal(Color.red, renderer.color);
        Assert.False(renderer.enabled);
        Assert.Equal(2, renderer.sortingLayerID);
        Assert.Equal(5, renderer.sortingOrder);
        Assert.Null(Find("2"));
        Assert.Null(Find("Recorder"));
        // The replayed sprite got no recorder component either.
        Assert.Null(sprite.GetComponent<RecorderComponent>());

        Camera camera = Camera.main;
        Assert.Same(sprite.transform, camera.GetComponent<FollowTarget>().target);
        Assert.Equal(4f, camera.orthographicSize);                 // CameraSize's size for 1080 lines
        Transform background = Find("Background").transform;
        // The background is parented to the camera and drawn behind, at sorting order -1.
        Assert.Same(camera.transform, background.parent);
        Assert.Equal(-1, background.GetComponent<SpriteRenderer>().sortingOrder);
    }

    [Fact]
    public void SegmentFastForwardsEarlierFramesThenPlaysToItsEnd()
    {
        // The start's solution: the sprite walks right 0.1 a frame, segments 0-20, 20-40, 40-59.
        Recording solution = (Recording)Resources.Load("Replays/Level_1_1", typeof(Recording));
        Replay(solution, 2);

        EngineHost.RunFrame();
        // At 0.1 a frame, x 3 at frame 20 and x 4.9 at frame 39 lie 19 frames of walking apart.
        Assert.Equal(3f, Find("1").transform.position.x, 3);       // frames 0-19 at once, then 20
        EngineHost.RunFrames(40);
        Assert.Equal(4.9f, Find("1").transform.position.x, 3);     // stops before frame 40
    }

    [Fact]
    public void FailedActionIsRetriedWithinItsFrame()
    {
        // The camera target and the child's parent are created later in the same frame.
        Replay(Record(
            new FrameAction[] { CameraOn(1), Create(2, new Vector3(1, 0, 0), 1), Create(1, new Vector3(5, 1, 0)) },
            new FrameAction[0]), 0);

        // One frame is enough: actions that failed earlier in the frame are retried after later
        // ones succeed.
        EngineHost.RunFrame();

        Transform parent = Find("1").transform;
        Assert.Same(parent, Find("2").transform.parent);
        // Local (1, 0, 0) under a parent at (5, 1, 0) gives world (6, 1, 0).
        Near(new Vector3(6, 1, 0), Find("2").transform.position);
        Assert.Same(parent, Camera.main.GetComponent<FollowTarget>().target);
    }

    [Fact]
    public async Task ActionThatAlwaysFailsIsDroppedAndPlaybackGoesOn()
    {
        Replay(Record(
            new FrameAction[] { CameraOn(42), Create(1, new Vector3(2, 1, 0)) },
            new FrameAction[] { Move(1, 7) },
            new FrameAction[0]), 0);

        // Frames run on a worker task, so a hang shows as a timeout instead of blocking the test.
        Task playback = Task.Run(() => EngineHost.RunFrames(3));
        Assert.Same(playback, await Task.WhenAny(playback, Task.Delay(10000)));   // it does not hang

        // The later frame's move still applies after the failing action is dropped.
        Assert.Equal(7f, Find("1").transform.position.x);
        // The camera setup for the missing id 42 added no FollowTarget.
        Assert.Null(Camera.main.GetComponent<FollowTarget>());
    }
}

public class LevelDataToolTests : ToolWorld
{
    /// <summary>One level-data entry: a key, then its values.</summary>
    static List<object> V(params object[] values)
    {
        List<object> entry = new List<object> { "key" };
        entry.AddRange(values);
        return entry;
    }

    /// <summary>
    /// Packs one theory case: component type, expected position, an optional setup before
    /// Deserialize, an optional check after it, and the entries that follow the position.
    /// </summary>
    static object[] Row(Type type, Vector2 at, Action<Component> setup, Action<Component> check, params object[] entries) =>
        new object[] { type, at, setup, check, entries };

    /// <summary>
    /// Static, so the setup and the check use the same three sprites.
    /// </summary>
    static readonly Sprite[] frames = { NewSprite(), NewSprite(), NewSprite() };

    public static IEnumerable<object[]> Entities()
    {
        // The stored point (125, 300) in fiftieths gives 2.5 and 6.
        Vector2 at = new Vector2(2.5f, 6f);
        foreach (Type type in new[] { typeof(Player), typeof(PlayerLogic), typeof(CheckpointController), typeof(FlagPoleController),
                     typeof(BigGoombaController), typeof(ShellGoombaController), typeof(SpikeGoombaController),
                     typeof(RocketGoombaController), typeof(PianoController) })
            yield return Row(type, at, null, null);
        // Blocks are expected 0.3 further along in both x and y.
        yield return Row(typeof(BlockController), at + new Vector2(0.3f, 0.3f), null, null);
        yield return Row(typeof(RoundGoombaController), at, null,
            c => Assert.Equal("7", ((RoundGoombaController)c).activateTrigger), V("7"));
        // Box entries in order: type, payload, trigger1, trigger2; an invisible box is expected to
        // show at alpha 0.3.
        yield return Row(typeof(BoxController), at, null, c =>
        {
            BoxController box = (BoxController)c;
            Assert.Equal(BoxType.Invisibox, box.type);
            Assert.Equal(BoxPayload.Star, box.payloadType);
            Assert.Equal("3", box.trigger1);
            Assert.Equal("4", box.trigger2);
            Assert.Equal(0.3f, box.GetComponent<SpriteRenderer>().color.a, 3);
        }, V((int)BoxType.Invisibox), V((int)BoxPayload.Star), V("3"), V("4"));
        yield return Row(typeof(PortalController), at, null,
            c => Assert.Equal(PortalType.EndLevel, ((PortalController)c).type), V(1));
        // From V(0), V(45), the check expects a 45° turn, which maps the diagonal (1, 1) to
        // straight up.
        yield return Row(typeof(SpikesController), at, null,
            c => Near(new Vector3(0, 1, 0), c.transform.rotation * new Vector3(1, 1, 0).normalized), V(0), V(45));
        // V(250) is 5 units in fiftieths; the second waypoint is expected 5 up.
        yield return Row(typeof(PlatformDeserializer), at, c => c.gameObject.AddComponent<PlatformController>(),
            c => Near(new Vector3(0, 5, 0), c.GetComponent<PlatformController>().localWaypoints[1]), V(250));
        // The stored 2 is expected to select frames[1].
        yield return Row(typeof(DecorationController), at, c =>
        {
            DecorationController decoration = (DecorationController)c;
            decoration.frames = frames;
            decoration.decoration = new GameObject("Decoration", typeof(SpriteRenderer));
            decoration.decoration.transform.parent = c.transform;
        }, c => Assert.Same(frames[1], ((DecorationController)c).decoration.GetComponent<SpriteRenderer>().sprite), V(2));
        // A zone's stored point is its corner: 100 x 50 wide, its centre is half that further.
        foreach (string script in new[] { "EnableVerticalScroll", "SetFollowPosition" })
            yield return Row(typeof(TriggerController), new Vector2(3.5f, 6.5f), null, c =>
            {
                TriggerController trigger = (TriggerController)c;
                // 100 x 50 in fiftieths is a 2 x 1 collider, so its centre lies 1 and 0.5 past the
                // corner (2.5, 6).
                Near(new Vector3(2, 1, 0), trigger.GetComponent<BoxCollider2D>().size);
                Assert.Equal("7", trigger.idString);
                // The two argument dictionaries are expected to merge in order, with the
                // empty-named entry dropped.
                Assert.Equal(new[] { "speed", "delay" }, trigger.argumentNames);
                Assert.Equal(new[] { "2", "3" }, trigger.argumentValues);
                // SetFollowPosition keeps its bare name, while the other script gains the SA1.
                // prefix.
                Assert.Equal(script == "SetFollowPosition" ? script : "SA1." + script, trigger.script);
                Assert.Equal(SA1.CollisionType.Player, trigger.collisionType);
            }, V(100, 50), V("7"), new Dictionary<string, object> { { "speed", 2 }, { "", 1 } }, V(script),
               V((int)SA1.CollisionType.Player), new Dictionary<string, object> { { "delay", 3 } });
    }

    [Theory]
    [MemberData(nameof(Entities))]
    public void DeserializePlacesEntityAtFiftiethsAndSetsItUp(Type type, Vector2 at, Action<Component> setup, Action<Component> check, object[] entries)
    {
        // A prefab instance as the level loader has it, before it is activated.
        GameObject go = new GameObject(type.Name);
        // Made inactive before components are added, so their Awake waits until activation.
        go.SetActive(false);
        go.AddComponent<SpriteRenderer>().sprite = Scenes.Blank();
        go.AddComponent<BoxCollider2D>();
        // PlayerLogic gets its CharacterController2D, added before it.
        if (type == typeof(PlayerLogic)) go.AddComponent<CharacterController2D>();
        Component entity = go.AddComponent(type);
        setup?.Invoke(entity);
        // Type name, id, then the position entry in fiftieths; the case's entries follow.
        List<object> data = new List<object> { type.Name, "id", V(125, 300) };
        data.AddRange(entries);

        ((IDeserializable)entity).Deserialize(data);

        Near(at, go.transform.position);
        check?.Invoke(entity);
    }

    [Fact]
    public void DeserializedEntitiesArmTheTriggerOfTheirId()
    {
        PlayLevel();
        List<object> Data(params object[] entries)
        {
            List<object> data = new List<object> { "entity", "id", V(400, 25) };
            data.AddRange(entries);
            return data;
        }
        GameObject zone = Scenes.Box("Zone", Vector2.zero, Vector2.one, "Untagged", "Trigger");
        TriggerController trigger = zone.AddComponent<TriggerController>();
        trigger.entities = new List<GameObject>();
        // Zone id 7 with the ActivateEntities script, sized 50 x 50, which is 1 x 1 unit.
        trigger.Deserialize(Data(V(50, 50), V("7"), new Dictionary<string, object>(), V("ActivateEntities"), V((int)SA1.CollisionType.Player)));
        List<ICanArmTriggers> armed = new List<ICanArmTriggers>();
        BoxController Box(string triggerId)
        {
            BoxController box = Scenes.Box("Box", Vector2.zero, Vector2.one, "Box", "Ground").AddComponent<BoxController>();
            box.Deserialize(Data(V((int)BoxType.Invisibox), V((int)BoxPayload.Coin), V(triggerId), V("")));
            armed.Add(box);
            return box;
        }
        // Only this box names trigger 7; the next names 8 and must stay out.
        BoxController linked = Box("7");
        Box("8");
        GameObject goombaObject = Scenes.Box("Goomba", Vector2.zero, Vector2.one, "Enemy", "Enemy");
        goombaObject.AddComponent<Controller2D>();
        RoundGoombaController goomba = goombaObject.AddComponent<RoundGoombaController>();
        goomba.Deserialize(Data(V("7")));
        armed.Add(goomba);

        // All three arm their triggers before the frame runs.
        armed.ForEach(entity => entity.ArmTriggers());
        EngineHost.RunFrame();

        // Only the id-7 box and the goomba join, in the order they armed.
        Assert.Equal(new[] { linked.gameObject, goombaObject }, trigger.entities);
        Assert.False(linked.GetComponent<SpriteRenderer>().enabled);  // the type set before Start hides it
    }
}

public class EditorToolTests : ToolWorld
{
    [Fact]
    public void CreateAssetsWritesOnePngThumbnailPerObject()
    {
        // The project's Assets/Sprites/Covers folder, made here if the test folder lacks it.
        string sprites = Path.Combine(Application.dataPath, "Sprites"), folder = Path.Combine(sprites, "Covers");
        // made records the topmost folder this test creates: Sprites if it was missing, else
        // Covers if that was missing, else null, so cleanup deletes only that.
        string made = Directory.Exists(sprites) ? Directory.Exists(folder) ? null : folder : sprites;
        Directory.CreateDirectory(folder);
        GameObject camera = new GameObject("Main Camera") { tag = "MainCamera" };
        // The main camera draws into a 64x32 render target.
        camera.AddComponent<Camera>().targetTexture = new RenderTexture(64, 32, 24);
        CreateAssets tool = new GameObject("Thumbnails").AddComponent<CreateAssets>();
        string[] names = { "Cover_ToolTest_A", "Cover_ToolTest_B" };
        tool.thumbnails = Array.ConvertAll(names, n => Scenes.Box(n, Vector2.zero, Vector2.one, "Untagged", "Default"));
        try
        {
            tool.Generate();

            foreach (string name in names)
            {
                Assert.True(File.Exists(Path.Combine(folder, name + ".png")));
            }
            // Each thumbnail object is left inactive after generating.
            Assert.All(tool.thumbnails, go => Assert.False(go.activeSelf));
        }
        finally
        {
            // Runs even on failure, removing the written files and any folder this test made.
            foreach (string name in names) File.Delete(Path.Combine(folder, name + ".png"));
            if (made != null) Directory.Delete(made, true);
        }
    }

    [Fact]
    public void FireChainGenerateRebuildsTheChainAndItsCollider()
    {
        GameObject fireball = EngineHost.CreatePrefab("Prefabs/Fireball");
        fireball.AddComponent<SpriteRenderer>().sprite = Scenes.Blank();
        GameObject chainObject = Scenes.Box("FireChain", new Vector2(3, 2), new Vector2(0.3f, 0.3f), "Enemy", "Trigger");
        new GameObject("OldBall").transform.parent = chainObject.transform;
        FireChainController chain = chainObject.AddComponent<FireChainController>();
        chain.fireball = fireball;

        chain.Generate();

        // Generate replaced the old child with four balls.
        Assert.Equal(4, chainObject.transform.childCount);
        float[] xs = { 0f, 0.3f, 0.65f, 1f };
        for (int i = 0; i < 4; i++)
        {
            Transform ball = chainObject.transform.GetChild(i);
            Near(new Vector3(xs[i], 0, 0), ball.localPosition);
            Assert.NotNull(ball.GetComponent<SpriteRenderer>());
        }
        Assert.Null(Find("OldBall"));
        BoxCollider2D collider = chainObject.GetComponent<BoxCollider2D>();
        Near(new Vector2(1.3f, 0.3f), collider.size);
        Near(new Vector2(0.5f, 0), collider.offset);
    }

    [Fact]
    public void RegeneratorRefreshTellsWhetherTheInfoChanged()
    {
        GroundGenerator generator = new GameObject("Ground").AddComponent<GroundGenerator>();
        GroundGeneratorInfo info = new GroundGeneratorInfo { width = 3, height = 1 };
        GroundGeneratorResult result = null;

        // true on the first call, since there is no earlier result.
        Assert.True(Regenerator<GroundGeneratorInfo>.Refresh(generator, ref result, info));
        // The same info again gives false.
        Assert.False(Regenerator<GroundGeneratorInfo>.Refresh(generator, ref result, info));
        info.width = 4;                                            // the result kept a copy
        Assert.True(Regenerator<GroundGeneratorInfo>.Refresh(generator, ref result, info));
        GroundGeneratorResult first = result;
        GroundGenerator duplicate = new GameObject("Ground").AddComponent<GroundGenerator>();
        // A different generator counts as a change even with equal info, and it gets a new result
        // object.
        Assert.True(Regenerator<GroundGeneratorInfo>.Refresh(duplicate, ref result, info));
        Assert.NotSame(first, result);
    }
}

public class DemoCharacterToolTests : ToolWorld
{
    /// <summary>
    /// Scenes.Box supplies the 0.8 x 1 collider; the Animator and CharacterController2D are added
    /// before PlayerLogic.
    /// </summary>
    static PlayerLogic Character(Vector2 at)
    {
        GameObject go = Scenes.Box("Demo", at, new Vector2(0.8f, 1), "Player", "Player");
        go.AddComponent<Animator>();
        go.AddComponent<CharacterController2D>();
        return go.AddComponent<PlayerLogic>();
    }

    [Fact]
    public void PlayerLogicLandsAndMovesWithTheArrowKeys()
    {
        // The ground is centred at y -1 and 2 tall, so its top is at y 0 and a 1-tall body rests
        // at 0.5.
        Scenes.Box("Ground", new Vector2(0, -1), new Vector2(40, 2), "Ground", "Ground");
        PlayerLogic character = Character(new Vector2(0, 3));
        Transform body = character.transform;

        EngineHost.RunFrames(60);
        Assert.Equal(0.5f, body.position.y, 3);
        Assert.True(character.GetComponent<CharacterController2D>().isGrounded);

        EngineHost.SetKeys(KeyCode.RightArrow);
        EngineHost.RunFrames(30);
        Assert.InRange(body.position.x, 3f, 4f);                   // up to 8 units a second
        EngineHost.SetKeys(KeyCode.LeftArrow);
        EngineHost.RunFrames(30);
        Assert.True(body.localScale.x < 0);                        // faces left
        Assert.True(body.position.x < 3f);
        EngineHost.SetKeys(KeyCode.UpArrow);
        EngineHost.RunFrames(20);
        Assert.True(body.position.y > 2.5f);                       // jumps about jumpHeight
        EngineHost.SetKeys();
        EngineHost.RunFrames(60);
        Assert.Equal(0.5f, body.position.y, 3);
    }

    [Fact]
    public void PlayerLogicDropsThroughOneWayGroundWithDown()
    {
        Scenes.Box("Ground", new Vector2(0, -1), new Vector2(40, 2), "Ground", "Ground");
        // A ledge 0.2 thick at y 2 has its top at 2.1, so standing on it gives 2.6.
        Scenes.Box("Ledge", new Vector2(-3, 2), new Vector2(2, 0.2f), "OneWayGround", "Ground");
        PlayerLogic character = Character(new Vector2(-3, 4));
        Transform body = character.transform;

        EngineHost.RunFrames(60);
        Assert.Equal(2.6f, body.position.y, 2);
        // Holding Down passes through the one-way ledge to the ground below.
        EngineHost.SetKeys(KeyCode.DownArrow);
        EngineHost.RunFrames(60);
        Assert.Equal(0.5f, body.position.y, 2);
    }
}

public class SmallBehaviourToolTests : ToolWorld
{
    /// <summary>
    /// Starts inactive, so the test sees whether the portal turns it on.
    /// </summary>
    static ParticleSystem Particles(string name, Transform parent)
    {
        GameObject go = new GameObject(name);
        go.transform.parent = parent;
        go.SetActive(false);
        return go.AddComponent<ParticleSystem>();
    }

    static GameObject Zone(string name, Vector2 at)
    {
        GameObject go = Scenes.Box(name, at, new Vector2(0.3f, 0.3f), "Untagged", "Trigger");
        go.GetComponent<BoxCollider2D>().isTrigger = true;
        return go;
    }

    [Fact]
    public void TriggerZonesReactWhileThePlayerIsInside()
    {
        Player player = PlayLevel();
        // Both portals and the fire zone overlap the player standing at the start.
        PortalController start = Zone("StartPortal", new Vector2(0.8f, 0.8f)).AddComponent<PortalController>();
        PortalController end = Zone("EndPortal", new Vector2(0.8f, 0.8f)).AddComponent<PortalController>();
        end.type = PortalType.EndLevel;
        foreach (PortalController portal in new[] { start, end })
        {
            portal.warpInGlow = Particles("InGlow", portal.transform);
            portal.warpInParticles = Particles("InParticles", portal.transform);
            portal.warpOutGlow = Particles("OutGlow", portal.transform);
            portal.warpOutParticles = Particles("OutParticles", portal.transform);
        }
        firetrigger fire = Zone("FireTrigger", new Vector2(1.2f, 0.3f)).AddComponent<firetrigger>();
        fire.flame = new GameObject("Flame");

        // A start portal lights its warp-in effects, an end portal its warp-out ones, and the fire
        // trigger shows its flame.
        EngineHost.RunFrame();
        Assert.True(start.warpInGlow.gameObject.activeSelf && start.warpInParticles.gameObject.activeSelf);
        Assert.False(start.warpOutGlow.gameObject.activeSelf);
        Assert.True(end.warpOutGlow.gameObject.activeSelf && end.warpOutParticles.gameObject.activeSelf);
        Assert.False(end.warpInGlow.gameObject.activeSelf);
        Assert.True(fire.flame.activeSelf);

        // Moving the player out of every zone turns all of them off on the next frame.
        player.transform.position = new Vector3(8, 0.5f, 0);
        EngineHost.RunFrame();
        Assert.False(start.warpInGlow.gameObject.activeSelf || start.warpInParticles.gameObject.activeSelf);
        Assert.False(end.warpOutGlow.gameObject.activeSelf || end.warpOutParticles.gameObject.activeSelf);
        Assert.False(fire.flame.activeSelf);
    }

    [Fact]
    public void ArrowCutsTheRopeInItsFlight()
    {
        PlayLevel();
        // A RopeSegment-tagged box at x 5 and a plain trigger at 5.5, both in the arrow's path.
        Scenes.Box("RopeSegment", new Vector2(5, 4.5f), new Vector2(0.2f, 3), "RopeSegment", "Trigger");
        Scenes.Box("Sign", new Vector2(5.5f, 4.5f), new Vector2(0.2f, 3), "Untagged", "Trigger");
        GameObject arrow = Zone("Arrow", new Vector2(3, 3));
        arrow.AddComponent<Rigidbody2D>();
        arrow.AddComponent<ArrowController>().cutRope = true;

        EngineHost.RunFrames(20);

        Assert.Null(Find("RopeSegment"));
        // Only the rope tag is cut; the sign survives.
        Assert.NotNull(Find("Sign"));
        Assert.True(arrow.transform.position.x > 5.5f);            // flies on at its launch velocity
    }

    [Fact]
    public void PianoAndTreeBreakIntoTheirPieces()
    {
        PlayLevel();
        // The piano's parent, which the broken pieces are expected to end up under.
        GameObject level = new GameObject("Level");
        GameObject pianoObject = Scenes.Box("Piano", new Vector2(8, 3), new Vector2(2, 1), "Untagged", "Ground", level.transform);
        // Kinematic, so gravity does not move it before StartFalling.
        pianoObject.AddComponent<Rigidbody2D>().isKinematic = true;
        PianoController piano = pianoObject.AddComponent<PianoController>();
        GameObject Part(string name, Transform parent)
        {
            GameObject part = new GameObject(name);
            part.transform.parent = parent;
            part.SetActive(false);
            return part;
        }
        piano.pianoPart1 = Part("PianoPart1", pianoObject.transform).transform;
        piano.pianoPart1.gameObject.AddComponent<Rigidbody2D>();
        piano.pianoPart2 = Part("PianoPart2", pianoObject.transform).transform;
        piano.dust = Part("Dust", pianoObject.transform).AddComponent<ParticleSystem>();
        DecorationController tree = new GameObject("Tree").AddComponent<DecorationController>();
        tree.decoration = Part("Whole", tree.transform);
        tree.decoration.SetActive(true);
        tree.tree_base = Part("Base", tree.transform);
        tree.tree_top = Part("Top", tree.transform);

        EngineHost.RunFrames(30);
        Assert.Equal(3f, pianoObject.transform.position.y);        // hangs until it starts falling
        piano.StartFalling();
        tree.CutTree();
        EngineHost.RunFrames(60);

        Assert.Null(Find("Piano"));
        foreach (string name in new[] { "PianoPart1", "PianoPart2", "Dust" })
            Assert.Same(level.transform, Find(name).transform.parent);
        // The first piano part is expected to end above the piano's starting height.
        Assert.True(Find("PianoPart1").transform.position.y > 3);  // thrown up
        Assert.Null(Find("Whole"));
        // The whole tree is gone, and its base and top are shown instead.
        Assert.True(tree.tree_base.activeSelf && tree.tree_top.activeSelf);
    }

    [Fact]
    public void TimedBehavioursRotateReenableAndShowFps()
    {
        PlayLevel();
        RotateObject spinner = new GameObject("Spinner").AddComponent<RotateObject>();
        // 90° a second about z.
        spinner.axisSpeed = new Vector3(0, 0, 90);
        GameObject goomba = (GameObject)UnityEngine.Object.Instantiate(
            Resources.Load("Prefabs/SA_1/RoundGoomba", typeof(GameObject)), new Vector3(8, 0.5f, 0), Quaternion.identity);
        GameObject fps = new GameObject("FPS", typeof(Text));
        fps.AddComponent<DisplayFPS>();
        InputManager input = new GameObject("Input").AddComponent<InputManager>();

        EngineHost.RunFrames(60);                                  // one second
        // After 60 frames the spinner has turned 90°, mapping right to up.
        Near(Vector3.up, spinner.transform.rotation * Vector3.right);
        Assert.False(goomba.GetComponent<RoundGoombaController>().enabled);
        Assert.False(fps.activeSelf);                              // hidden until something shows it
        EngineHost.RunFrames(70);
        // The goomba prefab stays disabled through the first second and is enabled by frame 130.
        Assert.True(goomba.GetComponent<RoundGoombaController>().enabled);

        fps.SetActive(true);
        EngineHost.RunFrame();
        // At 60 frames a second, the display reads 60.
        Assert.Equal("60", fps.GetComponent<Text>().text);

        // Console output is captured with EngineHost.quiet off, and both are restored in finally
        // even if the call throws.
        TextWriter console = Console.Out;
        StringWriter log = new StringWriter();
        EngineHost.quiet = false;
        Console.SetOut(log);
        try { input.ButtonPressed("jump pressed"); }
        finally { Console.SetOut(console); EngineHost.quiet = true; }
        Assert.Contains("jump pressed", log.ToString());
    }
}
