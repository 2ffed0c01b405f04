/*
 * Plays the start level frame by frame through EngineHost, driving the player with simulated arrow
 * keys or the on-screen buttons. It checks running and jumping, the camera, question boxes, bricks
 * and ground, super mode, the level end, pipes and camera modes. Each test starts from PlayLevel
 * and adds the objects its case needs with the static builders (Solid, Zone, QBox, Tile, Brick and
 * so on). It then advances frames and asserts on positions, lives, the active scene and saved
 * progress. Keys are set before frames run and cleared after them, so each helper hands the next
 * step a keyboard with nothing held.
 */
using System.Collections.Generic;
using System.Linq;
using SA1;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>
/// Jobs 4, 7, 8, 11, 13 and 17, played in the start's level (ground -2..12 and 16..60 with its top
/// at y 0, the player at x 1, a coin box at 5..6 x 2.5..3.5, a flag pole at x 40, the end trigger
/// at x 44); what else a case needs is built there as a scene would.
/// </summary>
public class PlayTests : World
{
    /// <summary>
    /// Short aliases for the arrow keys: Up jumps and Down enters a pipe in these tests.
    /// </summary>
    const KeyCode Left = KeyCode.LeftArrow, Right = KeyCode.RightArrow, Up = KeyCode.UpArrow, Down = KeyCode.DownArrow;

    static float CameraX => Camera.main.transform.position.x;
    /// <summary>
    /// Half the visible width in world units: an orthographic camera shows orthographicSize above
    /// and below its centre, and aspect scales that to the horizontal, so the left screen edge is
    /// CameraX minus this.
    /// </summary>
    static float HalfView => Camera.main.orthographicSize * Camera.main.aspect;
    /// <summary>
    /// Lives of the current save slot; the start level begins at 5, and several tests detect a
    /// death by this dropping by one.
    /// </summary>
    static int Lives => GameState.instance.currentSlot.lives;

    /// <summary>
    /// Holds the keys for the given number of frames, then clears them with an empty SetKeys call
    /// so later steps start with no key down.
    /// </summary>
    static void Hold(int frames, params KeyCode[] keys)
    {
        EngineHost.SetKeys(keys);
        EngineHost.RunFrames(frames);
        EngineHost.SetKeys();
    }

    // The highest y the player reaches in these frames holding the keys, then one frame without.
    static float Apex(Player player, int frames, params KeyCode[] keys)
    {
        EngineHost.SetKeys(keys);
        // Starts below any reachable height so the first frame's y always replaces it.
        float top = float.MinValue;
        for (int i = 0; i < frames; i++)
        {
            EngineHost.RunFrame();
            top = Mathf.Max(top, player.transform.position.y);
        }
        EngineHost.SetKeys();
        EngineHost.RunFrame();
        return top;
    }

    /// <summary>
    /// The default y of 0.5 is where the player rests on ground whose top is at y 0, as the landing
    /// asserts show.
    /// </summary>
    static void Put(Player player, float x, float y = 0.5f) => player.transform.position = new Vector3(x, y, 0);

    /// <summary>
    /// A box centred on (x, y) on the Ground layer; callers vary only its size and tag.
    /// </summary>
    static GameObject Solid(string name, float x, float y, float w = 1, float h = 1, string tag = "Ground")
        => Scenes.Box(name, new Vector2(x, y), new Vector2(w, h), tag, "Ground");

    /// <summary>
    /// Same centred geometry as Solid, but on the Trigger layer with isTrigger set, so the player
    /// passes through and only overlap events fire.
    /// </summary>
    static GameObject Zone(string name, float x, float y, float w, float h)
    {
        GameObject go = Scenes.Box(name, new Vector2(x, y), new Vector2(w, h), "Untagged", "Trigger");
        go.GetComponent<BoxCollider2D>().isTrigger = true;
        return go;
    }

    static TriggerController ScriptZone(float x, float y, string script, params GameObject[] entities)
    {
        // A 1 by 2 zone; with y 1, as most callers pass, it spans y 0 to 2 and so catches a player
        // walking on the ground.
        TriggerController zone = Zone("Zone", x, y, 1, 2).AddComponent<TriggerController>();
        zone.script = script;
        zone.collisionType = SA1.CollisionType.Player;
        // The listed objects are what the zone's script acts on, such as the bricks made to fall
        // or the boxes made breakable.
        zone.entities = entities.ToList();
        return zone;
    }

