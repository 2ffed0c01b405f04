// Jobs 9 (special blocks), 10 (enemies) and 12 (level triggers): objects built in the start's level
// (ground -2..12 and 16..60 with its top at y 0, the player at x 1) from the game's own components,
// then played by frames and input.
using System;
using System.Collections.Generic;
using SA1;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using Object = UnityEngine.Object;

namespace EntityTests;

/// <summary>
/// Base for the job 9, 10 and 12 tests. Play loads the level and fixes a lives baseline. The static
/// builders then add level-style objects straight into the running scene, placed by position and
/// size.
/// </summary>
public abstract class EntityWorld : World
{
    protected Player player;
    /// <summary>
    /// Lives as read just after Play's first frame. A test asserts lives0 for no death and lives0 -
    /// 1 for exactly one death.
    /// </summary>
    protected int lives0;

    /// <summary>
    /// One shared clip for the sound fields whose clip a test never checks.
    /// </summary>
    protected static AudioClip C => Scenes.Clip();
    protected int Lives => GameState.instance.currentSlot.lives;
    protected Vector3 P => player.transform.position;
    protected static FollowTarget Follow => Camera.main.GetComponent<FollowTarget>();
    protected static void Run(int frames) => EngineHost.RunFrames(frames);
    protected static int Count<T>() where T : Object => Object.FindObjectsOfType<T>().Length;
    /// <summary>
    /// A 16 × 16 texture at 16 pixels per unit with a centred pivot, so the sprite's bounds are a
    /// one-unit square around the object: its centre is (16/2 − 8)/16 = 0 and its size is 16/16 =
    /// 1.
    /// </summary>
    protected static Sprite NewSprite() => Sprite.Create(new Texture2D(16, 16), new Rect(0, 0, 16, 16), new Vector2(0.5f, 0.5f), 16);
    /// <summary>
    /// A named clip, 44100 samples at 44100 Hz mono, so one second long. It is for tests that check
    /// which clip plays, where the shared C could not tell the clips apart.
    /// </summary>
    protected static AudioClip Clip(string name) => AudioClip.Create(name, 44100, 1, 44100, false);
    protected void Put(float x, float y) => player.transform.position = new Vector3(x, y, 0);

    protected void Play()
    {
        player = PlayLevel();
        // The level's own RoundGoomba is destroyed, so only enemies a test adds can touch the
        // player. One frame runs before the baseline lives are read.
        Object.Destroy(Find("RoundGoomba"));
        EngineHost.RunFrame();
        lives0 = Lives;
    }

    /// <summary>
    /// A box built by Scenes.Box with y as its centre. So Solid(..., 8, 0.5f, 1, 1) spans y 0 to 1
    /// and rests on the ground top at 0. The default Ground layer is one the walkers' collision
    /// mask includes.
    /// </summary>
    protected static GameObject Solid(string name, float x, float y, float w, float h, string tag = "Untagged", string layer = "Ground") =>
        Scenes.Box(name, new Vector2(x, y), new Vector2(w, h), tag, layer);

    /// <summary>
    /// Built as a Solid on the Trigger layer, then its collider is switched to a trigger. Zones and
    /// hazards use it for the player to overlap rather than stand on.
    /// </summary>
    protected static GameObject Trig(string name, float x, float y, float w, float h, string tag = "Untagged", string layer = "Trigger")
    {
        var go = Solid(name, x, y, w, h, tag, layer);
        go.GetComponent<BoxCollider2D>().isTrigger = true;
        return go;
    }

    /// <summary>
    /// An empty object used only for its position: spawn and exit points, camera limits, a hand,
    /// push targets.
    /// </summary>
    protected static Transform Mark(string name, float x, float y)
    {
        var t = new GameObject(name).transform;
        t.position = new Vector3(x, y, 0);
        return t;
    }

    /// <summary>
    /// A 0.9 × 0.9 enemy centred at y 0.45, so its bottom is at 0.45 − 0.45 = 0, on the ground top.
    /// Its Controller2D mask covers ground, other enemies and the player, and the behaviour T is
    /// added after the controller.
    /// </summary>
    protected static T Walker<T>(string name, float x, string tag = "Enemy") where T : Component
    {
        var go = Solid(name, x, 0.45f, 0.9f, 0.9f, tag, "Enemy");
        go.AddComponent<Controller2D>().collisionMask = LayerMask.GetMask("Ground", "Enemy", "Player");
        return go.AddComponent<T>();
    }

    // An enemy at x, set up as a level would (clips, sprites, hand).
    protected static GameObject Enemy(string kind, float x)
    {
        // Each case fills the fields its component uses, with the shared clip and new or blank
        // sprites. Flagpole, Rocket and the default Ballerina build their own boxes instead of
        // using Walker.
        switch (kind)
        {
            case "Round":
                var r = Walker<RoundGoombaController>("Round", x);
                // An empty array rather than null, so the enemy has no buddies.
                r.buddies = new GameObject[0];
                r.deathClip = r.spawnClip = C;
                return r.gameObject;
            case "Shell":
                var s = Walker<ShellGoombaController>("Shell", x);
                s.stompedByPlayerSound = s.hitSollidObjectSound = s.spawnClip = C;
                s.inShellSprite = NewSprite();
                return s.gameObject;
            case "Spike": return Walker<SpikeGoombaController>("Spike", x).gameObject;
            case "Purple": Walker<PurpleMushroomController>("Purple", x).spawnSound = C; return Find("Purple");
            case "Pedro": return Walker<PedroBearController>("Pedro", x).gameObject;
            case "Flagpole":
                // A tall pole: only its lowest ray meets a block.
                var pole = Solid("Flagpole", x, 2, 0.2f, 4, "Untagged", "Enemy");
                // The pole spans y 0 to 4, and its controller collides with ground only.
                pole.AddComponent<Controller2D>().collisionMask = LayerMask.GetMask("Ground");
                pole.AddComponent<EnemyFlagpoleController>().active = true;
                return pole;
            case "Grabby":
                var g = Walker<Grabby>("Grabby", x, "Grabby");
                g.throwOffset = Mark("Hand", x, 1.6f);
                // Parenting keeps the world position, so the hand stays at (x, 1.6) and from then
                // on moves with Grabby.
                g.throwOffset.parent = g.transform;
                g.throwSprite = g.walkSprite = Scenes.Blank();
                g.bounceSoundClip = g.spawnClip = C;
                // The throw goes up and to the left. The Grabby test expects the player to end
                // more than 0.5 left of where it was held.
                g.throwVelocity = new Vector2(-6, 8);
                return g.gameObject;
            case "Rocket":
                // This kind has no Controller2D. It is a 0.9 trigger box at y 0.5 on the Enemy
                // layer, tagged RocketGoomba, with speed -1.
                var rocket = Trig("Rocket", x, 0.5f, 0.9f, 0.9f, "RocketGoomba", "Enemy").AddComponent<RocketGoomba>();
                rocket.deathSound = C;
                rocket.speed = -1;
                return rocket.gameObject;
            default:
                // Any kind not listed above, such as "Ballerina" from the stomp test, builds a
                // Ballerina centred one unit up, spanning y 0.55 to 1.45.
                var b = Solid("Ballerina", x, 1, 0.9f, 0.9f, "Balerina", "Enemy").AddComponent<Ballerina>();
                b.movementScale = 0.2f;
                b.upSprite = b.downSprite = Scenes.Blank();
                return b.gameObject;
        }
    }

