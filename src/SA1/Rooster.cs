/*
 * Troll swaps this object's sprite to the troll sprite.
 */
using UnityEngine;

namespace SA1
{
    public class Rooster : MonoBehaviour
    {
        public Sprite troll;

        public void Troll()
        {
            GetComponent<SpriteRenderer>().sprite = troll;
        }
    }
}