    // A question box set up as the start's one: its position is its lower left corner.
    static BoxController QBox(float x, float y, BoxType type, BoxPayload payload = BoxPayload.Coin)
    {
        GameObject go = Solid("QBox", x, y, 1, 1, "Box");
        // Shifting the 1x1 collider by half its size moves it from centred on the position to
        // lying up and right of it, so QBox(8, 2.5) covers x 8..9 and y 2.5..3.5.
        go.GetComponent<BoxCollider2D>().offset = new Vector2(0.5f, 0.5f);
        BoxController box = go.AddComponent<BoxController>();
        box.type = type;
        box.payloadType = payload;
        // Both trigger ids are empty, so the box names no trigger zone.
        box.trigger1 = box.trigger2 = string.Empty;
        // All three state sprites share one blank sprite; the tests read box state from type and
        // renderer flags, not from which sprite shows.
        box.normalSprite = box.emptySprite = box.brickedSprite = Scenes.Blank();
        return box;
    }

    /// <summary>
    /// The default y of -0.5 puts a 1x1 tile with its top at y 0, level with the start's ground.
    /// </summary>
    static GroundTileController Tile(float x, float y = -0.5f)
    {
        GroundTileController tile = Solid("Tile", x, y).AddComponent<GroundTileController>();
        tile.breakSound = Scenes.Clip();
        return tile;
    }

    static GameObject Brick(float x, float y)
    {
        GameObject brick = Solid("Brick", x, y, 1, 1, "Brick");
        brick.AddComponent<BrickController>().breakSound = Scenes.Clip();
        return brick;
    }

    static RedMushroomController Mushroom(float x, int direction)
    {
        // Loads the red mushroom prefab from Resources and spawns it at y 0.45, the height the
        // super-mode test shows it resting at on the ground.
        Object prefab = Resources.Load("Prefabs/SA_1/RedMushroom", typeof(GameObject));
        var mushroom = ((GameObject)Object.Instantiate(prefab, new Vector3(x, 0.45f, 0), Quaternion.identity)).GetComponent<RedMushroomController>();
        mushroom.direction = direction;
        return mushroom;
    }

    /// <summary>
    /// Runs frames until the object is destroyed or max frames pass. Unity's bool conversion on
    /// Object is false once the object is destroyed, so callers then Assert.False(obj) to tell
    /// which of the two ended the loop.
    /// </summary>
    static void RunUntilGone(Object obj, int max = 120)
    {
        for (int i = 0; i < max && obj; i++)
        {
            EngineHost.RunFrame();
        }
    }

    /// <summary>
    /// Advances at most max frames until the named scene is active and reports whether it got
    /// there; a false result with a small max proves a load has not happened yet.
    /// </summary>
    static bool RunUntilScene(string scene, int max = 400)
    {
        for (int i = 0; i < max && SceneManager.GetActiveScene().name != scene; i++)
        {
            EngineHost.RunFrame();
        }
        return SceneManager.GetActiveScene().name == scene;
    }

    /// <summary>
    /// Counts spawned coins by instance name, since Instantiate appends (Clone) to a prefab's name.
    /// </summary>
    static int Coins() => Object.FindObjectsOfType<Transform>().Count(t => t.name == "Coin(Clone)");

    /// <summary>
    /// FindObjectsOfType skips inactive objects, so this counts only the parts that are active at
    /// the moment.
    /// </summary>
    static int ActiveParts() => Object.FindObjectsOfType<BrickPartController>().Length;

    static int SavedLevel()
    {
        // LoadSaveData runs before slot 0 is read, so the check sees the stored progress rather
        // than only the slot in memory.
        GameState.instance.LoadSaveData();
        return GameState.instance.gameData.saveSlots[0].level;
    }

    /// <summary>
    /// A 32x32 texture at 16 pixels per unit makes a 2x2-unit sprite, matching the 2x2 collider
    /// asserted for super bodies.
    /// </summary>
    static Sprite Big() => Sprite.Create(new Texture2D(32, 32), new Rect(0, 0, 32, 32), new Vector2(0.5f, 0.5f), 16);

    // ---- job 4: run and jump

    [Fact]
    public void RunAndJump_PlayerRunsJumpsLandsAndCameraFollows()
    {
        Player player = PlayLevel();
        float startCamera = CameraX;
        // a held jump rises maxJumpHeight (4 units), less what whole frames lose
        Assert.InRange(Apex(player, 60, Up), 4.25f, 4.5f);
        // Back on the ground after the 60 held frames plus the released frame in Apex.
        Assert.Equal(0.5f, player.transform.position.y, 2);

        // At 60 frames a second, 110 frames is under two seconds; ending past x 9 from the start
        // at x 1 needs more than 8 units of run.
        Hold(110, Right);
        float x = player.transform.position.x;
        Assert.True(x > 9f, "ran to " + x);
        Assert.Equal(0.5f, player.transform.position.y, 2);
        Assert.True(CameraX > startCamera);
        // While following forward, the camera centres on the player's x.
        Assert.Equal(x, CameraX, 2);
    }

