/*
 * Bobs up and down along a sine wave around its starting height. It shows downSprite while
 * descending and upSprite while rising. Once Fall is called, it drops at a constant 5 units per
 * second instead and never returns to bobbing.
 */
using UnityEngine;

namespace SA1{
    public class Ballerina : MonoBehaviour
    {
        private float delta;
        private float startY;
        private bool fall;
        public Sprite downSprite;
        public Sprite upSprite;
        private SpriteRenderer spriteRenderer;
        public float movementScale = 1.1f;
        public float velocity = 1.5f;
        // Start is called before the first frame update
        void Start()
        {
            delta = 0f;
            startY = transform.position.y;
            spriteRenderer = GetComponent<SpriteRenderer>();
        }

        // Update is called once per frame
        void Update()
        {
            if (!fall){
                float oldY = transform.position.y;
                delta += Time.deltaTime;
                // With velocity 1.5 and movementScale 1.1, one bob takes about 4.19 s and y ranges
                // from startY minus 1.1 to startY plus 1.1.
                transform.position = new Vector3(transform.position.x, startY + Mathf.Sin(delta * velocity) * movementScale, transform.position.z);
                // The sprite is chosen by comparing against the previous frame's y, so a frame
                // with no movement shows upSprite.
                if (oldY > transform.position.y){
                    spriteRenderer.sprite = downSprite;
                }
                else {
                    spriteRenderer.sprite = upSprite;
                }
            }
            else {
                transform.Translate(5f * Vector3.down * Time.deltaTime);
            }
        }

        public void Fall(){
            fall = true;
        }
    }
}
