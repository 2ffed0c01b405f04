/*
 * Stays still until Activate. It then falls under its own gravity through Controller2D and
 * destroys itself once it is below y -2. CollisionPreStep handles each hit it meets: it explodes
 * ground tiles and blocks, kills the player and starts falling ground falling.
 */
using UnityEngine;

namespace SA1{
    public class BigCatBlock : MonoBehaviour, ICollisionDirector, IActivateable
    {
        Controller2D controller;
        public float gravity = -15f;
        /// <summary>
        /// The block starts at 5 units per second downward, and gravity adds 15 more each second,
        /// so after one second it is moving at 20.
        /// </summary>
        public Vector2 velocity = new Vector2(0, -5f);
        bool active;
        // Start is called before the first frame update
        void Start()
        {
            controller = GetComponent<Controller2D>();
            controller.onControllerCollidedEvent += OnControllerCollision;
        }

        // Update is called once per frame
        void Update()
        {
            if (!active){
                return;
            }

            // The height check runs before the move, so the block may travel one more frame below
            // -2 before it is destroyed.
            if (transform.position.y < -2f){
                Destroy(gameObject);
            }
            velocity.y += Time.deltaTime * gravity;
            controller.Move(velocity * Time.deltaTime);
        }

        public void OnControllerCollision(RaycastHit2D hit){
            
        }

        /// <summary>
        /// Returns true only for FallingGround. Ground, Player and Block hits, and any other tag,
        /// return false.
        /// </summary>
        public bool CollisionPreStep(RaycastHit2D hit){
            if (hit.collider.CompareTag("Ground")){
                hit.collider.GetComponent<GroundTileController>().Explode();
            }
            else if (hit.collider.CompareTag("Player")){
                hit.collider.GetComponent<Player>().Die();
            }
            else if (hit.collider.CompareTag("Block")){
                hit.collider.GetComponent<BlockController>().Explode();
            }
            else if (hit.collider.CompareTag("FallingGround")) {
                hit.collider.GetComponent<GroundController>().StartFalling();
                return true;
            }
            return false;
        }

        public void Activate(){
            active = true;
        }
    }

}