    [Fact]
    public void RunAndJump_WallsStopPlayer_CameraNeverScrollsBack_OnScreenButtons()
    {
        Player player = PlayLevel();
        // the left screen edge is a wall
        Hold(60, Left);
        // The player's left side (x minus its 0.4 half-width) must not pass the view's left edge;
        // 0.05 is slack.
        Assert.True(player.transform.position.x - 0.4f >= CameraX - HalfView - 0.05f);

        // so is a plain block, run into with the on-screen button
        GameObject block = Solid("Block", 8.5f, 0.5f, 1, 1, "Block");
        block.AddComponent<BlockController>();
        UIGameSceneController ui = UIGameSceneController.instance;
        ui.InputRight(true);
        EngineHost.RunFrames(150);
        ui.InputRight(false);
        // The block's left face is at x 8, and the player's 0.4 half-width stops it at 7.6.
        Assert.Equal(7.6f, player.transform.position.x, 1);
        // Running into a plain block costs no life.
        Assert.Equal(5, Lives);

        // the camera never goes back when the player does
        Object.Destroy(block);
        Hold(40, Right);
        // Walks left while checking every frame that CameraX never drops below its last value.
        EngineHost.SetKeys(Left);
        float far = CameraX;
        for (int i = 0; i < 60; i++)
        {
            EngineHost.RunFrame();
            Assert.True(CameraX >= far, "camera went back to " + CameraX);
            far = CameraX;
        }
        EngineHost.SetKeys();
        // The player ended more than a unit left of where the camera stayed, so the camera really
        // did not follow back.
        Assert.True(player.transform.position.x < far - 1f);

        // the up button jumps once while held; released early it gives a lower jump
        Put(player, far);
        // A few frames let the player settle on the ground before the button goes down.
        EngineHost.RunFrames(5);
        ui.InputUp(true);
        // Apex gets no keys here, so only the held on-screen Up button drives this jump.
        float top = Apex(player, 60);
        Assert.True(top > 2f, "button jump " + top);
        Assert.Equal(0.5f, player.transform.position.y, 2);
        ui.InputUp(false);
        EngineHost.RunFrame();
        // After a release and one frame, a fresh press held for only 2 frames must peak at least
        // half a unit lower than the full jump.
        ui.InputUp(true);
        EngineHost.RunFrames(2);
        ui.InputUp(false);
        Assert.True(Apex(player, 60) < top - 0.5f);
    }

    // ---- job 7: question boxes

    [Fact]
    public void QuestionBox_ReleasesOnce_InvisibleAndCantTouch_BreakableEmptyShatters()
    {
        Player player = PlayLevel();
        // The start level's own coin box at 5..6 x 2.5..3.5.
        BoxController box = GameObject.Find("Box").GetComponent<BoxController>();
        // An invisible box on the ground in the player's path, covering x 2..3 and y 0..1.
        BoxController hidden = QBox(2, 0, BoxType.Invisibox);
        BoxController invisible = QBox(8, 2.5f, BoxType.Invisibox);
        BoxController cantTouch = QBox(10.5f, 2.5f, BoxType.CantTouch);
        // A Normal box on the ground at 7..8, used at the end to show that a full box holds when
        // breakable.
        BoxController full = QBox(7, 0, BoxType.Normal);
        // One frame lets the boxes initialise before the invisible box's renderer is checked.
        EngineHost.RunFrame();
        Assert.False(invisible.GetComponent<SpriteRenderer>().enabled);

        // an invisible box does not stop the player from the side
        Hold(55, Right);
        Hold(20, Up);
        Hold(30);
        // Past x 4, the player went through the low invisible box at x 2..3 instead of stopping at
        // its side, and that box stays unrevealed.
        Assert.True(player.transform.position.x > 4f);
        Assert.Equal(BoxType.Invisibox, hidden.type);
        // One coin so far, from the start box hit by the jump during the run.
        Assert.Equal(1, Coins());

        // an emptied box gives nothing more
        Put(player, 5.5f);
        Apex(player, 60, Up);
        Assert.Equal(1, Coins());

        // hit from below, an invisible box shows, turns empty and gives its coin
        Put(player, 8.5f);
        Apex(player, 60, Up);
        SpriteRenderer sprite = invisible.GetComponent<SpriteRenderer>();
        Assert.True(sprite.enabled);
        Assert.Equal(1f, sprite.color.a);
        Assert.Equal(BoxType.Empty, invisible.type);
        Assert.Equal(2, Coins());

        // a can't-touch box moves out of reach and gives nothing
        Put(player, 11f);
        float top = Apex(player, 30, Up);
        Assert.True(top > 2.2f, "stopped at " + top);
        // The box ends more than half a unit above the jump's peak, out of reach.
        Assert.True(cantTouch.transform.position.y > top + 0.5f);
        Assert.Equal(2, Coins());

        // made breakable, an empty box shatters when landed on; a full one holds
        ScriptZone(5.5f, 4.5f, "SA1.BreakableBox", box.gameObject, full.gameObject);
        Put(player, 5.5f, 4.5f);
        RunUntilGone(box, 30);
        Assert.False(box);
        // The emptied box shatters into 4 parts.
        Assert.Equal(4, ActiveParts());
        EngineHost.RunFrames(60);
        // With the box gone, the player falls through to the ground.
        Assert.Equal(0.5f, player.transform.position.y, 2);
        // Dropped onto the full box at 7..8, whose top is at y 1, so standing on it gives y 1.5.
        Put(player, 7.5f, 2.5f);
        EngineHost.RunFrames(30);
        Assert.True(full && full.breakable);
        Assert.Equal(1.5f, player.transform.position.y, 2);
    }

