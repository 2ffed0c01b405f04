/*
 * A breakable brick. Break explodes it unless it is spiked, while Explode always plays the sound,
 * spawns four debris pieces and destroys the block. A spiked block kills a touching player and
 * shows its spiked sprite.
 */
using System.Collections.Generic;
using UnityEngine;

namespace SA1{
    public class BlockController : MonoBehaviour, IDeserializable, IBreakable
    {
        public AudioClip breakSound;
        public bool spiked;
        public Sprite spikedSprite;
        public bool canBreakBySuper = true;

        /// <summary>
        /// Explode skips the spike check, so other callers, such as BigCatBlock, can destroy spiked
        /// blocks directly.
        /// </summary>
        public void Break(){
            if (!spiked){
                Explode();
            }
        }

        public void Explode(){
            SFXPlayer.Play(breakSound, 1f);
            AddBrickParts();
            Destroy(gameObject);
        }

        public void CollisionWithPlayer(Player player, RaycastHit2D hit){
            if (spiked){
                player.Die();
                GetComponent<SpriteRenderer>().sprite = spikedSprite;
            }
        }

        public void AddBrickParts(){
            for (int i = 0; i < 4; i++){
                GameObject brick = Instantiate(Resources.Load("Prefabs/BrickPart", typeof(GameObject)), transform.position, Quaternion.identity) as GameObject;
                // Each piece gets a speed from 4.5 to 6.5 on both axes and a random left or right
                // sign. Mathf.Sign returns 1 for 0, so a roll of 0 goes right.
                float velocityX = Random.Range(4.5f, 6.5f);
                float velocityY = Random.Range(4.5f, 6.5f);
                float directionX = Mathf.Sign(Random.Range(-1f, 1f));
                BrickPartController script = brick.GetComponent<BrickPartController>();
                script.velocity = new Vector2(directionX * velocityX, velocityY);
                // Debris takes the current tileset from the UIGameSceneController singleton.
                script.tileset = UIGameSceneController.instance.tileset;
            }
        }

        public void Deserialize(List<object> serializedData)
        {
            List<object> firstPoint = serializedData[2] as List<object>;
            int x = System.Convert.ToInt32(firstPoint[1]);
            int y = System.Convert.ToInt32(firstPoint[2]);
            // Blocks sit 0.3 past the scaled point, so (100, 50) becomes (2.3, 1.3).
            transform.position = new Vector3(x / 50f + 0.3f, y / 50f + 0.3f, 0f);
        }

        /// <summary>
        /// A plain block can always be broken by super. A spiked block follows canBreakBySuper.
        /// </summary>
        public bool CanBreakBySuper()
        {
            if (spiked){
                return canBreakBySuper;
            }
            return true;
        }
    }

}
