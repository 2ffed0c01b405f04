/*
 * An enemy mushroom that walks, falls under its own gravity and kills the player or boss cat it
 * runs into, turning around at walls. It can also rise out of a box. SpawnOutOfBox sets
 * spawnBoxCollider, which makes Update move it straight up at spawnSpeed. Timed Invokes later
 * clear that field and pick a walking direction. CollisionPreStep lets it pass enemies, lava and
 * grabbies, notifying grabbies of the contact. Its position comes from serialized level data
 * scaled by 1/50.
 */
using UnityEngine;

namespace SA1
{
    public class PurpleMushroomController : Enemy, ICollisionDirector, ICollisionType, IActivateable
    {
        /// <summary>
        /// Assigned in Start, so Update depends on Start having run.
        /// </summary>
        private Controller2D controller;

        public AudioClip spawnSound;

        public float speed = 1;
        public bool dontMove;

        Collider2D spawnBoxCollider;
        public float spawnSpeed = 1;
        /// <summary>
        /// Set only by SpawnOutOfBox; it makes EnableHorizontalMovement choose right instead of
        /// left.
        /// </summary>
        bool spawnJump;

        /// <summary>
        /// -1 means left and 1 right, multiplied by speed into velocity.x. It is 0 while rising out
        /// of a box.
        /// </summary>
        public int direction = -1;

        #region collision type

        public CollisionType collisionType = SA1.CollisionType.Enemy;

        public CollisionType CollisionType()
        {
            return collisionType;
        }

        #endregion collision type

        // Movement
        float gravity = -15;
        public Vector2 velocity = new Vector2();

        // Use this for initialization
        void Start()
        {
            controller = GetComponent<Controller2D>();
            controller.onControllerCollidedEvent += OnControllerCollision;

            var mainCam = Camera.main;

            // The spawn sound plays only at or right of the camera's left collider edge: camera x
            // 10 with offset -5 plays from x 5 on.
            float leftOffsetX = Camera.main.transform.position.x + mainCam.GetComponent<FollowTarget>().LeftCollider.offset.x;
            if (this.transform.position.x >= leftOffsetX)
                SFXPlayer.Play(spawnSound, 1f);

            velocity.x = speed * direction;
        }

        // Update is called once per frame
        void Update()
        {
            // With dontMove set, gravity doesn't build up and the controller's collision state is
            // reset instead.
            if (!dontMove)
            {
                velocity.y += Time.deltaTime * gravity;
            }
            else
            {
                controller.collisions.Reset();
            }

            if (controller.collisions.below)
            {
                velocity.y = 0;

                // Landing while the direction is still 0 picks left, so the mushroom doesn't stand
                // still.
                if (direction == 0)
                    direction = -1;
                velocity.x = speed * direction;
            }

            // While a spawn box is set, motion is straight up at spawnSpeed and velocity is
            // ignored.
            if (this.spawnBoxCollider != null)
            {
                if (!dontMove)
                    controller.Move(new Vector2(0, spawnSpeed) * Time.deltaTime);
            } else {
                // Move Character
                if (!dontMove)
                    controller.Move(velocity * Time.deltaTime);
            }

            // Anything that has fallen below y -5 is treated as lost and removed.
            if (this.transform.position.y < -5f)
            {
                // Out of bounds, destroy
                Destroy(this.gameObject);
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
                Debug.Log("Enemy runs into player");
                Player player = hit.collider.GetComponent<Player>();
                player.Die();
                Destroy(this.gameObject);
            }
            else if (hit.collider.CompareTag("BossCat"))
            {
                Debug.Log("Enemy runs into boss cat");
                BossCat bossCat = hit.collider.GetComponent<BossCat>();
                bossCat.Die();
                Destroy(this.gameObject);
            }
            else if (hit.normal.y == 0)
            {
                if (hit.collider.CompareTag("Enemy"))
                {
                    Debug.Log("Hitting enemy");
                }
                // A normal pointing left means the hit was on its right side, so it heads left
                // with its scale unflipped; otherwise it heads right flipped.
                if (hit.normal.x < 0)
                {
                    direction = -1;
                    FlipX(false);
                    velocity.x = speed * direction;
                }
                else
                {
                    direction = 1;
                    FlipX(true);
                    velocity.x = speed * direction;
                }
            }
        }