    [Theory]
    [InlineData(BoxPayload.RoundGoomba, "RoundGoomba")]
    [InlineData(BoxPayload.ShellGoomba, "ShellGoomba")]
    [InlineData(BoxPayload.SpikeGoomba, "SpikeGoomba")]
    [InlineData(BoxPayload.Starman, "Starman")]
    [InlineData(BoxPayload.FireFlower, "FireFlower")]
    [InlineData(BoxPayload.OnePurpleMushroom, "PurpleMushroom")]
    [InlineData(BoxPayload.Grabby, "Grabby")]
    public void QuestionBox_PayloadRisesOutOfTheBoxAndStopsRising(BoxPayload payload, string name)
    {
        Player player = PlayLevel();
        // Only the payload changes; the box and its place stay the start's.
        GameObject.Find("Box").GetComponent<BoxController>().payloadType = payload;
        Put(player, 5.5f);
        Apex(player, 20, Up);
        Transform spawned = GameObject.Find(name + "(Clone)").transform;
        float top = float.MinValue;
        // Tracks the highest bottom edge of the spawned collider, stopping early if the object is
        // destroyed.
        for (int i = 0; i < 120 && spawned; i++)
        {
            EngineHost.RunFrame();
            top = Mathf.Max(top, spawned.GetComponent<Collider2D>().bounds.min.y);
        }
        // Its bottom peaks between 3.5, the box top, and 4: it rises onto the box and no higher.
        Assert.InRange(top, 3.5f, 4f);
        // all but the fire flower walk off along the box
        Assert.Equal(payload != BoxPayload.FireFlower, Mathf.Abs(spawned.position.x - 5.5f) > 0.5f);
    }

    // ---- job 8: bricks, blocks and ground

    [Fact]
    public void Brick_BreaksOnTouchIntoPooledParts()
    {
        Player player = PlayLevel();
        // A brick standing on the ground at x 4..5, right in the player's way.
        GameObject brick = Brick(4.5f, 0.5f);
        brick.GetComponent<BrickController>().breaksOnTouch = true;
        EngineHost.SetKeys(Right);
        RunUntilGone(brick);
        Assert.False(brick);
        Assert.Equal(4, ActiveParts());
        // The way is clear: the player passes x 5, where the brick stood.
        Hold(30, Right);
        Assert.True(player.transform.position.x > 5f);
    }