    /// <summary>
    /// A 2 × 2 trigger centred at (x, 1). With the default x 1 it spans x 0 to 2 and y 0 to 2, so
    /// it holds the player standing at x 1 from the start. It reacts to the player, and the tests
    /// add objects to its fresh entities list.
    /// </summary>
    protected static TriggerController Zone(string script, float x = 1, params string[] args)
    {
        var t = Trig("Zone", x, 1, 2, 2).AddComponent<TriggerController>();
        t.script = script;
        t.collisionType = SA1.CollisionType.Player;
        t.entities = new List<GameObject>();
        t.argumentValues.AddRange(args);
        return t;
    }

    protected static GameObject Brick(float x, float y)
    {
        // A 1 × 1 solid tagged Brick. Brick(8, 3) spans y 2.5 to 3.5.
        var go = Solid("Brick", x, y, 1, 1, "Brick");
        go.AddComponent<BrickController>().breakSound = C;
        return go;
    }

    /// <summary>
    /// A Round enemy given an activate trigger. The activation tests place it at x 9 and take
    /// movement below 8.8 as proof that it was woken.
    /// </summary>
    protected static GameObject Sleeper(float x)
    {
        var go = Enemy("Round", x);
        go.GetComponent<RoundGoombaController>().activateTrigger = "t";
        return go;
    }
}

// Job 9.
public class SpecialBlockTests : EntityWorld
{
    [Fact]
    public void PSwitchPressedFromAboveTurnsItsBlocksIntoCoins()
    {
        Play();
        // The blocks sit at (9, 2) and (10, 2). The 1 × 0.5 switch is centred at y 0.25, so it
        // spans y 0 to 0.5 and rests on the ground top.
        GameObject b1 = Solid("Block1", 9, 2, 1, 1, "Block"), b2 = Solid("Block2", 10, 2, 1, 1, "Block");
        var sw = Solid("PSwitch", 8, 0.25f, 1, 0.5f, "PSwitch");
        // The switch is kept inactive while its controller is added and filled. The controller is
        // therefore enabled only once the blocks, the replacement prefab, the sprite and the clip
        // are all set.
        sw.SetActive(false);
        var ps = sw.AddComponent<PSwitchController>();
        ps.blocks = new[] { b1, b2 };
        ps.replace = Resources.Load("Prefabs/Coin", typeof(GameObject));
        ps.pressed = NewSprite();
        ps.click = C;
        sw.SetActive(true);
        Run(2);
        // No coin exists before any press, so the coin found later comes from the press.
        Assert.Null(GameObject.Find("Coin(Clone)"));

        // The player is dropped from above onto the switch at x 8.
        Put(8, 2);
        Run(40);
        // Both blocks are gone. One coin clone, found by name, stands where a block was. The
        // switch shows its pressed sprite and has lost its controller.
        Assert.True(b1 == null && b2 == null);
        Vector3 coin = GameObject.Find("Coin(Clone)").transform.position;
        Assert.True(coin == new Vector3(9, 2, 0) || coin == new Vector3(10, 2, 0));
        Assert.Same(ps.pressed, sw.GetComponent<SpriteRenderer>().sprite);
        Assert.Null(sw.GetComponent<PSwitchController>());
    }

    [Theory]
    [InlineData("NoteBlock")]
    [InlineData("WhiteNoteBlock")]
    [InlineData("GreenPlatform")]
    public void LandingOnALaunchBlockThrowsThePlayer(string tag)
    {
        Play();
        // Every launch block spans y 0 to 1 on the ground. The green platform is 6 wide (x 5 to
        // 11) and the note blocks are 1 wide; all of them lie under x 8, where the player is
        // dropped from 2.5.
        var block = Solid(tag, 8, 0.5f, tag == "GreenPlatform" ? 6 : 1, 1, tag);
        if (tag == "NoteBlock") block.AddComponent<NoteBlockController>().noteSFX = C;
        if (tag == "WhiteNoteBlock") block.AddComponent<WhiteNoteBlock>().noteSFX = C;
        if (tag == "GreenPlatform") block.AddComponent<GreenPlatformController>().pushBackVelocity = -6;
        var sprite = block.GetComponent<SpriteRenderer>();
        Put(8, 2.5f);
        Run(2);
        // After two frames the white note block's renderer is off and the others' renderers are
        // on, so only the white one starts hidden.
        Assert.Equal(tag != "WhiteNoteBlock", sprite.enabled);

        // 25 frames are given for the landing, then the highest y over the next 30 frames is kept.
        Run(25);
        float top = float.MinValue;
        for (int i = 0; i < 30; i++)
        {
            EngineHost.RunFrame();
            top = Math.Max(top, P.y);
        }
        // The green platform throws the player back to the left of x 7. The note blocks throw it
        // above y 2, and by then the white one is visible.
        if (tag == "GreenPlatform") Assert.True(P.x < 7, "pushed back to " + P.x);
        else Assert.True(top > 2f && sprite.enabled, "bounced to " + top);
        Assert.Equal(lives0, Lives);
    }