        /// <summary>
        /// Returns false for enemy, lava and grabby tags and true for anything else. A Grabby found
        /// under either tag is told about the contact.
        /// </summary>
        public bool CollisionPreStep(RaycastHit2D hit)
        {
            if (hit.collider.CompareTag("Enemy"))
            {
                // Grabbies freeze mushrooms
                var grabby = hit.collider.GetComponent<Grabby>();
                if (grabby)
                {
                    grabby.CollisionWithMushroom(this);
                }

                return false;
            }
            else if (hit.collider.CompareTag("Lava"))
            {
                return false;
            }
            else if (hit.collider.CompareTag("Grabby"))
            {
                // Grabbies freeze mushrooms
                var grabby = hit.collider.GetComponent<Grabby>();
                if (grabby)
                {
                    grabby.CollisionWithMushroom(this);
                }
                return false;
            }
            return true;
        }

        void FinishedSpawning()
        {
            spawnBoxCollider = null;
            GetComponent<SpriteRenderer>().sortingLayerName = "Enemies";
        }

        void MoveToEnemiesSortingLayer()
        {
            GetComponent<SpriteRenderer>().sortingLayerName = "Enemies";
        }

        void EnableHorizontalMovement()
        {
            direction = -1;
            if (spawnJump)
                direction = 1;
        }

        public void SpawnOutOfBox(BoxController box)
        {
            velocity.y = 0;
            direction = 0;
            spawnJump = true;
            // It faces right from the start, matching the rightward direction that spawnJump later
            // selects.
            FlipX(true);
            GetComponent<SpriteRenderer>().sortingLayerName = "Entities";
            this.spawnBoxCollider = box.GetComponent<BoxCollider2D>();

            // The rise ends when the mushroom has cleared the box: half its own height plus half
            // the box's. Own height 1, box 1 and speed 1 give 1 second.
            float height = this.GetComponent<BoxCollider2D>().size.y / 2 + this.spawnBoxCollider.GetComponent<BoxCollider2D>().size.y / 2;
            float time = height / spawnSpeed;

            // Both calls use the same delay, so rising stops and the walking direction is chosen
            // together.
            Invoke("FinishedSpawning", time);
            Invoke("EnableHorizontalMovement", time);
        }

        public void Deserialize(System.Collections.Generic.List<object> serializedData)
        {
            System.Collections.Generic.List<object> serializedPosition = serializedData[2] as System.Collections.Generic.List<object>;
            int x = System.Convert.ToInt32(serializedPosition[1]);
            int y = System.Convert.ToInt32(serializedPosition[2]);

            // Item 1 and 2 integers divided by 50: (100, 250) becomes (2, 5).
            transform.position = new Vector3(x / 50f, y / 50f, 0f);
        }

        /// <summary>
        /// true makes scale.x negative and false makes it positive. The sign only changes when
        /// needed, so repeated calls keep the same facing.
        /// </summary>
        void FlipX(bool flip)
        {
            if (flip)
            {
                if (transform.localScale.x > 0f)
                    transform.localScale = new Vector3(-transform.localScale.x, transform.localScale.y, transform.localScale.z);
            }
            if (!flip)
            {
                if (transform.localScale.x < 0f)
                    transform.localScale = new Vector3(-transform.localScale.x, transform.localScale.y, transform.localScale.z);
            }
        }

        /// <summary>
        /// Only enables the object; its other state is left as it was.
        /// </summary>
        public void Activate()
        {
            this.gameObject.SetActive(true);
        }
    }
}
