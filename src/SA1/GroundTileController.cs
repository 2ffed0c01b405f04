/*
 * A breakable ground tile that picks its sprite from one of two sets and, when broken, plays a
 * sound, throws up to four pooled brick fragments and destroys itself.
 */
using UnityEngine;

namespace SA1
{
    public class GroundTileController : MonoBehaviour, IBreakable
    {
        public Sprite[] tiles;

        public Sprite[] tiles2;

        public AudioClip breakSound;

        SpriteRenderer spriteRenderer;

        public int tileset = 1;

        public bool canBreakBySuper = true;

        public void Explode()
        {
            SFXPlayer.Play(breakSound, 1f);

            AddBrickParts();

            Destroy(gameObject);
        }

        public void AddBrickParts()
        {
            for (int i = 0; i < 4; ++i)
            {
                GameObject brickPart = BrickPartPool.instance.GetInstance();
                // A null from the pool skips that fragment.
                if (brickPart == null)
                {
                    continue;
                }
                brickPart.transform.position = transform.position;

                float velocityX = Random.Range(4.5f, 6.5f);
                float velocityY = Random.Range(4.5f, 6.5f);
                // Mathf.Sign gives ±1 (Unity returns 1 for 0), so each fragment flies left or
                // right at 4.5 to 6.5 and up at 4.5 to 6.5.
                float hDir = Mathf.Sign(Random.Range(-1f, 1f));
                brickPart.GetComponent<BrickPartController>().velocity = new Vector2(hDir * velocityX, velocityY);
                // Fragments take the tile's tileset so they match its sprite set.
                brickPart.GetComponent<BrickPartController>().tileset = tileset;
            }
        }

        public void SetTileIndex(int index)
        {
            Sprite sprite = null;

            switch (index)
            {
                case 0:
                    // Tileset 1 uses tiles and any other value uses tiles2; an index other than 0
                    // or 1 leaves sprite null, which clears the renderer.
                    sprite = (tileset == 1) ? tiles[0] : tiles2[0];
                    break;

                case 1:
                    sprite = (tileset == 1) ? tiles[1] : tiles2[1];
                    break;

                default:
                    break;
            }

            spriteRenderer = GetComponent<SpriteRenderer>();
            spriteRenderer.sprite = sprite;
        }

        public void Break()
        {
            Explode();
        }

        public bool CanBreakBySuper()
        {
            return canBreakBySuper;
        }
    }
}