    [Fact]
    public void TrampolineLaunchesThePlayerIntoTheCloudArea()
    {
        Play();
        Solid("Trampoline", 8, 0.5f, 1, 1, "Trampooline").AddComponent<Trampooline>().bounceClip = C;
        // The cloud area puts the player at x 24 and sets the camera bounds to x 20 and 45. Of the
        // two backgrounds only the normal one starts enabled.
        var clouds = new GameObject("Clouds").AddComponent<SwitchToCloudArea>();
        clouds.player = player.gameObject;
        clouds.playerPosition = Mark("CloudStart", 24, 1);
        clouds.cameraMin = Mark("CloudMin", 20, 0);
        clouds.cameraMax = Mark("CloudMax", 45, 0);
        clouds.skyBkg = new GameObject("Sky").AddComponent<SpriteRenderer>();
        clouds.normalBkg = new GameObject("Normal").AddComponent<SpriteRenderer>();
        clouds.skyBkg.enabled = false;
        Put(8, 2.5f);
        Run(30);
        // 30 frames after the drop the player is in the air, with input off and heading for the
        // clouds.
        Assert.True(player.ignoreInput && player.goingToClouds && P.y > 2);

        // After 150 more frames the player stands at the cloud start x 24 and the follow camera
        // uses the cloud minimum. The backgrounds have swapped, input is back and no life was
        // lost.
        Run(150);
        Assert.Equal(24, P.x, 1);
        Assert.Same(clouds.cameraMin, Follow.cameraMin);
        Assert.True(clouds.skyBkg.enabled && !clouds.normalBkg.enabled);
        Assert.False(player.ignoreInput);
        Assert.Equal(lives0, Lives);

        // a pipe in the clouds leads back, and the player runs on from its exit
        Solid("PipeBody", 28.5f, 1, 2, 2);
        // The pipe body is 2 × 2 centred at (28.5, 1), with its top at y 2. The pipe trigger is
        // the 1.5 × 1 box on top of it, spanning y 2 to 3, and switches back through the cloud
        // area object.
        Trig("Pipe", 28.5f, 2.5f, 1.5f, 1).AddComponent<PipeController>().areaSwitcher = clouds.gameObject;
        clouds.playerExitPosition = Mark("CloudExit", 40, 1);
        // The player stands on the pipe top (2 + 0.5 = 2.5) inside the trigger. Holding down then
        // takes it to the exit mark at x 40.
        Put(28.2f, 2.5f);
        Run(30);
        EngineHost.SetKeys(KeyCode.DownArrow);
        Run(150);
        Assert.Equal(40, P.x, 1);
        Assert.True(clouds.normalBkg.enabled && !clouds.skyBkg.enabled);
        // Walking right from the exit shows that input works again.
        EngineHost.SetKeys(KeyCode.RightArrow);
        Run(30);
        Assert.True(P.x > 41, "ran to " + P.x);
    }

    [Fact]
    public void DialogBlockHitFromBelowPausesAndShowsItsMessageSpikedOneKills()
    {
        Play();
        // The block spans y 2.1 to 3.1, straight above the player at x 1. Holding up from here
        // brings the player into its underside.
        var block = Solid("Dialog", 1, 2.6f, 1, 1, "DialogBlock");
        var box = new GameObject("DialogBox").AddComponent<SpriteRenderer>();
        // In Sliced mode, size holds the 3 × 0.1 given rather than the sprite's size, and the test
        // reads that height as the box grows.
        box.drawMode = SpriteDrawMode.Sliced;
        box.size = new Vector2(3, 0.1f);
        var msg = new GameObject("Message").AddComponent<SpriteRenderer>();
        box.enabled = msg.enabled = false;
        var dialog = block.AddComponent<DialogBlockController>();
        dialog.dialogBox = box;
        dialog.msg = msg;
        dialog.startHeight = 0.1f;
        dialog.endHeight = 2;
        dialog.animationDuration = 0.25f;
        dialog.showDuration = 0.5f;
        dialog.spikedSprite = NewSprite();

        EngineHost.SetKeys(KeyCode.UpArrow);
        Run(15);
        // While the dialog shows, the game is paused with timeScale 0, yet frames still run.
        Assert.True(Time.timeScale == 0 && box.enabled);
        Run(20);
        Assert.True(msg.enabled);
        // The box height has reached endHeight 2 and the message is shown.
        Assert.Equal(2f, box.size.y, 2);
        Run(60);
        // After showDuration both are hidden again and timeScale is back to 1, with no life lost.
        Assert.False(msg.enabled || box.enabled);
        Assert.Equal(1f, Time.timeScale);
        Assert.Equal(lives0, Lives);

        // The keys are released and 30 frames pass before the second hit from below.
        EngineHost.SetKeys();
        Run(30);
        // A spiked block hit from below shows its spiked sprite and costs one life.
        dialog.spiked = true;
        EngineHost.SetKeys(KeyCode.UpArrow);
        Run(20);
        Assert.Same(dialog.spikedSprite, block.GetComponent<SpriteRenderer>().sprite);
        Assert.Equal(lives0 - 1, Lives);
    }

    [Fact]
    public void BreakingPlatformGivesWayUnderThePlayerThenComesBack()
    {
        Play();
        // The 2 × 0.5 platform spans y 2 to 2.5, so the player lands on it at 2.5 + 0.5 = 3.
        var platform = Solid("Breaking", 8, 2.25f, 2, 0.5f, "BreakingPlatform");
        var breaking = platform.AddComponent<BreakingPlatformController>();
        breaking.breakDelay = 0.5f;
        breaking.respawnDelay = 1;
        Put(8, 3.5f);
        Run(20);
        Assert.Equal(3f, P.y, 1);
        Run(60);
        // After breakDelay the platform has given way: its renderer is off and the player has
        // dropped to the ground at 0.5.
        Assert.Equal(0.5f, P.y, 1);
        Assert.False(platform.GetComponent<SpriteRenderer>().enabled);
        Run(40);
        // After respawnDelay the renderer is on again.
        Assert.True(platform.GetComponent<SpriteRenderer>().enabled);
    }

