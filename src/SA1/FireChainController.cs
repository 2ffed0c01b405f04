/*
 * Chain of fireball instances that turns clockwise about z at speed degrees per second and kills
 * the player on trigger contact. Generate rebuilds the child balls and resizes the BoxCollider2D
 * to cover them.
 */
using UnityEngine;

namespace SA1
{
    public class FireChainController : MonoBehaviour
    {

        public Object fireball;

        private Transform root;

        [Range(1, 15)]
        public int chainSize = 4;

        public float speed = 10;
        public float padding = 0.05f;
        public float ballSize = 0.3f;

        // Use this for initialization
        void Start()
        {
            root = transform;
        }

        // Update is called once per frame
        void Update()
        {
            float degreesPerSecond = speed * Time.deltaTime;
            root.Rotate(new Vector3(0, 0, -degreesPerSecond));

        }

        public void OnTriggerEnter2D(Collider2D collision)
        {
            if (collision.CompareTag("Player"))
            {
                collision.GetComponent<Player>().Die();
            }
        }

        public void Generate()
        {
            // remove all the children under the root
            Transform curTransform = transform;
            while (curTransform.childCount > 0)
            {
                // DestroyImmediate drops childCount at once; a deferred Destroy would leave the
                // count unchanged inside this loop.
                DestroyImmediate(curTransform.GetChild(0).gameObject);
            }
            for (int i = 0; i < chainSize; i++)
            {
                GameObject newObj = Instantiate(fireball) as GameObject;
                // Balls sit ballSize apart, with one padding added per gap after the first: with
                // size 0.3 and padding 0.05, x is 0, 0.3, 0.65, 1.0.
                newObj.transform.parent = curTransform;
                // this is a bit of bullshit special casing here
                newObj.transform.localPosition = new Vector3(i * ballSize + (i < 1 ? 0 : (i - 1) * padding), 0, 0);
            }

            BoxCollider2D collider = GetComponent<BoxCollider2D>();

            // With 4 balls of 0.3 and padding 0.05, the box is 1.3 wide with its centre at 0.5,
            // spanning -0.15 to 1.15 and so covering both end balls.
            collider.size = new Vector2(chainSize * (ballSize + padding) - (2 * padding), collider.size.y);
            collider.offset = new Vector2(collider.size.x / 2 - (ballSize / 2), collider.offset.y);
        }
    }
}
