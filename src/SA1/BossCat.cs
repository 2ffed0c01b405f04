/*
 * Die plays the death animation once and removes the cat's collider and the invisible blocking
 * object. CutRope removes the sword and sets the bridge's fall flag.
 */
using UnityEngine;

namespace SA1{
    public class BossCat : MonoBehaviour
    {
        Animator animator;
        bool dead = false;
        public GameObject sword;
        public GameObject invisblock;
        public BridgeController bridge;
        BoxCollider2D collider;
        // Start is called before the first frame update
        void Start()
        {
            animator = GetComponent<Animator>();
            collider = GetComponent<BoxCollider2D>();
        }

        // Update is called once per frame
        void Update()
        {
        
        }

        public void Die(){
            // This guard makes repeated Die calls do nothing, so the animator and Destroy calls
            // run once.
            if (dead){
                return;
            }
            dead = true;
            animator.SetBool("dead", true);
            Destroy(collider);
            Destroy(invisblock);
        }

        public void CutRope(){
            Destroy(sword);
            bridge.fall = true;
        }
    }

}
