/*
 * Moves a 2D platformer character each frame. It reads keyboard or on-screen UI input, turns it
 * into a velocity using derived gravity and smoothed horizontal speed, and passes the frame's
 * displacement to the Controller2D on the same object. Raycast hits come back in two ways:
 * CollisionPreStep answers each hit with a flag, and OnControllerCollision is subscribed in Start
 * to the controller's collision event; Unity trigger overlaps arrive in OnTriggerEnter2D. While
 * ignoreInput is set, Update runs a scripted branch for death, the flag pole, the cloud ride and
 * the pipe coroutines. The currentAnim field doubles as a mode switch: once GoSuper stores SUPER
 * in it, Update, CollisionPreStep, AnimatorPlay and Die all change behaviour.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using SA1;

namespace SA1
{ 
    /// <summary>
    /// Unity adds a Controller2D whenever this component is added, and Start relies on GetComponent
    /// finding it.
    /// </summary>
    [RequireComponent(typeof(Controller2D))]
    public class Player : MonoBehaviour, IDeserializable, ICollisionDirector, ICollisionType
    {

        // max height of jump
        public float maxJumpHeight = 4;
        
        // min height of jump
        public float minJumpHeight = 1;
        
        // duration of the jump
        public float timeToJumpApex = .4f;
        
        // when the player is riding the ground
        public float moveSpeed = 6;

        // they only can float to left or right, not move
        public float airSpeed = 3;
        
        public Vector2 wallJumpClimb;
        public Vector2 wallJumpOff;
        public Vector2 wallLeap;

        // true when the player changed direction in the air, false when grounded
        private bool airHandling = false;

        // sometimes is needed
        public bool notGroundedThisFrame = false;

        // hack because the platforms are lame
        public bool bounceOfEnemy = false;

        // true if player inside a pipe (vertical or horizontal)
        public bool canGoDownPipe = false;

        // only true inside a vertical pipe
        public bool canGoUpPipe = false;
        
        // we need this, if not we check for all the pipes
        public GameObject pipe;

        // if player has bow or no
        public bool hasBow = false;

        // if player can shoot arrow
        public bool canShootArrow = false;
        
        // and we need this too, this is assigned when we click a ground->arrowShooter
        public GameObject arrowShooterScript;

        // sometimes is needed
        [SerializeField]
        public CollisionType collisionType = SA1.CollisionType.Player;

        // if true, play can jump again because was in a platform and platform fell
        public bool StillCanJump = false;

        // when platform falls AND respawns, to avoid double jumps
        public float StillCanJumpDT = 1.0f;

        // true if the player was on ground in the previous frame
        private bool previousCollisionBelow = false;

        // the gravity applied to player
        public float gravity = -10;

        /// <summary>
        /// GoSuper swaps this sprite in, and its bounds also become the new BoxCollider2D size.
        /// </summary>
        public Sprite superSprite;

        // just to flip stuff
        private SpriteRenderer spriteRenderer;
        
        /// <summary>
        /// Derived in Start; it is the upward speed given by a jump, by a held-key enemy bounce and
        /// by an EnemyFlagpole hit.
        /// </summary>
        private float maxJumpVelocity;
        /// <summary>
        /// The cap applied to upward speed when the jump key or UI button is released, which makes
        /// short hops possible.
        /// </summary>
        private float minJumpVelocity;

        /// <summary>
        /// Units per second; it is multiplied by Time.deltaTime before each controller.Move, and
        /// only x and y are ever changed.
        /// </summary>
        private Vector3 velocity;
        /// <summary>
        /// The state that Mathf.SmoothDamp keeps through its ref argument; it must persist across
        /// frames for the smoothing to stay continuous.
        /// </summary>
        private float smoothDampVX;

        // if player is in cinematic (100% of the game)
        public bool ignoreInput = false;

        // when reach a cinematic zone with platform, this is called
        public bool goingToClouds = false;

        // when reach a cinematic zone
        public bool dontCallMoveOnController = false;

        // true if player "dies"
        private bool isDead = false;

        // when we reach the flag pole
        public bool goingDownFlagPole = false;

        // when touch the flag
        public bool hitFlagPoleBlock = false;
        
        // we use it to move the Player using raycast ;)
        private Controller2D controller;
        
        // used to manage animations of Player
        private Animator animator;
        
        // the current player animation name's int hash ID
        private int currentAnim;
        
        // animation names but as ints (hash)
        private int JUMP;
        private int RUN;
        private int FALL;
        private int IDLE;
        private int DIE;
        /// <summary>
        /// Besides naming an animation, this value in currentAnim marks super mode for the whole
        /// class.
        /// </summary>
        private int SUPER;

        // when collected Super Mushroom
        private bool isSuper = false;

        // played if player dies
        public AudioClip deathSoundClip;
        
        // played if player jumps
        public AudioClip jumpSoundClip;

        // when bounce on ground, green ground with trampolines
        public AudioClip bounceSoundClip;

        // if mario dies to a checkpoint
        public Transform checkpoint;

        // we store this here, its the Camera.main GameObject script
        private FollowTarget followScript;

        // so other classes can know when this player jumps
        public delegate void PlayerJumpDelegate( Player player );
        /// <summary>
        /// Invoked only for a ground or coyote jump, not for enemy bounces, trampolines or bouncy
        /// ground.
        /// </summary>
        public PlayerJumpDelegate jumpDelegate;


        // just init everything, like in every code
        void Start()
        {
            // Animator and SpriteRenderer are not required by an attribute, so the GameObject must
            // already carry them.
            animator        = GetComponent<Animator>();

            // Hashing once lets AnimatorPlay and the mode checks compare ints; the strings must
            // match the Animator's state names.
            RUN     = Animator.StringToHash( "player_run" );
            IDLE    = Animator.StringToHash( "player_idle" );
            JUMP    = Animator.StringToHash( "player_jump" );
            FALL    = Animator.StringToHash( "player_fall" );
            DIE     = Animator.StringToHash( "player_die" );
            SUPER   = Animator.StringToHash( "player_super" );


            controller = GetComponent<Controller2D>();
            // After this subscription, every hit the controller raises through
            // onControllerCollidedEvent reaches OnControllerCollision.
            controller.onControllerCollidedEvent += OnControllerCollision;

            spriteRenderer  = GetComponent<SpriteRenderer>();

            // Gravity comes from the max jump height and the time to reach it: h = g * t^2 / 2.
            gravity = -( 2 * maxJumpHeight ) / ( timeToJumpApex * timeToJumpApex );
            // With the defaults maxJumpHeight 4 and timeToJumpApex 0.4, gravity becomes -8 / 0.16
            // = -50, which overwrites the inspector value -10, and maxJumpVelocity becomes 50 *
            // 0.4 = 20. The next line gives sqrt(2 * 50 * 1) = 10 for minJumpVelocity.
            maxJumpVelocity = Mathf.Abs(gravity ) * timeToJumpApex;
            // From v^2 = 2gh.
            minJumpVelocity = Mathf.Sqrt( 2 * Mathf.Abs( gravity ) * minJumpHeight );

            // Cached because NormalUpdate and SuperUpdate read scrollVertically every frame for
            // the fall-death check.
            followScript = Camera.main.GetComponent<FollowTarget>( );

            // Looks up the checkpoint whose ID matches the saved one; if none matches, checkpoint
            // keeps whatever value it was given in the inspector.
            if( GameState.instance.restartFromCheckpoint )
            {
                CheckpointController[] checkpoints = FindObjectsOfType<CheckpointController>( );
                foreach( CheckpointController checkpointController in checkpoints )
                {
                    if( checkpointController.ID == GameState.instance.checkpointID )
                    {
                        checkpoint = checkpointController.transform;
                        break;
                    }
                }

                // The player is placed on the checkpoint before its GameObject is destroyed.
                transform.position = checkpoint.position;
                Destroy( checkpoint.gameObject );
            }
        }

        // when player type on UI
        private bool InputState(InputDirection dir)
        {
            UIGameSceneController inputUI = UIGameSceneController.instance;
            // GetAxisRaw returns unsmoothed values, so any nonzero reading counts as a direction.
            Vector2 rawInput = new Vector2( Input.GetAxisRaw( "Horizontal" ), Input.GetAxisRaw( "Vertical" ) );

            if( inputUI == null )
            {
                // we're on the editor
                switch (dir)
                {
                    case InputDirection.UP:
                        return Input.GetKeyDown( KeyCode.UpArrow );
                    case InputDirection.DOWN:
                        return Input.GetKeyDown( KeyCode.DownArrow );
                    case InputDirection.LEFT:
                        return rawInput.x < 0;
                    case InputDirection.RIGHT:
                        return rawInput.x > 0;
                }
            }

            // With a UI controller present, each keyboard test is ORed with the matching UI flag.
            switch (dir)
            {
                case InputDirection.UP:
                    return Input.GetKeyDown( KeyCode.UpArrow ) || inputUI.inputUp;
                case InputDirection.DOWN:
                    return Input.GetKeyDown( KeyCode.DownArrow ) || inputUI.inputDown;
                case InputDirection.LEFT:
                    return rawInput.x < 0 || inputUI.inputLeft;
                case InputDirection.RIGHT:
                    return rawInput.x > 0 || inputUI.inputRight;
                default:
                    return false;
            }
        }

        // when player type on Editor(PC)
        private bool RawInputUp()
        {
            UIGameSceneController inputUI = UIGameSceneController.instance;
            return ( inputUI != null && inputUI.rawInputUp ) || Input.GetKey( KeyCode.UpArrow );
        }

        // normal or super update
        void Update()
        {
            if( currentAnim != SUPER )
            {
                NormalUpdate();
            }
            else
            {
                SuperUpdate();
            }
        }

        private void NormalUpdate()
        {
            // Dropping below y = -1 kills only when the camera does not scroll vertically; Die
            // returns at once after the first call, so repeated calls here do nothing more.
            if( transform.position.y < -1 && !followScript.scrollVertically )
            {
                Die();
            }

            // Scripted branch: input is not read, one movement case is chosen (death, flag pole,
            // clouds or plain gravity), and the method returns before any normal movement.
            if( ignoreInput )
            {
                float vx = velocity.x;

                if( isDead )
                {
                    // Death uses double gravity with no horizontal motion; Die set velocity.y to
                    // 15, so the player pops up and then drops.
                    velocity.y += gravity * 2 * Time.deltaTime;
                    velocity.x = 0;
                }
                else if( goingDownFlagPole )
                {
                    // Before the flag pole block is hit, the player slides down at the constant
                    // slideDownPoleVelocity; afterwards they walk right at 2 under normal gravity.
                    if( hitFlagPoleBlock )
                    {
                        velocity.x = 2.0f;
                        velocity.y += gravity * Time.deltaTime;
                    }
                    else
                    {
                        velocity.y = slideDownPoleVelocity;
                        velocity.x = 0;
                    }
                }
                else if( goingToClouds )
                {
                    // The player rises at 10 units per second. Once above y = 20, control returns,
                    // and if no SwitchToCloudArea exists in the scene, the player dies.
                    velocity.y = 10;
                    velocity.x = vx;

                    if( transform.position.y > 20 )
                    {
                        ignoreInput = false;
                        goingToClouds = false;

                        // lets see if we reached the pipe trigger
                        SwitchToCloudArea switcher = FindObjectOfType<SwitchToCloudArea>();
                        if( switcher )
                        {
                            switcher.OnSwitchToArea();
                        }
                        else
                        {
                            // we didnt reach it, so die
                            Die();
                        }
                    }
                }
                else
                {
                    velocity.y += gravity * Time.deltaTime;
                }

                // Skipping the zeroing for one frame keeps an upward speed set this frame, by Die
                // or an EnemyFlagpole hit, from being cancelled by the collision flags left over
                // from the last move.
                if( notGroundedThisFrame )
                {
                    notGroundedThisFrame = false;
                }
                else if( controller.collisions.above || controller.collisions.below )
                {
                    velocity.y = 0;
                }

                // The pipe coroutines set this flag and move the transform themselves, so the
                // controller must not also move the player.
                if( !dontCallMoveOnController )
                {
                    controller.Move( velocity * Time.deltaTime, false );
                }

                // Keeps the walk-off right at 2 units per second and facing right after the pole,
                // choosing FALL only while descending in the air.
                if( hitFlagPoleBlock )
                {
                    velocity.x = 2.0f;
                    spriteRenderer.flipX = false;

                    if( velocity.y < 0 && !controller.collisions.below )
                    {
                        AnimatorPlay( FALL );
                    }
                    else
                    {
                        AnimatorPlay( RUN );
                    }
                }

                return;
            }

            // Normal branch: LEFT is tested first, so it wins when both directions are reported.
            float moveX = 0;

            if( InputState( InputDirection.LEFT  ) )
            {
                moveX= -1;
            }
            else if( InputState( InputDirection.RIGHT ) )
            {
                moveX = 1;
            }

            // Hitting a wall zeroes horizontal speed, so the SmoothDamp below starts from rest
            // instead of from the speed the player had before the wall.
            if( controller.collisions.left || controller.collisions.right )
            {
                velocity.x = 0;
            }

            float localMoveSpeed = moveSpeed;

            // airHandling turns on when the player, airborne, pushes against their current
            // horizontal motion, and stays on until landing. For example, moving right at 6 and
            // pressing left sets the target to -3 (airSpeed) rather than -6.
            if( !controller.collisions.below && !airHandling )
            {
                if( ( velocity.x < 0 && moveX > 0 ) ||
                    ( velocity.x > 0 && moveX < 0 ) )
                {
                    airHandling = true;
                }
            }

            if( controller.collisions.below )
            {
                airHandling = false;
            }
            
            if( airHandling )
            {
                localMoveSpeed = airSpeed;
            }

            float targetVelocityX = moveX * localMoveSpeed;
            // SmoothDamp's maximum speed: 10 when accelerating, 20 when stopping or turning in the
            // air, and 40 when turning on the ground.
            float maxSpeed = 10;
            
            // Mathf.Sign(0) is 1, so starting left from rest on the ground counts as a turn and
            // gets the cap of 40, while starting right from rest gets 10.
            if( Mathf.Approximately( targetVelocityX, 0 ) ||
                ( Mathf.Sign( velocity.x ) != Mathf.Sign( targetVelocityX )  ) )
            {
                // we want to stop
                if( !controller.collisions.below || Mathf.Approximately( targetVelocityX, 0 ) )
                {
                    // we are on air
                    maxSpeed = 20;
                }
                else
                {
                    // moving in current direction with input
                    maxSpeed = 40;
                }
            }

            // The 0.1 s smooth time reaches the target quickly but only approaches it gradually.
            float velX = Mathf.SmoothDamp( velocity.x, targetVelocityX, ref smoothDampVX, 0.1f, maxSpeed );
            // Snapping within 0.1 makes the speed reach the target exactly, so the RUN/IDLE check
            // below sees a true zero when stopping.
            if( Mathf.Abs( velX - targetVelocityX ) < 0.1f )
            {
                velX = targetVelocityX;
            }

            velocity.x = velX;

            // These animation choices use collision flags from the previous frame's Move; the
            // airborne FALL and JUMP checks below override RUN or IDLE when not grounded.
            if( controller.collisions.below )
            {
                if( Mathf.Abs( velocity.x ) > 0 )
                {
                    AnimatorPlay( RUN );
                }
                else
                {
                    AnimatorPlay( IDLE );
                }
            }

            // Facing changes only with input, so the sprite keeps its last direction while idle or
            // sliding.
            if( moveX > 0 )
            {
                spriteRenderer.flipX = false;
            }
            else if( moveX < 0 )
            {
                spriteRenderer.flipX = true;
            }

            if( velocity.y < 0 && !controller.collisions.below )
            {
                AnimatorPlay(FALL);
            }

            if( velocity.y > 0 && !controller.collisions.below )
            {
                AnimatorPlay(JUMP);
            }

            // if we were on ground, and not now, and we are moving below
            // so is falling, we need still to jump hehe
            if( previousCollisionBelow && !controller.collisions.below && velocity.y < 0 )
            {
                // Opens a coyote window of StillCanJumpDT seconds after walking off a ledge. This
                // fires on the first airborne frame because the last grounded Move zeroed
                // velocity.y and gravity has since made it negative; a jump leaves velocity.y
                // positive, so it does not fire then.
                StillCanJump = true;
                StartCoroutine("ResetStillCanJump");
            }

            // A jump needs a fresh press and either ground below or an open coyote window;
            // clearing StillCanJump limits the window to one jump.
            if( InputState( InputDirection.UP ) )
            {
                if ( controller.collisions.below || StillCanJump ) // we at the ground
                {
                    StillCanJump = false;

                    velocity.y = maxJumpVelocity;
                    AnimatorPlay(JUMP);

                    if( jumpDelegate != null )
                    {
                        jumpDelegate( this );
                    }

                    // The jump sound plays only when SFX is enabled in the saved game data.
                    if( GameState.instance.gameData.SFX )
                    {
                        SFXPlayer.Play( jumpSoundClip );
                    }
                }
            }

            // Other code sets bounceOfEnemy and this consumes it once. Only a held Up gives the
            // full jump speed; otherwise velocity.y is left unchanged here.
            if( bounceOfEnemy )
            {
                bounceOfEnemy = false;
                if( RawInputUp( ) )
                {
                    velocity.y = maxJumpVelocity;
                }
            }

            UIGameSceneController inputUI = UIGameSceneController.instance;
            // Releasing jump while rising faster than minJumpVelocity cuts the speed; with the
            // defaults, a jump at 20 released early drops to 10.
            if( Input.GetKeyUp( KeyCode.UpArrow ) || ( inputUI != null && inputUI.inputUpReleased ) )
            {
                if( velocity.y > minJumpVelocity )
                {
                    velocity.y = minJumpVelocity;
                }
            }

            // go down pipe and die, or go up pipe
            if( ( InputState( InputDirection.DOWN ) && canGoDownPipe ) ||
                ( 
                    canGoUpPipe || 
                    ( canGoDownPipe && !pipe.GetComponent<PipeController>().verticalPipe ) 
                ) )
            {
                if( canGoDownPipe )
                {
                    if( pipe.GetComponent<PipeController>().verticalPipe )
                    {
                        StartCoroutine( "GoDownPipe" );
                    }
                    else if( controller.collisions.below )
                    {
                        // A horizontal pipe is entered only while standing on ground.
                        StartCoroutine( "GoDownHorizontalPipe" );
                    }
                }
                else
                {
                    StartCoroutine( "GoUpPipe" );
                }
            }

            // Recorded before Move, so on the next frame the coyote check compares the grounded
            // state before that move with the state after it.
            previousCollisionBelow = controller.collisions.below;

            velocity.y += gravity * Time.deltaTime;

            // The horizontal input direction is passed along with the displacement.
            controller.Move( velocity * Time.deltaTime, new Vector2( moveX, 0 ), false );

            // The same one-frame skip as in the scripted branch protects upward speeds that were
            // just set.
            if( notGroundedThisFrame )
            {
                notGroundedThisFrame = false;
            }
            else if (controller.collisions.above || controller.collisions.below)
            {
                velocity.y = 0;
            }
        }

        /// <summary>
        /// Used by the bouncy-ground response with 7, and open to the objects the player touches.
        /// </summary>
        public void SetVerticalVelocity( float VY )
        {
            velocity.y = VY;
        }

        /// <summary>
        /// Switches to IDLE only when asked and when the new speed is exactly zero.
        /// </summary>
        public void SetHorizontalVelocity( float VX, bool updateAnim = false )
        {
            velocity.x = VX;

            if( updateAnim && VX == 0 )
            {
                AnimatorPlay( IDLE );
            }
        }

        /// <summary>
        /// Super mode ignores input, has no horizontal motion and falls at half gravity.
        /// </summary>
        private void SuperUpdate()
        {
            if( transform.position.y < -1 && !followScript.scrollVertically )
            {
                // currentAnim is cleared first because Die returns immediately while currentAnim
                // is SUPER.
                currentAnim = 0;
                Die();
            }

            velocity.x = 0;
            velocity.y += gravity * 0.5f * Time.deltaTime;
            controller.Move( velocity * Time.deltaTime, new Vector2( 0, 0 ), false );
        }

        /// <summary>
        /// Closes the coyote window after StillCanJumpDT seconds whether or not the jump was used;
        /// each ledge walk-off starts its own instance.
        /// </summary>
        private IEnumerator ResetStillCanJump()
        {
            yield return new WaitForSeconds( StillCanJumpDT );
            StillCanJump = false;
            yield return null;
        }

        /// <summary>
        /// Chooses super or normal hit handling with the same currentAnim test that Update uses.
        /// </summary>
        public bool CollisionPreStep(RaycastHit2D hit)
        {
            if( currentAnim != SUPER )
            {
                return NormalCollisionPreStep( hit );
            }

            return SuperCollisionPreStep( hit );
        }

        /// <summary>
        /// Every hit in super mode breaks the object if it has an IBreakable, and the answer is
        /// always false.
        /// </summary>
        private bool SuperCollisionPreStep(RaycastHit2D hit)
        {
            IBreakable breakable = hit.collider.GetComponent<IBreakable>( );
            if( breakable != null )
            {
                breakable.Break( );
            }

            return false;
        }

        /// <summary>
        /// Tags are tested in order and the first match decides; an unmatched tag, or a matched
        /// case that returns nothing itself, falls through to true. A hit.normal.y below 0 means
        /// the surface faces down, so the player struck it from below.
        /// </summary>
        private bool NormalCollisionPreStep( RaycastHit2D hit )
        {
            if( hit.collider.CompareTag( "Box" ) )
            {
                BoxController boxCollided = hit.collider.GetComponent<BoxController>();

                // A CantTouch box reacts only to hits from below; side or top hits fall through to
                // true.
                if( boxCollided.type == BoxType.CantTouch )
                {
                    if( hit.normal.y < 0 )
                    {
                        boxCollided.HitFromBottom( );
                        return false;
                    }
                }
                else if( boxCollided.type == BoxType.Invisibox )
                {
                    // An Invisibox answers true only when struck from below outside scripted
                    // movement; from above or the side it answers false.
                    if( hit.normal.y >= 0 || ignoreInput )
                    {
                        return false;
                    }
                }
                else if( boxCollided.type == BoxType.Empty && goingToClouds )
                {
                    return false;
                }
            }
            else if( hit.collider.CompareTag( "Bow" ) )
            {
                Destroy( hit.collider.gameObject );
                Debug.Log( "FakeFinishGame" );

                return false;
            }
            else if( hit.collider.CompareTag( "FireFlower" ) )
            {
                Destroy( hit.collider.gameObject );
                Die( );

                return false;
            }
            else if( hit.collider.CompareTag( "Platform" ) ||
                hit.collider.CompareTag( "OneWayGround" )  )
            {
                // Platforms and one-way ground answer false for hits from below and true from
                // above or the side.
                if( hit.normal.y < 0 )
                    return false;
            }
            else if( hit.collider.CompareTag( "Bridge" ) && hit.collider.isTrigger )
            {
                return false;
            }
            else if( hit.collider.CompareTag( "Brick" ) &&
                hit.collider.GetComponent<BrickController>().breaksOnTouch )
            {
                hit.collider.GetComponent<BrickController>().Explode( );
                return false;
            }
            else if( hit.collider.CompareTag( "GreenQuestionmark" ) )
            {
                // For these tags the touched object's own pre-step method decides the answer.
                return hit.collider.GetComponent<GreenQuestionmarkController>().
                    CollisionWithPlayerPrestep( this );
            }
            else if( hit.collider.CompareTag( "Coin" ) )
            {
                return
                    hit.collider.GetComponent<FloatingCointController>().
                    CollisionWithPlayerPreStep( this );
            }
            else if( hit.collider.CompareTag( "BreakingPlatform" ))
            {
                return hit.collider.GetComponent<BreakingPlatformController>().
                    CollisionWithPlayerPreStep( this, hit );
            }
            else if (hit.collider.CompareTag ("Grabby")) {
                hit.collider.GetComponent<Grabby>().CollisionWithPlayer(this, hit);
                return false;
            }
            else if (hit.collider.CompareTag ("RocketGoomba")) {
                hit.collider.GetComponent<Enemy>().CollisionWithPlayer(this, hit);
                return false;
            }
            else if (hit.collider.CompareTag ("Rocket")) {
                return false;
            }
            else if ( hit.collider.CompareTag( "BouncyGround")) {
                SFXPlayer.Play(bounceSoundClip, 0.5f);
                SetVerticalVelocity(7);
                return false;
            }
            else if (hit.collider.CompareTag ("Trampooline")) {
                // A hit.normal.y above 0 means the player landed on top, which bounces them; a hit
                // from the side or below answers true.
                if (hit.normal.y > 0) { // from above?
                    hit.collider.GetComponent<Trampooline>().BouncePlayer(this);
                    return false;
                } else {
                    return true;
                }
            }
            else if( hit.collider.CompareTag( "Balerina" ) )
            {
                // Landing on top knocks it over and bounces the player at 7; touching it from any
                // other direction kills.
                if( hit.normal.y > 0 )
                {
                    hit.collider.GetComponent<Ballerina>( ).Fall();
                    velocity.y = 7;
                }
                else
                {
                    Die( );
                }

                return false;
            }
            else if (hit.collider.CompareTag("BigCatBlock")) {
                Die();
                return false;
            }
            else if( hit.collider.CompareTag( "Lava" ) )
            {
                Die( );
                return false;
            }
            else if( hit.collider.CompareTag( "FireBall" ) )
            {
                Die( );
                return false;
            }
            else if( hit.collider.CompareTag( "OnOffBox" ) )
            {
                return hit.collider.GetComponent<OnOffBlock>().HitByPlayerPreStep( hit );
            }
            else if( hit.collider.CompareTag( "WhiteNoteBlock" ) )
            {
                // Only a landing from above notifies the block, and the answer is false either
                // way.
                if( hit.normal.y > 0 )
                {
                    hit.collider.GetComponent<WhiteNoteBlock>( ).CollisionWithPlayer( this );
                }
                return false;
            }
            else if( hit.collider.CompareTag( "MainCamera" ) )
            {
                // The camera-tagged collider answers true until hitFlagPoleBlock is set, and false
                // afterwards.
                if( hitFlagPoleBlock )
                    return false;

                return true;
            }

            return true;
        }

        /// <summary>
        /// Reacts to each hit raised through the controller's event by calling the touched object's
        /// own handler. Box and Block hits are ignored during the flag pole descent.
        /// </summary>
        private void OnControllerCollision( RaycastHit2D hit )
        {
            if( hit.collider.CompareTag( "Brick" ) )
            {
                hit.transform.GetComponent<BrickController>( ).HitByPlayer( hit );
            }
            else if( hit.collider.CompareTag( "Enemy" ) )
            {
                hit.collider.GetComponent<Enemy>().CollisionWithPlayer( this, hit );
            }
            else if( hit.collider.CompareTag( "Box" ) )
            {
                if( goingDownFlagPole )
                    return;

                hit.collider.GetComponent<BoxController>( ).HitByPlayer( hit );
            }
            else if( hit.collider.CompareTag( "FallingGround" ) )
            {
                GroundController ground = hit.collider.GetComponent<GroundController>( );
                // Falling ground starts falling only when it allows it and the player is standing
                // on it (the normal points up).
                if( ground.fallsWhenTouched )
                {
                    if( hit.normal.y > 0 )
                    {
                        ground.StartFalling( this );
                    }
                }
            }
            else if( hit.collider.CompareTag( "FlagPole" ) )
            {
                if( !goingDownFlagPole )
                {
                    // Snaps the player 0.3 left of the pole, with z set to 0, and starts the
                    // scripted slide. Calling animator.Play directly leaves currentAnim unchanged.
                    transform.position = new Vector3( hit.collider.transform.position.x - 0.3f, transform.position.y, 0 );
                    spriteRenderer.flipX = false;
                    ignoreInput = true;
                    goingDownFlagPole = true;
                    velocity.y = 0;
                    hitFlagPoleBlock = false;
                    animator.Play( FALL );

                    hit.collider.GetComponent<FlagPoleController>( ).LowerFlag( this );

                    // Only the collider component is destroyed, not the GameObject, so the pole
                    // cannot trigger this again while the flag object stays.
                    Destroy( hit.collider );
                }
            }
            else if (hit.collider.CompareTag ("Block")) {
                if( goingDownFlagPole )
                    return;

                hit.collider.GetComponent<BlockController>().CollisionWithPlayer(this, hit);
            }
            else if( hit.collider.CompareTag( "DialogBlock" ) )
            {
                DialogBlockController dialog = hit.collider.GetComponent<DialogBlockController>( );
                if( dialog.spiked )
                {
                    dialog.ShowSpikes( );
                    Die( );
                }
                else if( hit.normal.y < 0 )
                {
                    dialog.ShowDialogBox( true );
                }

            }
            else if( hit.collider.CompareTag( "EnemyFlagpole" ) )
            {
                // Launches the player upward at jump speed. notGroundedThisFrame keeps the
                // end-of-frame zeroing from cancelling it.
                velocity.y = maxJumpVelocity;
                notGroundedThisFrame = true;

                // This local controller is the parent's EnemyFlagpoleController, not the
                // Controller2D field; it is started only if it is not already active.
                EnemyFlagpoleController controller = hit.collider.transform.parent.GetComponent<EnemyFlagpoleController>( );
                if( !controller.active )
                {
                    controller.active = true;
                    controller.direction = 1;
                }
            }
            else if( hit.collider.CompareTag( "NoteBlock" ) )
            {
                hit.collider.GetComponent<NoteBlockController>( ).CollisionWithPlayer( this );
            }
            else if( hit.collider.CompareTag( "GreenPlatform" ) )
            {
                hit.collider.GetComponent<GreenPlatformController>( ).OnCollisionWithPlayer( this );
            }
            else if( hit.collider.CompareTag( "PSwitch" ) )
            {
                // A PSwitch reacts only when stepped on from above.
                if( hit.normal.y > 0 )
                {
                    hit.collider.GetComponent<PSwitchController>( ).CollisionWithPlayerFromAbove( this );
                }
            }
            else if (hit.collider.CompareTag("Spikes")) {
                Die();
            }
        }

        /// <summary>
        /// Unity trigger overlaps. Most of these tags kill outright; a Wreckingball kills only when
        /// moving faster than 10 horizontally.
        /// </summary>
        private void OnTriggerEnter2D( Collider2D other )
        {
            if( other.CompareTag( "Brick" ) )
            {
                other.GetComponent<BrickController>( ).CollidesWithPlayer( GetComponent<Collider2D>() );
            }
            else if (other.CompareTag ("Rocket")) {
                Die();
            }
            else if (other.CompareTag ("BigGoomba")) {
                Die();
            }
            else if (other.CompareTag ("Piano")) {
                Die();
            }
            else if( other.CompareTag( "Laser" ) )
            {
                Die( );
            }
            else if( other.CompareTag( "Rooster" ) )
            {
                // Die runs before the Rooster's own reaction, and the same order holds for Bomb.
                Die( );
                other.GetComponent< Rooster >( ).Troll( );
            }
            else if (other.CompareTag("Wreckingball")) {
                Rigidbody2D rigidBody = other.GetComponent<Rigidbody2D>();
                if (Mathf.Abs(rigidBody.velocity.x) > 10) {
                    Die();
                }
            } else if (other.CompareTag("Bomb")) {
                Die();
                other.GetComponent<BombController>().Explode();
            } else if (other.CompareTag("Spikes")) {
                Die();
            }
        }

        /// <summary>
        /// Runs once, guarded by isSuper. With the animator disabled, the manually set sprite stays
        /// on screen. localScale is reset to one so the collider size taken from the sprite bounds
        /// matches world size. The ray counts are doubled for the larger box (4 becomes 8) and
        /// spacing is recomputed; then every IBreakable overlapping the new box is broken.
        /// </summary>
        public void GoSuper( )
        {
            if( isSuper )
                return;

            isSuper = true;
            currentAnim = SUPER;
            animator.enabled = false;

            SpriteRenderer spriteRenderer = GetComponent<SpriteRenderer>();
            spriteRenderer.sprite = superSprite;
            transform.localScale = Vector3.one;

            BoxCollider2D playerCollider = GetComponent<BoxCollider2D>( );
            playerCollider.size = new Vector2( superSprite.bounds.size.x, superSprite.bounds.size.y );
            controller.horizontalRayCount *= 2;
            controller.verticalRayCount *= 2;
            controller.CalculateRaySpacing( );

            Vector2 min = new Vector2( playerCollider.bounds.min.x, playerCollider.bounds.min.y );
            Vector2 max = new Vector2( playerCollider.bounds.max.x, playerCollider.bounds.max.y );

            Collider2D[] collided = Physics2D.OverlapAreaAll( min, max );
            foreach( var collider in collided )
            {
                // Super player breaks breakable objects
                IBreakable breakable = collider.GetComponent<IBreakable>();
                if( breakable != null )
                {
                    breakable.Break( );
                }
            }
        }

        /// <summary>
        /// Does nothing in super mode, because writing any other hash to currentAnim would end
        /// super mode.
        /// </summary>
        private void AnimatorPlay( int anim )
        {
            if( currentAnim == SUPER )
                return;

            currentAnim = anim;
            animator.Play( anim );
        }

        /// <summary>
        /// Lets other code ask the controller to recompute its ray spacing.
        /// </summary>
        public void RecomputeRaySpacing( )
        {
            controller.CalculateRaySpacing( );
        }

        /// <summary>
        /// First slides horizontally to the pipe's centre in 0.3 s, at dist / 0.3 (0.6 away gives 2
        /// units per second), then sinks at 0.8 for 2 s, about 1.6 units. The local velocity here
        /// is a float, separate from the Vector3 field.
        /// </summary>
        private IEnumerator GoDownPipe()
        {
            ignoreInput = true;
            dontCallMoveOnController = true;

            GetComponent<SpriteRenderer>().sortingLayerName = "PipeRocket";
            // The pipe is copied at the start, so the rest of the coroutine uses this pipe even if
            // the pipe field changes during the animation.
            GameObject takeOffPipe = pipe;
            float time = 0.3f;
            float dist = Mathf.Abs( transform.position.x - pipe.transform.position.x );
            float direction = -Mathf.Sign( transform.position.x - pipe.transform.position.x );
            float velocity = dist / time;
            while( time > 0 )
            {
                float deltaMove = velocity * Time.deltaTime;
                time -= Time.deltaTime;
                transform.Translate( new Vector3( direction * deltaMove, 0, 0 ) );
                yield return 0;
            }

            velocity = 0.8f;
            time = 2;
            while( time > 0 )
            {
                time -= Time.deltaTime;
                transform.Translate( new Vector3( 0, -velocity * Time.deltaTime, 0 ) );
                yield return 0;
            }

            // Check if this pipe just moves me to the next level
            PipeController pipeController = takeOffPipe.GetComponent<PipeController>( );

            IAreaSwitcher areaSwitcher = null;
            if( pipeController.areaSwitcher != null )
            {
                areaSwitcher = pipeController.areaSwitcher.GetComponent<IAreaSwitcher>( );
            }

            // Goes to the next level first, then tries an area switcher, and otherwise rides the
            // pipe: the player is parented to its first child, the trail starts, the pipe takes
            // off and the camera stops following.
            if( takeOffPipe.GetComponent<PipeController>( ).goesToNextLevel )
            {
                // Move us to the next level
                GameState.instance.RunNextLevel( true );
            }
            else if( areaSwitcher != null )
            {
                // Another way of changing the area
                areaSwitcher.SwitchArea( );
            }
            else
            {
                transform.parent = takeOffPipe.transform.GetChild( 0 ).transform;
                takeOffPipe.GetComponent<PipeController>().rocketTrail.Play();
                ParticleSystemRenderer psr = takeOffPipe.GetComponent<PipeController>().rocketTrail.GetComponent<ParticleSystemRenderer>();
                psr.sortingLayerName = "Ground";

                takeOffPipe.GetComponent<PipeController>().TakeOff();
                Camera.main.GetComponent<FollowTarget>().target = null;
            }
        }

        /// <summary>
        /// Mirrors GoDownPipe on the other axis: it aligns vertically with the pipe's centre, then
        /// moves right (+x) at 0.8 for 2 s. It has no area-switcher case.
        /// </summary>
        private IEnumerator GoDownHorizontalPipe( )
        {
            ignoreInput = true;
            dontCallMoveOnController = true;

            GetComponent<SpriteRenderer>( ).sortingLayerName = "PipeRocket";
            GameObject takeOffPipe = pipe;
            float time = 0.3f;
            float dist = Mathf.Abs( transform.position.y - pipe.transform.position.y );
            float direction = -Mathf.Sign( transform.position.y - pipe.transform.position.y );
            float velocity = dist / time;
            while( time > 0 )
            {
                float deltaMove = velocity * Time.deltaTime;
                time -= Time.deltaTime;
                transform.Translate( new Vector3( 0, direction * deltaMove, 0 ) );
                yield return 0;
            }

            velocity = 0.8f;
            time = 2;
            while( time > 0 )
            {
                time -= Time.deltaTime;
                transform.Translate( new Vector3( velocity * Time.deltaTime, 0, 0 ) );
                yield return 0;
            }

            if( takeOffPipe.GetComponent<PipeController>( ).goesToNextLevel )
            {
                // Move us to the next level
                GameState.instance.RunNextLevel( true );
            }
            else
            {
                transform.parent = takeOffPipe.transform.GetChild( 0 ).transform;
                takeOffPipe.GetComponent<PipeController>( ).rocketTrail.Play( );
                ParticleSystemRenderer psr = takeOffPipe.GetComponent<PipeController>( ).rocketTrail.GetComponent<ParticleSystemRenderer>();
                psr.sortingLayerName = "Ground";

                takeOffPipe.GetComponent<PipeController>( ).TakeOff( );
                Camera.main.GetComponent<FollowTarget>( ).target = null;
            }
        }

        /// <summary>
        /// Aligns horizontally with the pipe, rises at 0.8 for 2 s, and then always starts the next
        /// level.
        /// </summary>
        private IEnumerator GoUpPipe()
        {
            ignoreInput = true;
            dontCallMoveOnController = true;

            GetComponent<SpriteRenderer>().sortingLayerName = "PipeRocket";
            float time = 0.3f;
            float dist = Mathf.Abs( transform.position.x - pipe.transform.position.x );
            float direction = -Mathf.Sign( transform.position.x - pipe.transform.position.x );
            float velocity = dist / time;
            while( time > 0 )
            {
                float deltaMove = velocity * Time.deltaTime;
                time -= Time.deltaTime;
                transform.Translate( new Vector3( direction * deltaMove, 0, 0 ) );
                yield return 0;
            }

            velocity = 0.8f;
            time = 2;
            while( time > 0 )
            {
                time -= Time.deltaTime;
                transform.Translate( new Vector3( 0, velocity * Time.deltaTime, 0 ) );
                yield return 0;
            }

           GameState.instance.RunNextLevel( true );
        }

        /// <summary>
        /// Returns at once if already dead or in super mode, so repeated hazard hits do nothing
        /// more.
        /// </summary>
        public void Die()
        {
            if( isDead || currentAnim == SUPER)
                return;

            Camera.main.GetComponent<FollowTarget>().target = null;
            // The controller gets handleNoCollisions and a reset of its collision flags, so stale
            // flags cannot zero the pop-up speed set below.
            controller.handleNoCollisions = true;
            controller.collisions.Reset();

            ignoreInput = true;
            dontCallMoveOnController = false;
            // This upward speed of 15, protected for one frame by notGroundedThisFrame, is pulled
            // down by the double gravity of the scripted death branch.
            velocity.y = 15;
            notGroundedThisFrame = true;

            // Moves the object to the "Trigger" layer, looked up by name.
            gameObject.layer = LayerMask.NameToLayer( "Trigger" );
            isDead = true;

            AnimatorPlay( DIE );
            SFXPlayer.Play(deathSoundClip );

            // A life is taken and saved immediately, before the death screen appears.
            GameState.instance.currentSlot.lives--;
            GameState.instance.SaveData();

            // Records which segment the player died in, using their x position.
            GameState.instance.deathSegment = SegmentsController.instance.SegmentForPosition(transform.position.x);

            UIGameSceneController.instance.muteBGM( );
            UIGameSceneController.instance.ShowDeathLayer( 2.0f );
        }

        /// <summary>
        /// Reads element 2 of the list as a nested list and takes its elements 1 and 2 as X and Y.
        /// Each is divided by 50, so 250 and 100 place the player at (5, 2, 0).
        /// </summary>
        public void Deserialize( List< object > serializedData )
        {
            Debug.Log( "Will deserialize." );
            
            List< object > serializedPosition = serializedData[ 2 ] as List< object >;

            // Convert.ToInt32 rounds a fractional value to the nearest integer and throws if the
            // value cannot be converted.
            int X = Convert.ToInt32( serializedPosition[ 1 ] );
            int Y = Convert.ToInt32( serializedPosition[ 2 ] );

            Debug.Log( "Player: (" + X + "," + Y + ")" );
            transform.position = new Vector3( X / 50.0f, Y / 50.0f, 0 );
        }

        /* New Collisions refactoring */
        public CollisionType CollisionType( )
        {
            // The field's initializer uses SA1.CollisionType because inside this class the bare
            // name CollisionType means this method.
            return collisionType;
        }

        /// <summary>
        /// The vertical speed in units per second while sliding down the flag pole before hitting
        /// the block; -1 means one unit per second down.
        /// </summary>
        public float slideDownPoleVelocity = -1;
    }
}