    [Fact]
    public void Bricks_BumpFromBelow_FallingBricksKillAndBreak_SpikedBlockKills()
    {
        Player player = PlayLevel();
        // A brick at 3..4 x 2.5..3.5, just above the player's jump.
        GameObject bumped = Brick(3.5f, 3);
        Put(player, 3.5f);
        EngineHost.SetKeys(Up);
        float high = 0;
        for (int i = 0; i < 20; i++)
        {
            EngineHost.RunFrame();
            high = Mathf.Max(high, bumped.transform.position.y);
        }
        EngineHost.SetKeys();
        EngineHost.RunFrames(20);
        // The bump lifts the brick by at most 0.15, and it settles back at 3 within the next 20
        // frames.
        Assert.Equal(3.15f, high, 3);
        Assert.Equal(3f, bumped.transform.position.y, 3);

        // made to fall, one brick breaks on the ground and the other kills the player below
        GameObject onGround = Brick(9.5f, 4);
        // The zone surrounds the standing player at x 3.5, so it fires at once.
        ScriptZone(3.5f, 1, "SA1.MakeBricksFall", onGround, bumped);
        EngineHost.RunFrames(20);
        Assert.True(onGround.transform.position.y < 3.5f);
        // The ground brick has started falling while the player still lives.
        Assert.Equal(5, Lives);
        RunUntilGone(onGround);
        Assert.False(onGround);
        Assert.True(ActiveParts() >= 4);
        // The bumped brick fell on the player below it and cost one life.
        Assert.Equal(4, Lives);

        // a spiked block kills and shows its spikes, and a super body does not break it
        UIGameSceneController.instance.RestartBtnPressed();
        EngineHost.RunFrames(2);
        BlockController spiked = Solid("Block", 4.5f, 0.5f, 1, 1, "Block").AddComponent<BlockController>();
        spiked.spiked = true;
        spiked.spikedSprite = Big();
        spiked.canBreakBySuper = false;
        Hold(80, Right);
        Assert.Equal(3, Lives);
        // The Big sprite, unlike the blank default, shows that the spiked sprite was swapped in.
        Assert.Same(spiked.spikedSprite, spiked.GetComponent<SpriteRenderer>().sprite);
        // With canBreakBySuper false, the direct Break call is expected to leave the block
        // standing.
        spiked.Break();
        EngineHost.RunFrame();
        Assert.True(spiked);
    }

    [Fact]
    public void FallingGround_DropsWithItsRider_UntilTheRiderJumps()
    {
        Player player = PlayLevel();
        // A 4-wide floor centred at 14 fills the ground's gap from 12 to 16.
        GameObject floor = Solid("FallingGround", 14, -0.5f, 4, 1, "FallingGround");
        GroundController ground = floor.AddComponent<GroundController>();
        ground.fallsWhenTouched = true;
        // fallDT 0.5 is half a second, or 30 frames at 60 a second: the floor is still in place
        // after 20 frames and has moved after 50.
        ground.fallDT = 0.5f;
        Put(player, 13.5f);
        EngineHost.RunFrames(20);
        Assert.Equal(-0.5f, floor.transform.position.y, 3);
        EngineHost.RunFrames(30);
        Assert.True(floor.transform.position.y < -0.7f);
        // The rider stays on top: its y tracks the floor's y plus 1 (the floor's 0.5 half-height
        // plus the player's 0.5).
        Assert.Equal(floor.transform.position.y + 1f, player.transform.position.y, 1);

        // Jumping off the falling floor: y must rise over the next frames and end more than 2
        // above the floor, so the player no longer rides it.
        EngineHost.SetKeys(Up);
        EngineHost.RunFrames(10);
        float riderY = player.transform.position.y;
        EngineHost.RunFrames(10);
        EngineHost.SetKeys();
        Assert.True(player.transform.position.y > riderY);
        Assert.True(player.transform.position.y > floor.transform.position.y + 2f);
    }

    [Fact]
    public void GroundTiles_ExplodeIntoPoolParts_PartsReturn_PoolRunsOut()
    {
        PlayLevel();
        // Nine tiles at x 20..28 on the second stretch of ground.
        List<GroundTileController> tiles = Enumerable.Range(20, 9).Select(x => Tile(x)).ToList();
        tiles[0].tileset = 2;
        tiles[0].Explode();
        BrickPartController[] parts = Object.FindObjectsOfType<BrickPartController>();
        Assert.Equal(4, parts.Length);
        // Each part takes the tileset of the tile it came from and starts at that tile's centre.
        Assert.All(parts, p => Assert.Equal(2, p.tileset));
        Assert.All(parts, p => Assert.Equal(new Vector3(20, -0.5f, 0), p.transform.position));
        EngineHost.RunFrames(10);
        // Ten frames later every part has moved up.
        Assert.All(parts, p => Assert.True(p.transform.position.y > -0.5f));
        Assert.False(tiles[0]);

        // 8 more tiles want 32 parts while 4 fly: only 28 are given; all come back after the fall
        foreach (GroundTileController tile in tiles.Skip(1))
        {
            tile.Break();
        }
        Assert.Equal(32, ActiveParts());
        EngineHost.RunFrames(120);
        // After two seconds every part has fallen and returned, so none counts as active.
        Assert.Equal(0, ActiveParts());
        // A new tile still gets 4 parts, so the returned parts are reused.
        Tile(30).Explode();
        Assert.Equal(4, ActiveParts());
    }