    [Fact]
    public void OnOffBlockHitFromBelowTurnsOffAndLetsThePlayerThrough()
    {
        Play();
        // The block spans y 2.1 to 3.1. Dropped from 4.5, the player comes to rest on it at 3.1 +
        // 0.5 = 3.6.
        var block = Solid("OnOff", 8, 2.6f, 1, 1, "OnOffBox");
        var onOff = block.AddComponent<OnOffBlock>();
        onOff.onSprite = NewSprite();
        onOff.offSprite = NewSprite();
        Put(8, 4.5f);
        Run(40);
        Assert.Equal(3.6f, P.y, 1);

        // From the ground, holding up brings the player into the block's underside, which switches
        // its sprite to off.
        Put(8, 0.5f);
        EngineHost.SetKeys(KeyCode.UpArrow);
        Run(20);
        Assert.Same(onOff.offSprite, block.GetComponent<SpriteRenderer>().sprite);
        EngineHost.SetKeys();
        Run(30);
        // Dropped from above again, the player now falls through the off block to the ground at
        // 0.5.
        Put(8, 4.5f);
        Run(60);
        Assert.Equal(0.5f, P.y, 1);
    }

    [Fact]
    public void SpawnerMakesRisingPlatformsThatCarryThePlayerAndSpeedUp()
    {
        Play();
        var spawner = new GameObject("Spawner").AddComponent<SpawnPlatforms1>();
        // Platforms start at (8, 0.5), right under the player dropped at y 2.
        spawner.transform.position = new Vector3(8, 0.5f, 0);
        spawner.spacing = 1;
        spawner.TTL = 3;
        spawner.speedsUp = true;
        Put(8, 2);
        Run(2);
        // The first platform is kept so the test can check later that it is destroyed.
        var first = Object.FindObjectOfType<PlatformController>();
        Run(88);
        Assert.True(Count<PlatformController>() >= 2);
        // At least two platforms exist, and the player rides above the first one and higher than y
        // 3.
        Assert.True(P.y > first.transform.position.y && P.y > 3, "carried to " + P.y);
        // Every platform now moves at speed 2.
        Assert.All(Object.FindObjectsOfType<PlatformController>(), p => Assert.Equal(2f, p.speed));
        Run(100);
        // By now the first platform has been destroyed.
        Assert.True(first == null);
    }
}

// Job 10.
public class EnemyTests : EntityWorld
{
    [Theory]
    [InlineData("Round", true)]
    [InlineData("Rocket", true)]
    [InlineData("Ballerina", true)]
    [InlineData("Spike", false)]
    [InlineData("Purple", false)]
    [InlineData("Pedro", false)]
    public void StompDefeatsOnlyStompableEnemiesAndASideTouchKills(string kind, bool stompable)
    {
        Play();
        // The enemy sits under x 8 and the player is dropped on it from 3.5, so the first contact
        // is from above.
        var stomped = Enemy(kind, 8);
        Put(8, 3.5f);
        Run(30);
        // Stompable kinds cost no life. The others kill the player once, and for them the test
        // ends there.
        Assert.Equal(stompable ? lives0 : lives0 - 1, Lives);
        if (!stompable) return;
        // gone, or falling through the ground
        Assert.True(stomped == null || stomped.transform.position.y < 0f, kind + " not defeated");

        // A second enemy of the same kind is placed at x 11. Running right into it from x 8 is a
        // side touch and must cost a life.
        Enemy(kind, 11);
        EngineHost.SetKeys(KeyCode.RightArrow);
        Run(120);
        Assert.Equal(lives0 - 1, Lives);
    }

    [Theory]
    [InlineData("Round")]
    [InlineData("Shell")]
    [InlineData("Spike")]
    [InlineData("Purple")]
    [InlineData("Pedro")]
    [InlineData("Grabby")]
    [InlineData("Flagpole")]
    public void WalkingEnemyTurnsAtAWall(string kind)
    {
        Play();
        // The wall spans x 5.5 to 6.5. A walker at 7.5 spans 7.05 to 7.95, leaving a gap of 0.55
        // on its left.
        Solid("Wall", 6, 0.5f, 1, 1, "Block");
        var enemy = Enemy(kind, 7.5f).transform;
        Run(30);
        // After 30 frames the enemy has moved left, so it starts out walking left.
        Assert.True(enemy.position.x < 7.4f, "walks left");
        Run(120);
        // After 120 more frames it is back past its start, so it turned at the wall.
        Assert.True(enemy.position.x > 7.6f, "turned: " + enemy.position.x);
    }

    [Theory]
    [InlineData("Spikes")]
    [InlineData("FireBall")]
    [InlineData("FireChain")]
    [InlineData("Bomb")]
    [InlineData("Rooster")]
    [InlineData("Laser")]
    [InlineData("FireBreath")]
    [InlineData("BigGoomba")]
    [InlineData("Wreckingball")]
    [InlineData("EnemyFlagpole")]
    public void HazardTouchingThePlayerKillsIt(string kind)
    {
        Play();
        // Each hazard is a 0.5 trigger at (1, 0.5) tagged with its kind, overlapping the standing
        // player unless its case moves it. more holds any extra checks, which run after the life
        // check.
        var hazard = Trig(kind, 1, 0.5f, 0.5f, 0.5f, kind);
        Action more = null;
        switch (kind)
        {
            case "Spikes": hazard.AddComponent<SpikesController>(); break;
            case "FireBall":
                // The fireball is solid, starts under the ground at (1, -1) and collides only with
                // the Player layer.
                hazard.GetComponent<BoxCollider2D>().isTrigger = false;
                hazard.transform.position = new Vector3(1, -1, 0);
                hazard.AddComponent<Controller2D>().collisionMask = LayerMask.GetMask("Player");
                hazard.AddComponent<FireBall>();
                break;
            case "FireChain": hazard.tag = "Untagged"; hazard.AddComponent<FireChainController>(); break;
            case "Bomb":
                hazard.AddComponent<BombController>();
                // After it goes off, the bomb is gone and an explosion stands where it was. All
                // explosions are gone 300 frames later.
                more = () =>
                {
                    Assert.True(hazard == null);
                    Assert.Equal(new Vector3(1, 0.5f, 0), Object.FindObjectOfType<ExplosionController>().transform.position);
                    Run(300);
                    Assert.Equal(0, Count<ExplosionController>());
                };
                break;
            case "Rooster":
                // troll holds the new sprite, which is the value of the chained assignment, so the
                // check can compare the renderer's sprite with it.
                var troll = hazard.AddComponent<Rooster>().troll = NewSprite();
                more = () => Assert.Same(troll, hazard.GetComponent<SpriteRenderer>().sprite);
                break;
            case "Laser":
                // The laser starts 3 units right of the player and has velocity -6 along x.
                hazard.transform.position = new Vector3(4, 0.5f, 0);
                hazard.AddComponent<FlagLaser>().velocity = new Vector2(-6, 0);
                break;
            case "FireBreath":
                hazard.tag = "Untagged";
                hazard.transform.position = new Vector3(4, 0.5f, 0);
                hazard.AddComponent<FireBreath>();
                break;
            case "BigGoomba":
                hazard.AddComponent<Controller2D>().collisionMask = LayerMask.GetMask("Ground");
                hazard.AddComponent<BigGoombaController>();
                break;
            case "Wreckingball":
                // A kinematic body moving right at 12 with no game component, so the Wreckingball
                // tag is all this hazard adds.
                var body = hazard.AddComponent<Rigidbody2D>();
                body.isKinematic = true;
                body.velocity = new Vector2(12, 0);
                break;
            // Untagged, with a flagpole controller that must be active after the touch.
            case "EnemyFlagpole":
                hazard.tag = "Untagged";
                hazard.AddComponent<Controller2D>().collisionMask = LayerMask.GetMask("Ground");
                var flagpole = hazard.AddComponent<EnemyFlagpoleController>();
                more = () => Assert.True(flagpole.active);
                break;
        }
        // After 30 frames exactly one life is lost, then the case's extra checks run.
        Run(30);
        Assert.Equal(lives0 - 1, Lives);
        more?.Invoke();
    }

