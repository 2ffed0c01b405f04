/*
 * Drives a bouncing enemy that moves under gravity through Controller2D, rebounds off floors and
 * ceilings at a fixed speed, and reverses at walls. It can also rise out of a box. Update
 * integrates velocity, or rises straight up while spawning. Controller2D reports hits through
 * CollisionPreStep and OnControllerCollision, which change direction and vertical speed.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace SA1
{
    public class StarController : Enemy, ICollisionDirector, ICollisionType, IActivateable
    {
        /// <summary>
        /// Initial vertical speed, applied once in Start.
        /// </summary>
        public float startGravity;
        public float speed = 1f;
        public int direction = -1;
        public float spawnSpeed = 1f;
        /// <summary>
        /// Every floor or ceiling hit sets the vertical speed to this value, so the bounce height
        /// does not decay.
        /// </summary>
        public float bounceSpeed = 1f;

        public CollisionType collisionType = SA1.CollisionType.Enemy;

        public float gravity = -15f;
        Vector2 velocity = new Vector2();

        public AudioClip spawnSound;

        Controller2D controller;
        Collider2D spawnBoxCollider;
        /// <summary>
        /// Set by SpawnOutOfBox so the enemy walks right once the rise ends.
        /// </summary>
        bool spawnJump;

        // Use this for initialization
        void Start()
        {
            controller = GetComponent<Controller2D>();
            controller.onControllerCollidedEvent += OnControllerCollision;
            velocity.y = startGravity;
        }

        void Update()
        {
            // Gravity keeps accumulating even while rising out of a box, where velocity is not
            // used for movement.
            velocity.y += Time.deltaTime * gravity;
            velocity.x = speed * direction;
            if (spawnBoxCollider != null)
            {
                controller.Move(new Vector2(0, spawnSpeed) * Time.deltaTime);
            }
            else
            {
                controller.Move(velocity * Time.deltaTime);
            }

            // The enemy is destroyed after dropping below y -5; the check runs after the move.
            if (transform.position.y < -5)
            {
                Destroy(gameObject);
            }
        }

        public override void CollisionWithPlayer(Player player, RaycastHit2D hit)
        {
            player.Die();
        }

        public void OnControllerCollision(RaycastHit2D hit)
        {
            if (hit.collider.CompareTag("Player"))
            {
                Debug.Log("RedMushroom runs into player");
                Player player = hit.collider.GetComponent<Player>();
                player.Die();
            }
            else
            {
                // A hit with both normal components nonzero updates direction and vertical speed
                // together.
                if (hit.normal.x != 0)
                {
                    // we hit the wall
                    if (hit.normal.x < 0)
                    {
                        // we hit the left wall
                        direction = -1;
                        FlipX(false);
                    }
                    else
                    {
                        // we hit the right wall
                        direction = 1;
                        FlipX(true);
                    }
                }

                if (hit.normal.y != 0)
                {
                    // we hit the ceiling or the ground
                    if (hit.normal.y < 0)
                    {
                        // hit the ceiling
                        velocity.y = -bounceSpeed;
                    }
                    else
                    {
                        // hit the ground
                        velocity.y = bounceSpeed;
                    }
                }
            }
        }

        /// <summary>
        /// Other enemies and invisible boxes, from any side, return false. Everything else returns
        /// true.
        /// </summary>
        public bool CollisionPreStep(RaycastHit2D hit)
        {
            if (hit.collider.CompareTag("Enemy"))
            {
                return false;
            }
            if (hit.collider.CompareTag("Box"))
            {
                BoxController box = hit.collider.GetComponent<BoxController>();
                if (box != null && box.type == BoxType.Invisibox)
                {
                    return false;
                }
            }
            return true;
        }

        private void FinishedSpawning()
        {
            spawnBoxCollider = null;
            GetComponent<SpriteRenderer>().sortingLayerName = "Enemies";
        }

        private void MoveToEnemiesSortingLayer()
        {
            GetComponent<SpriteRenderer>().sortingLayerName = "Enemies";
        }

        private void EnableHorizontalMovement()
        {
            direction = -1;
            if (spawnJump)
            {
                direction = 1;
            }
        }

        /// <summary>
        /// Stops, faces right, plays spawnSound, draws on the Entities layer and rises for (own
        /// height / 2 + box height / 2) / spawnSpeed seconds. For example, (0.5 + 0.5) / 1 = 1
        /// second.
        /// </summary>
        public void SpawnOutOfBox(BoxController box)
        {
            velocity.y = 0;
            direction = 0;

            spawnJump = true;
            FlipX(true);

            SFXPlayer.Play(spawnSound);

            GetComponent<SpriteRenderer>().sortingLayerName = "Entities";

            spawnBoxCollider = box.GetComponent<BoxCollider2D>();
            float size = (GetComponent<BoxCollider2D>().size.y / 2) + (spawnBoxCollider.GetComponent<BoxCollider2D>().size.y / 2);
            float duration = size / spawnSpeed;
            // Both methods are invoked by name, so renaming them breaks these calls without a
            // compile error.
            Invoke("FinishedSpawning", duration);
            Invoke("EnableHorizontalMovement", duration);
        }

        /// <summary>
        /// Entry 2 holds the spawn x and y at items 1 and 2, each divided by 50.
        /// </summary>
        public void Deserialize(List<object> serializedData)
        {
            List<object> spawnPoint = serializedData[2] as List<object>;
            int x = Convert.ToInt32(spawnPoint[1]);
            int y = Convert.ToInt32(spawnPoint[2]);
            transform.position = new Vector3(x / 50f, y / 50f, 0);
        }

        /// <summary>
        /// Forces the sign of the x scale: negative for true, positive for false.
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

        public void Activate()
        {
            gameObject.SetActive(true);
        }
    }
}