    // ---- job 11: super mode

    [Fact]
    public void SuperMode_RedMushroomFromBoxMakesPlayerBigAndBreaking()
    {
        Player player = PlayLevel();
        player.superSprite = Big();
        // Eight tiles at x 3.5..10.5; their x values are kept because destroyed tiles can't be
        // read later.
        GroundTileController[] tiles = Enumerable.Range(0, 8).Select(i => Tile(3.5f + i)).ToArray();
        float[] tileX = tiles.Select(t => t.transform.position.x).ToArray();
        // A mushroom box at 1.5..2.5 x 2.5..3.5, which the player at x 1.8 stands under.
        QBox(1.5f, 2.5f, BoxType.Normal, BoxPayload.RedMushroom);
        Put(player, 1.8f);
        Apex(player, 15, Up);
        RedMushroomController mushroom = Object.FindObjectOfType<RedMushroomController>();
        // it rises onto the box, then walks right off it and along the ground
        EngineHost.RunFrames(55);
        // Resting on the box: the box top at 3.5 plus the mushroom's 0.45 rest height gives 3.95.
        Assert.Equal(3.95f, mushroom.transform.position.y, 2);
        Assert.InRange(mushroom.transform.position.x, 2f, 2.5f);
        EngineHost.RunFrames(150);
        Assert.True(mushroom.transform.position.x > 4f);
        Assert.Equal(0.45f, mushroom.transform.position.y, 2);

        // the player runs after it and touches it
        Hold(90, Right);
        Assert.False(mushroom);
        // Super size: a 2x2 collider and the 2-unit Big sprite.
        Assert.Equal(new Vector2(2, 2), player.GetComponent<BoxCollider2D>().size);
        Assert.Same(player.superSprite, player.GetComponent<SpriteRenderer>().sprite);
        float x = player.transform.position.x;
        EngineHost.RunFrames(20);
        // Twenty frames later the super player has sunk below the ground top.
        Assert.True(player.transform.position.y < 0);
        for (int i = 0; i < tiles.Length; i++)
        {
            // Each tile within 1.5 of the player's x is destroyed, and each other tile survives.
            Assert.Equal(Mathf.Abs(tileX[i] - x) < 1.5f, !tiles[i]);
        }
    }

    [Fact]
    public void SuperMode_GoombaGrowsAndBreaks_SuperPlayerOutlivesHazardsNotTheFall()
    {
        Player player = PlayLevel();
        RoundGoombaController goomba = Object.FindObjectOfType<RoundGoombaController>();
        goomba.superSprite = Big();
        GameObject brick = Brick(29, 1.5f);
        RedMushroomController mushroom = Mushroom(32, -1);
        // The mushroom walks from x 32 until the level's goomba takes it, within 150 frames.
        RunUntilGone(mushroom, 150);
        Assert.False(mushroom);
        Assert.Equal(new Vector2(2, 2), goomba.GetComponent<BoxCollider2D>().size);
        EngineHost.RunFrame();
        // One frame after growing, the goomba has broken the brick at 29.
        Assert.False(brick);

        player.GoSuper();
        player.Die();
        // A super player's Die does not cost a life at once.
        Assert.Equal(5, Lives);
        // it sinks through the ground and dies once below the level
        float before = 0;
        // Records the y of the last frame before the life is lost.
        for (int i = 0; i < 120 && Lives == 5; i++)
        {
            before = player.transform.position.y;
            EngineHost.RunFrame();
        }
        Assert.Equal(4, Lives);
        // The player was already more than a unit below the ground top when the life went.
        Assert.True(before < -1f);
    }

    // ---- job 13: level end

    [Fact]
    public void LevelEnd_FlagPoleSlideWalkAndEndTriggerLoadNextLevelAndSave()
    {
        Player player = PlayLevel();
        Transform flag = GameObject.Find("Flag").transform;
        // Three units short of the pole at x 40.
        Put(player, 37);
        Hold(60, Right);
        Assert.True(player.goingDownFlagPole && player.ignoreInput);
        // The player holds the pole 0.3 to its left, with input ignored.
        Assert.Equal(39.7f, player.transform.position.x, 2);
        EngineHost.RunFrames(125);
        // The flag has slid down to local y -2.5.
        Assert.Equal(-2.5f, flag.localPosition.y, 3);
        Assert.True(player.hitFlagPoleBlock);
        Assert.True(RunUntilScene("Level_1_2"));
        Assert.Equal(1, GameState.instance.currentLevel);
        Assert.Equal(1, SavedLevel());
    }