    [Fact]
    public void StompedShellIsKickedKillsEnemiesAndBouncesBackIntoThePlayer()
    {
        Play();
        // The wall spans x 10.5 to 11.5 and y 0 to 2; it is the end the kicked shell bounces back
        // from.
        Solid("Wall", 11, 1, 1, 2, "Block");
        var shell = Enemy("Shell", 6).transform;
        // A sleeping Round enemy at x 8.5, between the shell and the wall, in the kicked shell's
        // path.
        var victim = Sleeper(8.5f);
        Put(6, 2.5f);
        Run(25);
        // The stomp shrank the shell's collider to height 0.5 and cost no life.
        Assert.Equal(0.5f, shell.GetComponent<BoxCollider2D>().size.y);
        Assert.Equal(lives0, Lives);

        // The player is moved onto the ground at x 3, left of the shell, and its vertical velocity
        // is cleared.
        Put(3, 0.5f);
        player.SetVerticalVelocity(0);
        float restX = shell.position.x;
        Run(30);
        // A stomped shell does not move on its own.
        Assert.Equal(restX, shell.position.x);
        EngineHost.SetKeys(KeyCode.RightArrow);
        // The player walks right only until the shell starts moving, for at most 120 frames, and
        // then the keys are released.
        for (int i = 0; i < 120 && shell.position.x <= restX; i++) EngineHost.RunFrame();
        EngineHost.SetKeys();
        Run(30);
        Assert.True(victim == null, "the kicked shell kills what it runs into");
        Assert.Equal(lives0, Lives);
        Run(120);
        // The shell rebounds off the wall and comes back into the player, costing a life.
        Assert.Equal(lives0 - 1, Lives);
    }

    [Fact]
    public void WreckingBallFromAboveTurnsBigGoombaIntoItsShell()
    {
        Play();
        // The big goomba is 2 × 2 centred at (9, 1), with its top at 2.
        var big = Solid("BigGoomba", 9, 1, 2, 2, "Enemy", "Enemy");
        big.AddComponent<Controller2D>().collisionMask = LayerMask.GetMask("Ground");
        var goomba = big.AddComponent<BigGoombaController>();
        goomba.inShellSprite = NewSprite();
        goomba.stopFromFallingOverCliff = new GameObject("CliffStop");
        // The ball has a Rigidbody2D left non-kinematic. Its bottom starts at 2.8, 0.8 above the
        // goomba, which it falls onto.
        Solid("Ball", 9, 3.3f, 1, 1, "Wreckingball", "Trigger").AddComponent<Rigidbody2D>();
        Run(10);
        // The goomba is still Normal after 10 frames and InShell 30 frames later.
        Assert.Equal(BigGoombaState.Normal, goomba.state);
        Run(30);
        Assert.Equal(BigGoombaState.InShell, goomba.state);
        Assert.Same(goomba.inShellSprite, big.GetComponent<SpriteRenderer>().sprite);
        // The cliff stop object is destroyed and the collider's y offset becomes -0.2.
        Assert.True(goomba.stopFromFallingOverCliff == null);
        Assert.Equal(-0.2f, big.GetComponent<BoxCollider2D>().offset.y, 3);
    }

    [Fact]
    public void GrabbyGrabsThePlayerAndThrowsIt()
    {
        Play();
        // Grabby starts at x 3, right of the player at x 1. hand is its child mark, 1.6 up.
        var hand = Enemy("Grabby", 3).GetComponent<Grabby>().throwOffset;
        string log = Logged(() =>
        {
            // Frames run until the grab turns the player's input off, capped at 120, then 10 more.
            // The text Logged returns is split into lines below.
            for (int i = 0; i < 120 && !player.ignoreInput; i++) EngineHost.RunFrame();
            Run(10);
        });
        // Exactly one logged line contains "Grab and throw".
        Assert.Single(log.Split('\n'), line => line.Contains("Grab and throw"));
        Assert.True(player.ignoreInput, "grabbed");
        // While held, the player is within 0.01 of the hand's world position.
        Assert.True((hand.position - P).magnitude < 0.01f, "held in the hand");
        float heldX = P.x;
        Run(30);
        // 30 frames later the player has been thrown more than 0.5 left of where it was held, and
        // its input is still off.
        Assert.True(P.x < heldX - 0.5f && player.ignoreInput, "thrown to " + P.x);
        Run(50);
        Assert.False(player.ignoreInput);
        Assert.Equal(lives0, Lives);
    }

