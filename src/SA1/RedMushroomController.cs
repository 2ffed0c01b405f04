/*
 * Drives a power-up mushroom. It plays a sound on start and rises straight up out of a box when
 * spawned from one. It then walks horizontally under gravity through Controller2D and turns around
 * when it hits something from the side. Touching the player powers the player up and removes the
 * mushroom, while touching certain enemies powers them up instead.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

namespace SA1
{
    public class RedMushroomController : Enemy, ICollisionDirector, ICollisionType, IActivateable
    {

        public float speed = 1f;
        /// <summary>
        /// A value of -1 walks left and 1 walks right; 0 holds it still until it lands or the spawn
        /// timer sets a direction.
        /// </summary>
        public int direction = -1;
        public float spawnSpeed = 1f;
        public CollisionType collisionType = SA1.CollisionType.Enemy;
        public AudioClip spawnSound;
        private Controller2D controller;

        private float gravity = -15f;

        private Vector2 velocity;
        /// <summary>
        /// Non-null only while the mushroom is rising out of a box; Update uses it to choose the
        /// rising movement.
        /// </summary>
        private Collider2D spawnBoxCollider;
        private bool spawnJump = false;

        // Start is called before the first frame update
        private void Start()
        {
            controller = GetComponent<Controller2D>();
            controller.onControllerCollidedEvent += OnControllerCollision;
            SFXPlayer.Play(spawnSound, 1);
        }

        // Update is called once per frame
        private void Update()
        {
            // Gravity builds up while the mushroom is airborne: at 60 fps velocity.y drops by
            // about 0.25 each frame, and landing resets it to 0 so it never builds up while
            // walking.
            velocity.y += Time.deltaTime * gravity;
            velocity.x = speed * direction;
            if(controller.collisions.below)
            {
                velocity.y = 0;
                // If we have not initialized a horizontal movement we do it here
                if(direction == 0)
                {
                    direction = -1;
                }
            }
            if(spawnBoxCollider != null)
            {
                controller.Move(new Vector2(0, spawnSpeed) * Time.deltaTime, false);
            }
            else
            {
                controller.Move(velocity * Time.deltaTime, false);
                    
            }

            if(transform.position.y < -5)
            {
                Destroy(gameObject);
            }
        }

        public override void CollisionWithPlayer(Player player, RaycastHit2D hit)
        {
            player.GoSuper();
            Destroy(gameObject);
        }

        public void OnControllerCollision(RaycastHit2D hit)
        {
            // If the mushroom hits the player from the side
            if(hit.collider.CompareTag("Player"))
            {
                Debug.Log("RedMushroom runs into player");
                Player player = hit.collider.GetComponent<Player>();
                player.GoSuper();
                Destroy(this.gameObject);

            }
            else if(hit.normal.y == 0)
            {
                if(hit.collider.CompareTag("Enemy"))
                {
                    Debug.Log("Hitting enemy");
                }
                // The normal points away from the wall, so a negative x means the mushroom hit a
                // wall on its right and turns to walk left, unflipped; a side hit with the player
                // was already handled above.
                if(hit.normal.x < 0)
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
        }

        public bool CollisionPreStep(RaycastHit2D hit)
        {
            // Returns false for any Enemy-tagged collider and true otherwise. A RoundGoomba or
            // SpikeGoomba it touches is powered up with GoSuper and the mushroom is destroyed,
            // while other enemies leave it alive.
            if(hit.collider.CompareTag("Enemy"))
            {
                RoundGoombaController r = hit.collider.GetComponent<RoundGoombaController>();
                if(r != null)
                {
                    r.GoSuper();
                    Destroy(gameObject);
                }
                else
                {
                    SpikeGoombaController s = hit.collider.GetComponent<SpikeGoombaController>();
                    if(s != null)
                    {
                        s.GoSuper();
                        Destroy(this.gameObject);
                    }
                        

                }
                return false;
            }
            return true;
        }

        /// <summary>
        /// Invoked by name from SpawnOutOfBox, so renaming this method requires changing that
        /// string too.
        /// </summary>
        private void FinishedSpawning()
        {
            velocity.y = 0;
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
            if(spawnJump)
            {
                direction = 1;
            }
        }

        public void SpawnOutOfBox(BoxController box)
        {
            velocity.y = 0;
            direction = 0;
            spawnJump = true;
            FlipX(true);
            // Make sure the mushroom moves right
            GetComponent<SpriteRenderer>().sortingLayerName = "Entities";
            //Get the collider on the box
            spawnBoxCollider = box.GetComponent<BoxCollider2D>();
            //Figure out the y position when the mushroom has gotten out of the box
            float yPosAfterSpawning = (GetComponent<BoxCollider2D>().size.y / 2f) + (spawnBoxCollider.GetComponent<BoxCollider2D>().size.y / 2f);
            // Find the point in game time
            float gameTimeOut = yPosAfterSpawning / spawnSpeed;
            // Invoke it to stop moving
            Invoke("FinishedSpawning", gameTimeOut);
            // Example: a mushroom collider 1 unit tall inside a box collider 1 unit tall gives 0.5
            // + 0.5 = 1 unit, so at spawnSpeed 1 both methods fire after 1 second, and the spawn
            // jump then sets direction to 1.
            Invoke("EnableHorizontalMovement", gameTimeOut);
        }

        public void Deserialize(List<object> serializedData)
        {
            // Reads entry 2 of the serialized data as a list whose items 1 and 2 are x and y in
            // fiftieths of a unit; for example, 250 and 100 place the mushroom at (5, 2).
            List<object> posList = serializedData[2] as List<object>;
            int x = Convert.ToInt32(posList[1]);
            int y = Convert.ToInt32(posList[2]);
            this.transform.position = new Vector3(x / 50f, y / 50f, 0);
        }

        private void FlipX(bool flip)
        {
            // Flipped means a negative x scale; each branch negates the scale only when the sign
            // differs, so repeated calls with the same value change nothing.
            if(flip)
            {
                if(transform.localScale.x > 0)
                {
                    transform.localScale = new Vector3(-transform.localScale.x, transform.localScale.y, transform.localScale.z);
                }
            }
            if(!flip)
            {
                if(transform.localScale.x < 0)
                {
                    transform.localScale = new Vector3(-transform.localScale.x, transform.localScale.y, transform.localScale.z);

                }
            }

        }

        public CollisionType CollisionType()
        {
            return this.collisionType;
        }

        public void Activate()
         {
             gameObject.SetActive(true);
         }
    }
}
