/*
 * Drives a walking enemy that moves under gravity through Controller2D and stays dormant until the
 * camera comes near. It can jump in reaction to the player's jumps, rise out of a box, and grow
 * into a super form after touching a red mushroom. Update integrates velocity and moves the
 * controller, which reports hits back through CollisionPreStep and OnControllerCollision. Spawning
 * and the super form change state that Update and the collision handlers read: spawnBoxCollider
 * switches movement to a straight upward rise, and isSuper switches the collision rules and
 * disables jumping.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace SA1
{
    public class SpikeGoombaController : Enemy, ICollisionDirector, ICollisionType, IActivateable, IDeserializable
    {
        /// <summary>
        /// Horizontal speed in units per second, multiplied by direction each frame.
        /// </summary>
        public float speed = 1f;
        /// <summary>
        /// -1 walks left, 1 walks right, and 0 stands still, which is used while rising out of a
        /// box.
        /// </summary>
        public int direction = -1;
        /// <summary>
        /// Upward speed while rising out of a box. It also sets how long the rise lasts.
        /// </summary>
        public float spawnSpeed = 1f;

        public CollisionType collisionType = SA1.CollisionType.Enemy;

        /// <summary>
        /// jumpVelocity is the vertical speed set by a jump. jumpInterval is the largest horizontal
        /// distance to the player that still triggers one.
        /// </summary>
        public float jumpVelocity = 10f;
        public float jumpInterval = 5f;
        /// <summary>
        /// canJump is read only in Start, so changing it later neither subscribes nor unsubscribes
        /// from player jumps.
        /// </summary>
        public bool canJump;
        /// <summary>
        /// Under the default jump rule, a player whose x is greater than this value makes the enemy
        /// jump at any distance.
        /// </summary>
        public float JumpStartX;
        public float gravity = -30f;
        /// <summary>
        /// Public so spawners can set it directly, as MakeBombJump does. y accumulates gravity,
        /// while x is rewritten every frame.
        /// </summary>
        public Vector2 velocity = new Vector2();

        /// <summary>
        /// While false the enemy neither moves nor falls. Update sets it true once the camera is
        /// within half a screen width plus one unit.
        /// </summary>
        public bool active = true;

        Controller2D controller;
        /// <summary>
        /// Non-null only while rising out of a box.
        /// </summary>
        Collider2D spawnBoxCollider;
        public Sprite superSprite;
        public bool SA2behaviour;

        /// <summary>
        /// spawnJump makes the enemy walk right after leaving a box. isSuper marks the
        /// mushroom-powered form.
        /// </summary>
        bool spawnJump;
        bool isSuper;

        float screenWidth;
        Player player;

        // Use this for initialization
        void Start()
        {
            controller = GetComponent<Controller2D>();
            controller.onControllerCollidedEvent += OnControllerCollision;

            // orthographicSize is half the view height, so multiplying by aspect gives half the
            // width: size 5 at 16:9 gives about 8.9.
            screenWidth = Camera.main.orthographicSize * Camera.main.aspect;

            // A Player must exist when canJump is set. The reference is also used in OnDestroy to
            // unsubscribe.
            player = GameObject.FindObjectOfType<Player>();
            if (canJump)
            {
                player.jumpDelegate += OnPlayerJump;
            }
        }

        void Update()
        {
            // A dormant enemy only checks its horizontal distance to the camera. Even in the frame
            // it wakes, it does not move.
            if (!active)
            {
                float xDistance = Mathf.Abs(transform.position.x - Camera.main.transform.position.x);
                if (xDistance <= screenWidth + 1f)
                {
                    active = true;
                }
                return;
            }

            // Falling below y -1 destroys the enemy, but the rest of this frame still runs.
            if (transform.position.y < -1)
            {
                Destroy(gameObject);
            }
            velocity.y += Time.deltaTime * gravity;
            velocity.x = speed * direction;

            // Holding a small downward speed while grounded keeps ground contact detected. A
            // direction of 0 left over from spawning turns into walking left on landing.
            if (controller.collisions.below)
            {
                velocity.y = -0.1f;
                if (direction == 0)
                {
                    direction = -1;
                }
            }

            if (controller.collisions.above)
            {
                velocity.y = 0;
            }

            // During the rise velocity is ignored, but velocity.y keeps accumulating gravity.
            if (spawnBoxCollider != null)
            {
                controller.Move(new Vector2(0, spawnSpeed) * Time.deltaTime);
            }
            else
            {
                controller.Move(velocity * Time.deltaTime);
            }
        }

        /// <summary>
        /// Removing a handler that was never added is harmless for a C# delegate, so this also
        /// covers the canJump == false case.
        /// </summary>
        public void OnDestroy()
        {
            if (player != null)
            {
                player.jumpDelegate -= OnPlayerJump;
            }
        }

        /// <summary>
        /// Reached only through the player's jumpDelegate, which is subscribed only when canJump
        /// was set at Start.
        /// </summary>
        public void OnPlayerJump(Player p)
        {
            if (isSuper)
                return;

            Debug.Log("Player jump");
            if (!controller.collisions.below)
                return;

            float spikeJumperPosition = transform.position.x;
            float playerPosition = p.transform.position.x;

            // SA2 rule: jump when the player is within jumpInterval on either side. For example,
            // enemy at 10, player at 13 and interval 5 give 3 ≤ 5, so it jumps.
            if (SA2behaviour)
            {
                if (Mathf.Abs(spikeJumperPosition - playerPosition) <= jumpInterval)
                {
                    velocity.y = jumpVelocity;
                    // Clearing the flag stops the grounded branch in Update from overwriting the
                    // jump speed with -0.1 before the next Move.
                    controller.collisions.below = false;
                }
            }
            else
            {
                // Default rule: only an enemy to the right of the player jumps, and then only if
                // the player is past JumpStartX or within jumpInterval. Enemy at 10, player at 4,
                // interval 5 and JumpStartX 20 give no jump.
                if (spikeJumperPosition > playerPosition)
                {
                    if (playerPosition > JumpStartX || (spikeJumperPosition - playerPosition) <= jumpInterval)
                    {
                        velocity.y = jumpVelocity;
                        controller.collisions.below = false;
                    }
                }
            }
        }

        /// <summary>
        /// Touching the player kills the player, from any side.
        /// </summary>
        public override void CollisionWithPlayer(Player player, RaycastHit2D hit)
        {
            player.Die();
        }

        /// <summary>
        /// Callback registered in Start for the hits Controller2D reports.
        /// </summary>
        public void OnControllerCollision(RaycastHit2D hit)
        {
            if (hit.collider.CompareTag("Player"))
            {
                Debug.Log("Enemy runs into player");
                Player player = hit.collider.GetComponent<Player>();
                player.Die();
            }
            else if (hit.normal.y == 0)
            {
                // hit a wall
                if (hit.collider.CompareTag("Enemy"))
                {
                    Debug.Log("Hitting enemy");
                }
                // A normal pointing left means the wall is on the right, so the enemy turns left
                // and unflips. Otherwise it turns right and flips.
                if (hit.normal.x < 0)
                {
                    direction = -1;
                    FlipX(false);
                }
                else
                {
                    direction = 1;
                    FlipX(true);
                }
            }
            else if (hit.normal.y > 0)
            {
                // hit the ground.
                if (hit.collider.CompareTag("PSwitch"))
                {
                    // Landing on a P-switch lets the switch react to this enemy.
                    hit.collider.GetComponent<PSwitchController>().CollisionWithSpikeGoombaFromAbove(this);
                }

            }
        }

        /// <summary>
        /// Chooses the rule for a hit by form. The returned flag goes back to Controller2D.
        /// </summary>
        public bool CollisionPreStep(RaycastHit2D hit)
        {
            if (isSuper)
            {
                return SuperCollisionPreStep(hit);
            }
            else
            {
                return NormalCollisionPreStep(hit);
            }
        }

        /// <summary>
        /// A breakable that allows super breaking is broken and returns false. One that refuses
        /// returns true. Any hit without IBreakable returns false.
        /// </summary>
        private bool SuperCollisionPreStep(RaycastHit2D hit)
        {
            IBreakable breakable = hit.collider.GetComponent<IBreakable>();
            if (breakable != null)
            {
                if (breakable.CanBreakBySuper())
                {
                    breakable.Break();
                }
                else
                {
                    return true;
                }
            }
            return false;
        }

        public bool NormalCollisionPreStep(RaycastHit2D hit)
        {
            // Other enemies return false. A red mushroom among them is destroyed and turns this
            // enemy super.
            if (hit.collider.CompareTag("Enemy"))
            {
                // if we hit a red mushroom
                RedMushroomController mushroom = hit.collider.GetComponent<RedMushroomController>();
                if (mushroom != null)
                {
                    Destroy(mushroom.gameObject);
                    GoSuper();
                }
                return false;
            }

            if (hit.collider.CompareTag("Box"))
            {
                BoxController box = hit.collider.GetComponent<BoxController>();
                // An invisible box returns true only when hit from below, with the normal pointing
                // down. From above or the side it returns false. Every other hit returns true.
                if (box.type == BoxType.Invisibox)
                {
                    if (hit.normal.y >= 0) // if normal is up
                        return false;
                    else
                        return true;
                }
            }
            return true;
        }

        /// <summary>
        /// Switches to the super form once; later calls return at once.
        /// </summary>
        public void GoSuper()
        {
            if (isSuper)
                return;
            isSuper = true;
            SpriteRenderer renderer = GetComponent<SpriteRenderer>();
            renderer.sprite = superSprite;
            // Resetting scale to one also clears any horizontal flip. The enemy faces its default
            // way unless the SA2 rule turns it right.
            transform.localScale = Vector3.one;

            if (SA2behaviour)
            {
                direction = 1;
                FlipX(true);
            }

            BoxCollider2D collider = GetComponent<BoxCollider2D>();
            // The collider is resized to the super sprite. Ray counts are then doubled and the
            // spacing recomputed, which must follow the count change.
            collider.size = new Vector2(superSprite.bounds.size.x, superSprite.bounds.size.y);

            controller.horizontalRayCount *= 2;
            controller.verticalRayCount *= 2;
            controller.CalculateRaySpacing();

            Vector2 pointA = new Vector2(collider.bounds.min.x, collider.bounds.min.y);
            Vector2 pointB = new Vector2(collider.bounds.max.x, collider.bounds.max.y);
            // Breaks every IBreakable overlapping the enlarged collider's bounds at the moment of
            // growth.
            Collider2D[] overlappedColliders = Physics2D.OverlapAreaAll(pointA, pointB);
            foreach (Collider2D overlap in overlappedColliders)
            {
                IBreakable breakable = overlap.GetComponent<IBreakable>();
                if (breakable != null)
                {
                    breakable.Break();
                }
            }
        }

        /// <summary>
        /// Invoked by name from SpawnOutOfBox, so renaming it breaks the call without a compile
        /// error. It ends the rise.
        /// </summary>
        private void FinishedSpawning()
        {
            spawnBoxCollider = null;
            GetComponent<SpriteRenderer>().sortingLayerName = "Enemies";
        }

        private void MoveToEnemiesSortingLayer()
        {
            GetComponent<SpriteRenderer>().sortingLayerName = "Enemies";
        }

        /// <summary>
        /// Also invoked by name after the rise. Because SpawnOutOfBox sets spawnJump, the enemy
        /// leaves the box walking right.
        /// </summary>
        private void EnableHorizontalMovement()
        {
            direction = -1;
            if (spawnJump)
            {
                direction = 1;
            }
        }

        /// <summary>
        /// Rising out of a box: the enemy stands still, faces right and draws on the Entities
        /// layer. After the rise time, FinishedSpawning and EnableHorizontalMovement take over.
        /// </summary>
        public void SpawnOutOfBox(BoxController box)
        {
            velocity.y = 0;
            direction = 0;

            spawnJump = true;
            FlipX(true);

            GetComponent<SpriteRenderer>().sortingLayerName = "Entities";

            spawnBoxCollider = box.GetComponent<BoxCollider2D>();
            float size = (GetComponent<BoxCollider2D>().size.y / 2) + (spawnBoxCollider.GetComponent<BoxCollider2D>().size.y / 2);
            // The rise covers half of each collider's height. Heights 1 and 1 with spawnSpeed 2
            // give (0.5 + 0.5) / 2 = 0.5 seconds.
            float duration = size / spawnSpeed;
            Invoke("FinishedSpawning", duration);
            Invoke("EnableHorizontalMovement", duration);
        }

        /// <summary>
        /// Entry 2 holds the spawn x and y at items 1 and 2, each divided by 50, so 250 becomes 5.
        /// </summary>
        public void Deserialize(List<object> serializedData)
        {
            List<object> spawnPoint = serializedData[2] as List<object>;
            int x = Convert.ToInt32(spawnPoint[1]);
            int y = Convert.ToInt32(spawnPoint[2]);
            transform.position = new Vector3(x / 50f, y / 50f, 0);
        }

        /// <summary>
        /// true, used when walking right, forces a negative x scale; false forces a positive one.
        /// Repeating the same value changes nothing.
        /// </summary>
        private void FlipX(bool flip)
        {
            if (flip)
            {
                if (transform.localScale.x > 0)
                {
                    transform.localScale = new Vector3(
                        -transform.localScale.x,
                        transform.localScale.y,
                        transform.localScale.z
                    );
                }
            }
            if (!flip)
            {
                if (transform.localScale.x < 0)
                {
                    transform.localScale = new Vector3(
                        -transform.localScale.x,
                        transform.localScale.y,
                        transform.localScale.z
                    );
                }
            }
        }

        public CollisionType CollisionType()
        {
            return collisionType;
        }

        /// <summary>
        /// Enables the GameObject. This is separate from the active field, which only pauses
        /// movement until the camera is near.
        /// </summary>
        public void Activate()
        {
            gameObject.SetActive(true);
        }
    }
}