    [Fact]
    public void PurpleMushroomRunningIntoBossCatKillsIt()
    {
        Play();
        // BossCat is 2 × 2 at (9, 1), spanning x 8 to 10. Its invisible block sits at (10, 3),
        // above the cat's right edge.
        var cat = Solid("BossCat", 9, 1, 2, 2, "BossCat");
        cat.AddComponent<Animator>();
        var boss = cat.AddComponent<BossCat>();
        boss.invisblock = Solid("InvisBlock", 10, 3, 1, 1);
        var mushroom = Enemy("Purple", 6.5f);
        // The mushroom is turned to walk right, toward the cat.
        mushroom.GetComponent<PurpleMushroomController>().direction = 1;
        Run(90);
        // The mushroom and the invisible block are destroyed, and the cat has lost its collider.
        Assert.True(mushroom == null && boss.invisblock == null);
        Assert.Null(cat.GetComponent<BoxCollider2D>());
    }

    [Fact]
    public void OrangeCirclesAreLaunchedInTurnKillAndLeaveBelowTheView()
    {
        Play();
        var spawner = new GameObject("Spawner").AddComponent<SpawnOrangeCircles>();
        // The spawner sits under the player at (1, -0.5), with spawnT 0.5.
        spawner.transform.position = new Vector3(1, -0.5f, 0);
        spawner.spawnT = 0.5f;
        Run(40);
        // After 40 frames two circles exist and the player has died once.
        Assert.Equal(2, Count<OrangeCircleController>());
        Assert.Equal(lives0 - 1, Lives);
        Run(200);
        // After 200 more frames between 1 and 4 circles remain, so circles that leave are removed
        // and the count stays bounded.
        Assert.InRange(Count<OrangeCircleController>(), 1, 4);
    }
}

// Job 12.
public class TriggerZoneTests : EntityWorld
{
    /// <summary>
    /// Each row gives a TriggerController script name, and xUnit collects the row's extra strings
    /// into args. The zone holds the player from the start.
    /// </summary>
    [Theory]
    [InlineData("SA1.ActivateEntities")]
    [InlineData("BringToFront")]
    [InlineData("ChangeDirection")]
    [InlineData("SA1.EndLevel")]
    [InlineData("SA1.LaunchRocket", "250", "100", "0", "150")]
    [InlineData("SA1.MakeBombJump", "200", "100", "0", "5")]
    [InlineData("SA1.MakeBricksFallNoBreak")]
    [InlineData("SA1.MakePedroBearJump", "300", "100", "0", "8")]
    [InlineData("PlaySound", "LastLine")]
    [InlineData("SA1.PlaySoundNoInput", "MiddleLine")]
    [InlineData("PushToBack")]
    [InlineData("SetFollowPosition", "left")]
    [InlineData("SA1.ShakeAndBreak", "2")]
    public void ZoneRunsItsNamedScript(string script, params string[] args)
    {
        Play();
        var zone = Zone(script, 1, args);
        // Only the two brick scripts get a brick at (8, 3), which is added to the zone's entities.
        // if (brick) is false when no brick was made.
        var brick = script.Contains("Brick") || script.Contains("Shake") ? Brick(8, 3) : null;
        if (brick) zone.entities.Add(brick);
        Narator_Level1 narrator = null;
        // Both sound scripts get a narrator with distinct middle and last clips, so the check can
        // tell which one is playing.
        if (script.Contains("PlaySound"))
        {
            var go = new GameObject("Narrator");
            go.AddComponent<AudioSource>();
            narrator = go.AddComponent<Narator_Level1>();
            narrator.introLine = C;
            narrator.middleLine = Clip("middle");
            narrator.lastLine = Clip("last");
        }
        // The sleeper is made only for ActivateEntities, which adds it to the zone's entities.
        var sleeper = script == "SA1.ActivateEntities" ? Sleeper(9) : null;
        Action check = () => { };
        switch (script)
        {
            case "SA1.ActivateEntities":
                zone.entities.Add(sleeper);
                check = () => Assert.True(sleeper.transform.position.x < 8.8f);
                break;
            case "BringToFront": check = () => Assert.Equal("Player", player.GetComponent<SpriteRenderer>().sortingLayerName); break;
            case "PushToBack": check = () => Assert.Equal("Ground", player.GetComponent<SpriteRenderer>().sortingLayerName); break;
            case "ChangeDirection":
                var big = Solid("BigGoomba", 9, 0.45f, 0.9f, 0.9f, "Enemy", "Enemy");
                big.AddComponent<Controller2D>().collisionMask = LayerMask.GetMask("Ground");
                var goomba = big.AddComponent<BigGoombaController>();
                // The zone is moved to span x 6 to 8 and set to react to enemies. The goomba
                // starting at x 9 must end up turned back, going right past 8.5.
                zone.transform.position = new Vector3(7, 1, 0);
                zone.collisionType = SA1.CollisionType.Enemy;
                check = () => Assert.True(goomba.direction == 1 && big.transform.position.x > 8.5f, "turned back");
                break;
            case "SA1.EndLevel":
                // Input is turned off here, so the ignoreInput assertion after 6 frames expects it
                // still off.
                player.ignoreInput = true;
                check = () => Assert.Equal("Level_1_2", SceneManager.GetActiveScene().name);
                break;
            case "SA1.LaunchRocket":
                check = () =>
                {
                    var rocket = Object.FindObjectOfType<RocketController>();
                    Assert.Equal(new Vector2(0, 3), rocket.velocity);
                    Assert.Equal(5f, rocket.transform.position.x, 2);
                    Assert.True(rocket.transform.position.y > 2);
                };
                break;
            case "SA1.MakeBombJump": check = () => Assert.Equal(0.7f, Object.FindObjectOfType<SpikeGoombaController>().speed); break;
            case "SA1.MakePedroBearJump": check = () => Assert.Equal(0.7f, Object.FindObjectOfType<PedroBearController>().speed); break;
            case "SA1.MakeBricksFallNoBreak":
                // The 1 × 1 brick falls from y 3 to rest on the ground at 0.5, and its collider is
                // solid.
                check = () => Assert.True(Math.Abs(brick.transform.position.y - 0.5f) < 0.01f && !brick.GetComponent<BoxCollider2D>().isTrigger);
                break;
            case "PlaySound": check = () => Assert.Same(narrator.lastLine, narrator.currentPlaying); break;
            case "SA1.PlaySoundNoInput":
                check = () => Assert.True(narrator.currentPlaying == narrator.middleLine && !player.ignoreInput);
                break;
            case "SetFollowPosition":
                // horizontalOffset must equal orthographicSize × aspect / 2. Since
                // orthographicSize × aspect is half the view width, that is a quarter of the view
                // width.
                check = () => Assert.Equal(Camera.main.orthographicSize * Camera.main.aspect / 2, Follow.horizontalOffset, 3);
                break;
        }
        // The checks come after 6, 20 and 90 frames in all.
        Run(6);
        // Only PlaySoundNoInput and EndLevel leave input off; EndLevel's input was turned off
        // above.
        Assert.Equal(script == "SA1.PlaySoundNoInput" || script == "SA1.EndLevel", player.ignoreInput);
        // The ShakeAndBreak brick is still there at frame 6 and gone by frame 20.
        if (script == "SA1.ShakeAndBreak") Assert.True(brick);
        Run(14);
        if (script == "SA1.ShakeAndBreak") Assert.False(brick, "shaken twice, then broken");
        Run(70);
        check();
    }