    [Fact]
    public void LevelEnd_TriggerWaitsForPoleWalk_RateDialog_ProgressNeverDrops_EndingLayer()
    {
        Player player = PlayLevel();
        // Saved progress is already 5, above what finishing the first level would store.
        GameState.instance.currentSlot.level = 5;
        Object.FindObjectOfType<TriggeredEndLevel>().showRateMyAppDialog = true;
        UIGameSceneController ui = UIGameSceneController.instance;
        // The end trigger at x 44, reached without the pole walk, must do nothing.
        Put(player, 44);
        EngineHost.RunFrames(5);
        Assert.False(ui.rateAppLayer.activeSelf);

        Put(player, 37);
        Hold(60, Right);
        for (int i = 0; i < 400 && !ui.rateAppLayer.activeSelf; i++)
        {
            EngineHost.RunFrame();
        }
        Assert.True(ui.rateAppLayer.activeSelf);
        // With the dialog open, no load happens in 30 frames; RateLater lets the load happen
        // within one.
        Assert.False(RunUntilScene("Level_1_2", 30));
        ui.RateLater();
        Assert.True(RunUntilScene("Level_1_2", 1));
        Assert.Equal(5, SavedLevel());

        // credits show the ending layer; ten seconds later the next level loads
        player = Object.FindObjectOfType<Player>();
        ShowCredits credits = Zone("Credits", 4, 1, 1, 2).AddComponent<ShowCredits>();
        credits.collisionType = SA1.CollisionType.Player;
        credits.player = player;
        Hold(60, Right);
        ui = UIGameSceneController.instance;
        for (int i = 0; i < 200 && !ui.endingLayer.activeSelf; i++)
        {
            EngineHost.RunFrame();
        }
        Assert.True(ui.endingLayer.activeSelf);
        Assert.False(ui.pauseBtn.activeSelf || ui.leftArrow.activeSelf);
        // No load within 598 frames but one within 3 more bounds the delay tightly.
        Assert.False(RunUntilScene("Level_2_1", 598));
        Assert.True(RunUntilScene("Level_2_1", 3));
        Assert.Equal(2, GameState.instance.currentLevel);
        Assert.Equal(5, SavedLevel());
    }

    [Fact]
    public void Pipes_DownPipeToNextLevel_SidePipeTakesOff()
    {
        Player player = PlayLevel();
        // A pipe body from x 7.5 to 9.5 and y 0 to 2.
        Solid("PipeBody", 8.5f, 1, 2, 2);
        // The entry zone sits on the body's top, between y 2 and 3.
        PipeController pipe = Zone("Pipe", 8.5f, 2.5f, 1.5f, 1).AddComponent<PipeController>();
        pipe.goesToNextLevel = true;
        Put(player, 8.2f, 2.5f);
        EngineHost.RunFrames(30);
        Assert.True(player.canGoDownPipe);
        // Standing on the pipe top at y 2 gives y 2.5.
        Assert.Equal(2.5f, player.transform.position.y, 2);
        Hold(1, Down);
        EngineHost.RunFrames(30);
        // One Down frame is enough: the player is pulled to the pipe's centre x.
        Assert.Equal(8.5f, player.transform.position.x, 1);
        Assert.True(RunUntilScene("Level_1_2", 150));
        Assert.Equal(1, SavedLevel());

        // a side pipe that leads nowhere takes off with the player aboard
        player = Object.FindObjectOfType<Player>();
        GameObject rocket = Zone("SidePipe", 4, 0.5f, 1, 1);
        PipeController side = rocket.AddComponent<PipeController>();
        side.verticalPipe = false;
        // The seat is the rocket's only child, which GetChild(0) reads below.
        new GameObject("Seat").transform.parent = rocket.transform;
        side.rocketTrail = new GameObject("Trail").AddComponent<ParticleSystem>();
        side.rocketTrail.gameObject.AddComponent<ParticleSystemRenderer>();
        Hold(60, Right);
        EngineHost.RunFrames(200);
        Assert.Same(rocket.transform.GetChild(0), player.transform.parent);
        Assert.Null(Camera.main.GetComponent<FollowTarget>().target);
        Assert.True(rocket.transform.position.y > 2f);
        // The scene does not change, because this pipe leads nowhere.
        Assert.Equal("Level_1_2", SceneManager.GetActiveScene().name);
    }

    // ---- job 17: camera modes

