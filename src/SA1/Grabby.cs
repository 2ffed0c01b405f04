/*
 * Drives an enemy that waits off screen, then walks under its own gravity, reverses at blocks, and
 * grabs the player, a purple mushroom or a flag pole to hold and then throw it. Collisions reach
 * it through the controller's collision event, the pre-step check, and direct calls from other
 * objects. Each grab starts a coroutine guarded by playerGrab, and the coroutine uses stopMovement
 * and thrownObject to freeze the walk and pin the held object during Update. SpawnOutOfBox runs a
 * separate rising mode until FinishedSpawning ends it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace SA1
{
    public class Grabby : MonoBehaviour, ICollisionType, ICollisionDirector
    {
        Controller2D controller;
        public float speed = 1f;

        /// <summary>
        /// -1 walks left and 1 walks right; FlipX and the post-throw scale of -direction keep the
        /// sprite facing the walking direction.
        /// </summary>
        public int direction = -1;

        float gravity = -15f;
        Vector2 velocity = new Vector2();

        /// <summary>
        /// Horizontal distance from the camera at which the enemy wakes, set in Start.
        /// </summary>
        float activateDiff;
        public bool active = false;

        public CollisionType collisionType = SA1.CollisionType.Grabby;
        bool stopMovement = false;
        /// <summary>
        /// Stays set for the whole grab-and-throw sequence, so contacts during it start no second
        /// coroutine.
        /// </summary>
        bool playerGrab = false;

        public Sprite throwSprite;
        public Sprite walkSprite;

        public Transform throwOffset;
        public Vector2 throwVelocity;
        public Vector2 throwVelocityMushroom;

        public AudioClip spawnClip;
        bool spawning = false;
        public float spawnSpeed = 1f;
        Transform thrownObject;

        BoxCollider2D boxCollider;
        Vector3 spawnOrigin;

        /// <summary>
        /// Once set, gravity is no longer applied, so the enemy keeps the upward speed the
        /// trampoline gave it.
        /// </summary>
        bool bounced = false;
        public AudioClip bounceSoundClip;

        // Use this for initialization
        void Start()
        {
            controller = GetComponent<Controller2D>();
            controller.onControllerCollidedEvent += OnControllerCollision;

            // orthographicSize * aspect is half the visible width; for example, size 5 and aspect
            // 16/9 give about 8.89, plus 0.5 makes 9.39, so the enemy activates just before it
            // enters the view.
            activateDiff = Camera.main.orthographicSize * Camera.main.aspect + 0.5f;

            boxCollider = GetComponent<BoxCollider2D>();
        }

        // Update is called once per frame
        void Update()
        {
            // An inactive enemy does nothing, not even fall, until the camera comes close; once
            // activated, it never goes back.
            if (!active)
            {
                float distX = Mathf.Abs(transform.position.x - Camera.main.transform.position.x);
                if (distX <= activateDiff)
                {
                    active = true;
                }
                return;
            }

            // After a trampoline bounce it rises at 12 units per second with no gravity and is
            // removed once it is above 30.
            if (transform.position.y > 30)
            {
                Destroy(gameObject);
            }

            // Keeps a held player or mushroom at the throw point every frame until the throw
            // clears thrownObject.
            if (thrownObject != null)
            {
                thrownObject.position = throwOffset.position;
            }

            if (spawning)
            {
                // While the enemy rises out of a box, its collider stretches downward. The top
                // stays at 0.46 - 0.02 = 0.44 above the pivot, and the height is 0.46 plus half
                // the rise. For example, after rising 0.92, h is 0.92 and the offset is -0.02, the
                // same values FinishedSpawning sets.
                float h = 0.46f + (transform.position.y - spawnOrigin.y) / 2;
                boxCollider.size = new Vector2(boxCollider.bounds.size.x, h);
                boxCollider.offset = new Vector2(boxCollider.offset.x, 0.46f - h / 2 - .02f);
                // Ray spacing is recomputed because the collider size changed this frame.
                controller.CalculateRaySpacing();
                controller.Move(new Vector2(0, spawnSpeed) * Time.deltaTime, false);
                return;
            }

            if (!bounced)
            {
                velocity.y += Time.deltaTime * gravity;
            }

            velocity.x = speed * direction;

            if (stopMovement)
            {
                velocity.x = 0f;
            }

            // Landing zeroes the fall speed, and a direction of 0 is turned into walking left.
            if (controller.collisions.below)
            {
                velocity.y = 0f;

                if (direction == 0)
                {
                    direction = -1;
                }
            }

            controller.Move(velocity * Time.deltaTime, false);

            // Fall thru
            if (transform.position.y < -1)
            {
                Destroy(gameObject);
            }
        }

        // Collision with stuff and player below
        public void CollisionWithPlayer(Player player, RaycastHit2D hit)
        {
            if (!playerGrab)
            {
                // The player is frozen at once, one frame before the coroutine starts holding
                // them.
                player.dontCallMoveOnController = true;
                player.ignoreInput = true;

                playerGrab = true;
                StartCoroutine(nameof(GrabAndThrowPlayer), player);
            }
        }

        public void CollisionWithMushroom(PurpleMushroomController mushroom)
        {
            if (!playerGrab)
            {
                playerGrab = true;
                mushroom.dontMove = true;

                StartCoroutine(nameof(DoGrabAndThrowMushroom), mushroom);
            }
        }

        /// <summary>
        /// Returns false for hits it handles itself or ignores (enemies, trampolines hit from
        /// above, and the player from below while holding), and true for everything else.
        /// </summary>
        public bool CollisionPreStep(RaycastHit2D hit)
        {
            if (hit.collider.CompareTag("Enemy"))
            {
                var mushroom = hit.collider.GetComponent<PurpleMushroomController>();
                if (mushroom && !playerGrab)
                {
                    playerGrab = true;
                    mushroom.dontMove = true;

                    StartCoroutine(nameof(DoGrabAndThrowMushroom), mushroom);
                }
                return false;
            }
            else if (hit.collider.CompareTag("Trampooline"))
            {
                // hit from above
                if (hit.normal.y > 0)
                {
                    // The bounce triggers only once; it also stops horizontal walking, which only
                    // the end of a grab coroutine clears.
                    if (!bounced)
                    {
                        SFXPlayer.Play(bounceSoundClip, 1f);

                        bounced = true;
                        stopMovement = true;
                        velocity.y = 12;
                    }
                    return false;
                }

                // not hit from above
                return true;
            }
            else if (hit.collider.CompareTag("Player"))
            {
                // ignore player from below
                if (hit.normal.y < 0 && playerGrab)
                {
                    return false;
                }
                return true;
            }

            return true;
        }

        public void OnControllerCollision(RaycastHit2D hit)
        {
            // Collision with player
            if (hit.collider.CompareTag("Player"))
            {
                if (!playerGrab)
                {

                    var player = hit.collider.GetComponent<Player>();
                    player.dontCallMoveOnController = true;
                    player.ignoreInput = true;

                    playerGrab = true;
                    StartCoroutine(nameof(GrabAndThrowPlayer), player);
                }
                return;
            }

            // Collision with other stuff - Walk other direction
            if (hit.collider.CompareTag("Block"))
            {
                // A block hit with a right-pointing normal lies to the left, so the enemy turns to
                // walk right, and the other way round.
                if (hit.normal.x > 0)
                {
                    direction = 1;
                    FlipX(true);
                }
                else
                {
                    direction = -1;
                    FlipX(false);
                }
            }
        }

        /// <summary>
        /// Flipping makes the x scale negative and unflipping makes it positive; the scale changes
        /// only when its sign differs, so repeated calls have no effect.
        /// </summary>
        private void FlipX(bool flip)
        {
            // Flip
            if (flip)
            {
                if (transform.localScale.x > 0)
                {
                    transform.localScale = new Vector3(-transform.localScale.x, transform.localScale.y, transform.localScale.z);
                }
            }
            // Unflip
            if (!flip)
            {
                if (transform.localScale.x < 0)
                {
                    transform.localScale = new Vector3(-transform.localScale.x, transform.localScale.y, transform.localScale.z);
                }
            }
        }

        IEnumerator GrabAndThrowPlayer(Player player)
        {
            // Waits one frame, so the grab starts on the frame after the collision.
            yield return null;

            Debug.Log("Grab and throw");

            playerGrab = true;
            stopMovement = true;

            GetComponent<SpriteRenderer>().sprite = throwSprite;
            player.transform.position = throwOffset.position;

            // Remove player from flagpole
            player.hitFlagPoleBlock = false;
            player.goingDownFlagPole = false;

            thrownObject = player.transform;

            // Prepare throw
            yield return new WaitForSeconds(0.5f);

            // Throw
            GetComponent<SpriteRenderer>().sprite = walkSprite;
            // Faces a fixed direction for the throw, whatever the walking direction.
            transform.localScale = new Vector3(-1f, 1f, 1f);

            player.SetHorizontalVelocity(throwVelocity.x, false);
            player.SetVerticalVelocity(throwVelocity.y);
            // The player gets control back in two steps: movement at the throw, and input 0.75 s
            // later.
            player.dontCallMoveOnController = false;
            player.notGroundedThisFrame = true;

            thrownObject = null;

            // Walk a little bit
            yield return new WaitForSeconds(0.75f);

            player.ignoreInput = false;

            playerGrab = false;
            stopMovement = false;

            // Restores the facing used by FlipX, where direction 1 gives an x scale of -1.
            transform.localScale = new Vector3(-direction, 1f, 1f);

            yield return null;
        }

        public void GrabAndThrowFlagPole(GameObject flagPole)
        {
            if (!playerGrab)
            {
                playerGrab = true;

                // playerGrab is set here because the flag-pole coroutine does not set it itself.
                StartCoroutine(nameof(DoGrabAndThrowFlagPole), flagPole);
            }
        }

        IEnumerator DoGrabAndThrowMushroom(PurpleMushroomController mushroom)
        {
            yield return null;

            Debug.Log("Grab and throw mushrrom");

            playerGrab = true;
            stopMovement = true;

            GetComponent<SpriteRenderer>().sprite = throwSprite;
            mushroom.transform.position = throwOffset.position;
            mushroom.dontMove = true;
            thrownObject = mushroom.transform;

            // Prepare throw
            yield return new WaitForSeconds(0.5f);

            // Throw
            GetComponent<SpriteRenderer>().sprite = walkSprite;
            transform.localScale = new Vector3(-1f, 1f, 1f);

            mushroom.velocity = throwVelocityMushroom;
            mushroom.dontMove = false;

            thrownObject = null;

            // Walk a little bit
            yield return new WaitForSeconds(0.75f);

            playerGrab = false;
            stopMovement = false;

            transform.localScale = new Vector3(-direction, 1f, 1f);

            yield return null;
        }

        IEnumerator DoGrabAndThrowFlagPole(GameObject flagPole)
        {
            yield return null;

            Debug.Log("Grab and throw flag pole");

            stopMovement = true;

            GetComponent<SpriteRenderer>().sprite = throwSprite;
            // The pole is lifted 2.8 above the throw point and is not tracked through
            // thrownObject, so it stays where it was placed until thrown.
            flagPole.transform.position = throwOffset.position + new Vector3(0f, 2.8f, 0);

            // Prepare throw
            yield return new WaitForSeconds(0.5f);

            // Throw
            GetComponent<SpriteRenderer>().sprite = walkSprite;
            transform.localScale = new Vector3(-1f, 1f, 1f);

            FlagPoleController fp = flagPole.GetComponent<FlagPoleController>();
            fp.velocity = throwVelocity;
            fp.simulate = true;

            // Its collider is removed so the thrown pole no longer collides.
            Destroy(flagPole.GetComponent<BoxCollider2D>());

            // Walk a little bit
            yield return new WaitForSeconds(0.75f);

            playerGrab = false;
            stopMovement = false;

            transform.localScale = new Vector3(-direction, 1f, 1f);

            yield return null;
        }

        /// <summary>
        /// Starts the rise out of the box: Update then moves up at spawnSpeed and stretches the
        /// collider until FinishedSpawning runs after the duration. For example, collider heights
        /// of 0.92 and 1 give 0.46 + 0.5 + 0.1 = 1.06, so at speed 1 the rise lasts 1.08 s.
        /// </summary>
        public void SpawnOutOfBox(BoxController box)
        {
            spawning = true;
            spawnOrigin = transform.position;
            GetComponent<SpriteRenderer>().sortingLayerName = "Entities";
            SFXPlayer.Play(spawnClip, 1f);

            float spawnHeight = GetComponent<BoxCollider2D>().size.y / 2
            + box.GetComponent<BoxCollider2D>().size.y / 2 + .1f;

            float duration = spawnHeight / spawnSpeed + 0.02f;
            Invoke("FinishedSpawning", duration);

        }

        /// <summary>
        /// Restores the normal collider, 0.6 by 0.92, with its centre 0.02 below the pivot.
        /// </summary>
        private void FinishedSpawning()
        {
            spawning = false;
            boxCollider.size = new Vector2(0.6f, 0.92f);
            boxCollider.offset = new Vector2(0f, -.02f);

        }

        public CollisionType CollisionType()
        {
            return collisionType;
        }

    }
}