    [Theory]
    [InlineData("ActivateFlagpole")]
    [InlineData("ActivateGameObjects")]
    [InlineData("ActivateGrabby")]
    [InlineData("BridgeTrigger")]
    [InlineData("FakeFinish")]
    [InlineData("GrabFlagPole")]
    [InlineData("MakeSpikesFall")]
    [InlineData("PedroBearJump")]
    [InlineData("PushApartTransforms")]
    [InlineData("ShootLaser")]
    [InlineData("TriggerActivatable")]
    [InlineData("TrueEnding")]
    public void ZoneRunsItsRun(string name)
    {
        Play();
        // A 2 × 2 trigger at (1, 1) that holds the player. Each case adds one trigger component to
        // it.
        var zone = Trig("Zone", 1, 1, 2, 2);
        var song = Clip("song");
        // The level's BGM audio source, which TrueEnding must switch to the credit song.
        var music = Find("BGM").GetComponent<AudioSource>();
        Action check = null;
        switch (name)
        {
            case "ActivateFlagpole":
                var af = zone.AddComponent<ActivateFlagpole>();
                af.flagpole = Enemy("Flagpole", 6);
                var flagpole = af.flagpole.GetComponent<EnemyFlagpoleController>();
                flagpole.active = false;
                af.player = player.transform;
                // The flagpole has been woken facing left (direction -1), and the zone is
                // destroyed.
                check = () => Assert.True(flagpole.active && flagpole.direction == -1 && zone == null);
                break;
            case "ActivateGameObjects":
                var hidden = new GameObject("Hidden");
                hidden.SetActive(false);
                zone.AddComponent<ActivateGameObjects>().gos = new[] { hidden };
                check = () => Assert.True(hidden.activeSelf);
                break;
            case "ActivateGrabby":
                var grabby = Enemy("Grabby", 25).transform;
                zone.AddComponent<ActivateGrabby>().gos = new[] { grabby.gameObject };
                check = () => Assert.True(grabby.position.x < 24.5f);
                break;
            case "BridgeTrigger":
                var bt = zone.AddComponent<BridgeTrigger>();
                var brick = Brick(8, 3);
                bt.bricks = new[] { brick.GetComponent<BrickController>() };
                bt.boss = new GameObject("Boss");
                bt.boss.AddComponent<Animator>();
                // The brick has either been destroyed or fallen below y 2.
                check = () => Assert.True(!brick || brick.transform.position.y < 2);
                break;
            case "FakeFinish":
                var ff = zone.AddComponent<FakeFinish>();
                ff.sword = new GameObject("Sword");
                ff.bridge = Solid("Bridge", 9, 3, 2, 0.5f, "Bridge").AddComponent<BridgeController>();
                ff.player = player;
                ff.fakeFinishLevelMax = Mark("FakeMax", 70, 0).gameObject;
                check = () =>
                {
                    // First the sword is gone, the bridge has dropped below 3 and input is off.
                    // 300 frames later the bridge is gone, the player has walked past x 3 and the
                    // camera maximum is the mark at x 70.
                    Assert.True(!ff.sword && ff.bridge.transform.position.y < 3 && player.ignoreInput);
                    Run(300);
                    Assert.True(!ff.bridge && P.x > 3, "walks on to " + P.x);
                    Assert.Same(ff.fakeFinishLevelMax.transform, Follow.cameraMax);
                };
                break;
            case "GrabFlagPole":
                var gf = zone.AddComponent<GrabFlagPole>();
                gf.grabbyGO = Enemy("Grabby", 9);
                // The level's own flagpole object.
                gf.flagPole = Find("FlagPole");
                gf.playerGO = player.gameObject;
                // Input is off beforehand, so the check shows that the zone turned it back on.
                player.ignoreInput = true;
                check = () =>
                {
                    Assert.False(player.ignoreInput);
                    Assert.Null(gf.flagPole.GetComponent<BoxCollider2D>());
                    Assert.True(gf.flagPole.GetComponent<FlagPoleController>().simulate);
                };
                break;
            case "MakeSpikesFall":
                var spikes = Solid("Spikes", 8, 3, 1, 0.5f, "Spikes", "Trigger").AddComponent<SpikesController>();
                zone.AddComponent<MakeSpikesFall>().gos = new[] { spikes };
                check = () => Assert.True(spikes.transform.position.y < 2);
                break;
            case "PedroBearJump":
                var pj = zone.AddComponent<PedroBearJump>();
                pj.origin = Mark("Origin", 7, 0.6f);
                pj.velocity = new Vector2(2, 8);
                check = () =>
                {
                    var bear = Object.FindObjectOfType<PedroBearController>();
                    Assert.True(bear.direction == 1 && bear.speed == 2 && bear.transform.position.x > 7);
                };
                break;
            case "PushApartTransforms":
                var pa = zone.AddComponent<PushApartTransforms>();
                pa.left = Mark("Left", 4, 3);
                pa.right = Mark("Right", 6, 3);
                pa.t = 0.5f;
                pa.speed = 2;
                // The marks start 2 apart at x 4 and 6 and must each end 1 unit further out, at 3
                // and 7.
                check = () => Assert.True(Math.Abs(pa.left.position.x - 3) < 0.1f && Math.Abs(pa.right.position.x - 7) < 0.1f);
                break;
            case "ShootLaser":
                var sl = zone.AddComponent<ShootLaser>();
                sl.box = Find("Box").GetComponent<BoxController>();
                // The level's Box is made empty before the laser check.
                sl.box.type = BoxType.Empty;
                sl.laser = new GameObject("Laser");
                sl.laser.SetActive(false);
                check = () => Assert.True(sl.laser.activeSelf);
                break;
            case "TriggerActivatable":
                var sleeper = Sleeper(9);
                zone.AddComponent<TriggerActivatable>().gos = new[] { sleeper };
                check = () => Assert.True(sleeper.transform.position.x < 8.8f);
                break;
            case "TrueEnding":
                var te = zone.AddComponent<TrueEnding>();
                te.player = player;
                te.creditSong = song;
                // Input is off, the player has moved right of x 2, and the BGM source is playing
                // the credit song.
                check = () => Assert.True(player.ignoreInput && P.x > 2 && music.clip == song && music.isPlaying);
                break;
        }
        // The component is fetched through the type UnityTriggerController, so this one line makes
        // every case's component react to the player.
        zone.GetComponent<UnityTriggerController>().collisionType = SA1.CollisionType.Player;
        Run(40);
        check();
    }