    [Fact]
    public void CameraModes_SetCameraMaxStopsScroll_VerticalScrollFollowsDown()
    {
        Player player = PlayLevel();
        FollowTarget follow = Camera.main.GetComponent<FollowTarget>();
        SetCameraMax max = Zone("CameraMaxZone", 4, 1, 1, 2).AddComponent<SetCameraMax>();
        max.collisionType = SA1.CollisionType.Player;
        max.cameraMax = new GameObject("NewMax").transform;
        max.cameraMax.position = new Vector3(14, 0, 0);
        Transform oldMax = follow.cameraMax;
        Hold(60, Right);
        // The follower keeps its own max transform and moves it to the new x, instead of taking
        // the new transform.
        Assert.Same(oldMax, follow.cameraMax);
        Assert.Equal(14f, oldMax.position.x);
        Put(player, 11);
        EngineHost.RunFrames(2);
        // At x 11 the camera is clamped with its right edge at 14, so CameraX is 14 minus
        // HalfView.
        Assert.Equal(14 - HalfView, CameraX, 3);

        // with vertical scroll the camera follows the player down into the gap, who lives on
        ScriptZone(11, 1, "SA1.EnableVerticalScroll");
        EngineHost.RunFrames(3);
        // Vertical scroll is on, and the camera has not yet moved from y 0.5.
        Assert.True(follow.scrollVertically);
        Assert.Equal(0.5f, Camera.main.transform.position.y, 2);
        Hold(60, Right);
        EngineHost.RunFrames(20);
        // The player ran into the gap at 12..16 and fell below y -3, with the camera's y following
        // it.
        Assert.True(player.transform.position.y < -3f);
        Assert.Equal(player.transform.position.y, Camera.main.transform.position.y, 1);
        Assert.Equal(5, Lives);
    }

    /// <summary>
    /// A blank sprite object whose x scale sets its width, optionally under a parent.
    /// </summary>
    static GameObject Strip(string name, float scale, Transform parent = null)
    {
        GameObject go = new GameObject(name);
        go.transform.parent = parent;
        go.AddComponent<SpriteRenderer>().sprite = Scenes.Blank();
        go.transform.localScale = new Vector3(scale, 1, 1);
        return go;
    }

    [Fact]
    public void CameraModes_CastleParallaxFollowsBothWays_BackgroundScaledToView()
    {
        Player player = PlayLevel();
        GameObject cam = Camera.main.gameObject;
        // The ordinary follower is switched off so that only the castle follower moves the camera.
        cam.GetComponent<FollowTarget>().enabled = false;
        FollowTargetCastle castle = cam.AddComponent<FollowTargetCastle>();
        castle.target = player.transform;
        castle.background_1 = Strip("Back", 1);
        castle.paralax_a = Strip("A", 4);
        castle.paralax_b = Strip("B", 2);
        castle.paralax_c = Strip("C", 4);
        castle.paralax_d = Strip("D", 2);
        GameObject stretched = Strip("Background", 1, cam.transform);
        stretched.AddComponent<BackgroundScaler>().anchorToBottom = true;
        GameObject wide = Strip("WideBackground", 20, cam.transform);
        wide.AddComponent<BackgroundScaler>();
        EngineHost.RunFrames(2);

        // a one-unit sprite is stretched to the view and put at its bottom, once; wider ones stay
        Assert.Equal(2 * HalfView, stretched.transform.localScale.x, 3);
        Assert.Equal(-Camera.main.orthographicSize, stretched.transform.localPosition.y, 3);
        // The scaler removes itself after its one adjustment.
        Assert.Null(stretched.GetComponent<BackgroundScaler>());
        Assert.Equal(20f, wide.transform.localScale.x);

        // strips 4 and 2 wide with factor 3 repeat every 18 units and move at 2/3 of the camera
        foreach (float x in new[] { 10f, 3f, 20f })
        {
            Put(player, x);
            EngineHost.RunFrame();
            Assert.Equal(x, CameraX, 3);
            // The camera's y stays at orthographicSize, which keeps the view's bottom at y 0.
            Assert.Equal(Camera.main.orthographicSize, Camera.main.transform.position.y);
            // The plain background moves one-for-one with the camera.
            Assert.Equal(x, castle.background_1.transform.position.x, 3);
            float period = Mathf.Floor(x / 18) * 18;
            // For x 20: period 18, so a = 18 + 2*2/3 ≈ 19.333; for x 10: period 0, so a ≈ 6.667.
            float a = period + 2 * (x - period) / 3;
            Assert.Equal(a, castle.paralax_a.transform.position.x, 3);
            Assert.Equal(a + 3.99f, castle.paralax_b.transform.position.x, 3);
            Assert.Equal(a - 3.99f, castle.paralax_c.transform.position.x, 3);
            Assert.Equal(a + 5.98f, castle.paralax_d.transform.position.x, 3);
        }
    }
}
