/*
 * A switch that turns its assigned blocks into coins when the player or a spike goomba lands on
 * it. Awake pre-creates an inactive replacement at each block's collider center. A press activates
 * those replacements, destroys the blocks, plays a click and shows the pressed sprite. It then
 * removes this component and its collider, so it can fire only once.
 */
using UnityEngine;

namespace SA1
{
    public class PSwitchController : MonoBehaviour
    {

        public GameObject[] blocks;
        public Object replace;
        public Sprite pressed;
        public AudioClip click;

        GameObject[] coins;
        SpriteRenderer sp_renderer;

        void Awake()
        {
            sp_renderer = GetComponent<SpriteRenderer>();

            // Coins are matched to blocks by index. A null block leaves a null coin, which the
            // press loops skip.
            coins = new GameObject[blocks.Length];

            for (int i = 0; i < coins.Length; i++)
            {

                if (blocks[i] == null)
                    continue;

                BoxCollider2D bc2d = blocks[i].GetComponent<BoxCollider2D>();

                // Adding the collider offset centers the replacement on the block's collider
                // rather than its transform, so each block needs a BoxCollider2D.
                coins[i] = Instantiate(replace, blocks[i].transform.position +
                new Vector3(bc2d.offset.x, bc2d.offset.y, 0), Quaternion.identity) as GameObject;

                coins[i].SetActive(false);
            }
        }

        public void CollisionWithPlayerFromAbove(Player p)
        {
            // A block whose replacement exists is destroyed; null entries are left untouched.
            for (int i = 0; i < coins.Length; i++)
            {
                if (coins[i] == null)
                    continue;
                coins[i].SetActive(true);

                Destroy(blocks[i]);
            }

            SFXPlayer.Play(click, 1f);

            // Perform color change
            sp_renderer.sprite = pressed;

            // Both the component and its collider are removed, so a second landing triggers
            // nothing.
            Destroy(this);
            Destroy(GetComponent<Collider2D>());
        }

        public void CollisionWithSpikeGoombaFromAbove(SpikeGoombaController goomba)
        {
            // Instantiate and remove blocks
            for (int i = 0; i < coins.Length; i++)
            {
                if (coins[i] == null)
                    continue;

                coins[i].SetActive(true);

                Destroy(blocks[i]);
            }

            SFXPlayer.Play(click, 1f);

            // Perform color change
            sp_renderer.sprite = pressed;

            Destroy(this);
            Destroy(GetComponent<Collider2D>());
        }
    }
}