    /// <summary>
    /// Each round lifts the zones 20 units for one frame and puts them back for the next. The
    /// player thus leaves every zone and enters it again once per round.
    /// </summary>
    static void Toggle(Component[] zones, int times)
    {
        for (int i = 0; i < times; i++)
        {
            // if (z) skips zones already destroyed, such as those that have spent their pull
            // count.
            foreach (var z in zones) if (z) z.transform.position += new Vector3(0, 20, 0);
            EngineHost.RunFrame();
            foreach (var z in zones) if (z) z.transform.position -= new Vector3(0, 20, 0);
            EngineHost.RunFrame();
        }
    }

    /// <summary>
    /// A 2 × 2 PedroBearJump trigger at (x, 1) that reacts to the player, with origin (9, 0.6) and
    /// velocity (1, 0).
    /// </summary>
    static PedroBearJump BearZone(float x)
    {
        var t = Trig("BearZone", x, 1, 2, 2).AddComponent<PedroBearJump>();
        t.collisionType = SA1.CollisionType.Player;
        t.origin = Mark("Origin", 9, 0.6f);
        t.velocity = new Vector2(1, 0);
        return t;
    }

    [Fact]
    public void PullCountIsSpentThenTheZoneGoesAndSingleRunScriptsRunOnce()
    {
        Play();
        var bombs = Zone("SA1.MakeBombJump", 1, "400", "100");
        var rockets = Zone("SA1.LaunchRocket", 1, "600", "100", "0", "500");
        var bears = BearZone(1);
        // bombs and bears may fire twice. rockets keeps the default pull count.
        bombs.pullCount = bears.pullCount = 2;
        EngineHost.RunFrame();
        // The first frame and two toggles give each zone up to three entries.
        Toggle(new Component[] { bombs, rockets, bears }, 2);
        Run(2);
        Assert.Equal(2, Count<SpikeGoombaController>());
        Assert.Equal(2, Count<PedroBearController>());
        Assert.Equal(1, Count<RocketController>());
        // bombs and bears fired twice and were destroyed. The rocket zone fired once and is still
        // there.
        Assert.True(!bombs && !bears && rockets);
    }

    [Fact]
    public void ZonePullsOnlyForItsCollisionTypeAndOnlyFromAnAllowedSide()
    {
        Play();
        // The player (x 1) enters these zones through their left side, and the low one through its top.
        var noLeft = Zone("SA1.MakeBombJump", 1.5f, "400", "100");
        var noRight = Zone("SA1.MakeBombJump", 1.5f, "400", "100");
        var enemies = Zone("SA1.MakeBombJump", 1.5f, "400", "100");
        var onlyTop = Zone("SA1.MakeBombJump", 1, "400", "100");
        onlyTop.transform.position = new Vector3(1, -0.5f, 0);
        PedroBearJump bears = BearZone(1.5f), enemyBears = BearZone(1.5f);
        noLeft.canCollideFromLeft = noRight.canCollideFromRight = bears.canCollideFromTop = false;
        onlyTop.canCollideFromLeft = onlyTop.canCollideFromRight = onlyTop.canCollideFromBottom = false;
        enemies.collisionType = enemyBears.collisionType = SA1.CollisionType.Enemy;
        Component[] zones = { noLeft, noRight, enemies, bears, enemyBears, onlyTop };
        Run(3);
        // Among the bomb zones, noRight and onlyTop fire: noLeft blocks its left side and enemies
        // reacts to enemies only, so there are 2. Among the bear zones only bears fires, because
        // its blocked top plays no part here.
        Assert.Equal(2, Count<SpikeGoombaController>());
        Assert.Equal(1, Count<PedroBearController>());

        // now through their right side
        foreach (var z in zones) z.transform.position = new Vector3(0.5f, 1, 0);
        // The zones now span x -0.5 to 1.5, with the player inside near their right side, and one
        // toggle makes the player enter them again.
        Toggle(zones, 1);
        Run(2);
        // noLeft now fires and noRight does not, and bears fires again, so there is one more of
        // each kind: 3 and 2.
        Assert.Equal(3, Count<SpikeGoombaController>());
        Assert.Equal(2, Count<PedroBearController>());
    }

    [Fact]
    public void BridgeSensorShakesThenDropsItsBridgePartWhenThePlayerEnters()
    {
        Play();
        // The 2 × 0.5 bridge part at (9, 3) has a kinematic body.
        var part = Solid("BridgePart", 9, 3, 2, 0.5f);
        part.AddComponent<Rigidbody2D>().isKinematic = true;
        // The sensor at x 4 spans 3.5 to 4.5, away from the player at x 1, so the first 30 frames
        // leave the part where it is.
        var sensor = Trig("Sensor", 4, 1, 1, 2).AddComponent<BridgeAndSensorController>();
        sensor.bridgePart = part;
        sensor.shakeTime = 0.1f;
        Run(30);
        Assert.Equal(new Vector3(9, 3, 0), part.transform.position);

        // The sensor is moved onto the player. One frame later the part has been shaken 0.02 to
        // the right.
        sensor.transform.position = new Vector3(1, 1, 0);
        EngineHost.RunFrame();
        Assert.Equal(9.02f, part.transform.position.x, 3);
        Run(60);
        // After the shake time the sensor reports falling and the part has dropped below 2.5.
        Assert.True(sensor.falling && part.transform.position.y < 2.5f, "fell to " + part.transform.position.y);
    }
}
