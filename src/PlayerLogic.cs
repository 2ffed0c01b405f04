using System.Collections.Generic;
using UnityEngine;


/// <summary>
/// Moves the player with the arrow keys through the CharacterController2D; Deserialize places it
/// from level data.
/// </summary>
public class PlayerLogic : MonoBehaviour, IDeserializable
{
    // movement config
    public float gravity = -25f;
    public float runSpeed = 8f;
    public float groundDamping = 20f; // how fast do we change direction? higher means faster
    public float inAirDamping = 5f;
    public float jumpHeight = 3f;


    [HideInInspector]
    private float normalizedHorizontalSpeed;

    private Prime31.CharacterController2D _controller;
    private Animator _animator;
    private RaycastHit2D _lastControllerColliderHit;
    private Vector3 _velocity;

    private int JUMP;
    private int RUN;
    private int FALL;
    private int IDLE;

    void Awake()
    {
        _animator = GetComponent<Animator>();
        RUN = Animator.StringToHash("player_run");
        IDLE = Animator.StringToHash("player_idle");
        JUMP = Animator.StringToHash("player_jump");
        FALL = Animator.StringToHash("player_fall");

        // listen to some events for illustration purposes
        _controller = GetComponent<Prime31.CharacterController2D>();
        _controller.onControllerCollidedEvent += onControllerCollider;
        _controller.onTriggerEnterEvent += onTriggerEnterEvent;
        _controller.onTriggerExitEvent += onTriggerExitEvent;
    }


    #region Event Listeners

    void onControllerCollider(RaycastHit2D hit)
    {
        if (hit.normal.y == 1f)
            return;

    }


    void onTriggerEnterEvent(Collider2D col)
    {
        Debug.Log("onTriggerEnterEvent: " + col.gameObject.name);
    }


    void onTriggerExitEvent(Collider2D col)
    {
        Debug.Log("onTriggerExitEvent: " + col.gameObject.name);
    }

    #endregion


    // the Update loop contains a very simple example of moving the character around and controlling the animation
    void Update()
    {
        // Zero vertical speed while grounded so gravity does not build up while standing.
        if (_controller.isGrounded)
            _velocity.y = 0;

        if (Input.GetKey(KeyCode.RightArrow))
        {
            normalizedHorizontalSpeed = 1;
            // Negate the x scale to face right; the check keeps a held key from flipping the
            // sprite back each frame.
            if (transform.localScale.x < 0f)
                transform.localScale = new Vector3(-transform.localScale.x, transform.localScale.y, transform.localScale.z);

            if (_controller.isGrounded)
                _animator.Play(RUN);
        }
        else if (Input.GetKey(KeyCode.LeftArrow))
        {
            normalizedHorizontalSpeed = -1;
            if (transform.localScale.x > 0f)
                transform.localScale = new Vector3(-transform.localScale.x, transform.localScale.y, transform.localScale.z);

            if (_controller.isGrounded)
                _animator.Play(RUN);
        }
        else
        {
            normalizedHorizontalSpeed = 0;

            if (_controller.isGrounded)
                _animator.Play(IDLE);
        }


        // we can only jump whilst grounded
        if (_controller.isGrounded && Input.GetKeyDown(KeyCode.UpArrow))
        {
            // Launch speed that peaks at jumpHeight: sqrt(2 * 3 * 25) ≈ 12.25 units per second
            // with the defaults.
            _velocity.y = Mathf.Sqrt(2f * jumpHeight * -gravity);
            _animator.Play(JUMP);
        }


        // apply horizontal speed smoothing it. dont really do this with Lerp. Use SmoothDamp or something that provides more control
        var smoothedMovementFactor = _controller.isGrounded ? groundDamping : inAirDamping; // how fast do we change direction?
        // Lerp clamps t to 1. At 60 fps on the ground t ≈ 0.33, so a third of the gap closes each
        // frame; at 20 fps t reaches 1 and the target speed is hit at once.
        _velocity.x = Mathf.Lerp(_velocity.x, normalizedHorizontalSpeed * runSpeed, Time.deltaTime * smoothedMovementFactor);

        // apply gravity before moving
        _velocity.y += gravity * Time.deltaTime;

        if (_velocity.y < 0 && !_controller.isGrounded)
        {
            _animator.Play(FALL);
        }

        // if holding down bump up our movement amount and turn off one way platform detection for a frame.
        // this lets us jump down through one way platforms
        if (_controller.isGrounded && Input.GetKey(KeyCode.DownArrow))
        {
            // Here velocity.y is only this frame's gravity, so tripling it pushes the controller
            // down through the one-way platform.
            _velocity.y *= 3f;
            _controller.ignoreOneWayPlatformsThisFrame = true;
        }

        // The controller's resulting velocity is read back afterwards, so speed blocked by
        // collisions is not carried into the next frame.
        _controller.move(_velocity * Time.deltaTime);

        // grab our current _velocity to use as a base for all calculations
        _velocity = _controller.velocity;

    }

    public void Deserialize(List<object> serializedData)
    {
        Debug.Log("Will deserialize.");

        // Entry [2] is a list holding x at [1] and y at [2] in level units; 50 level units make
        // one world unit, so (100, 250) becomes (2, 5).
        List<object> serializedPosition = serializedData[2] as List<object>;
        int x = System.Convert.ToInt32(serializedPosition[1]);
        int y = System.Convert.ToInt32(serializedPosition[2]);

        Debug.Log("(" + x + "," + y + ")");
        transform.position = new Vector3(x / 50f, y / 50f, 0f);
    }
}
