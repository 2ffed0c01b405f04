/*
 * Places a decoration sprite from serialized level data, and swaps it for separate base and top
 * pieces when a tree is cut.
 */
using UnityEngine;
using System.Collections.Generic;

public class DecorationController : MonoBehaviour, IDeserializable {

        public Sprite[] frames;

        public GameObject decoration;
        public GameObject tree_base;
        public GameObject tree_top;

        void Update () {
        }

        public void Deserialize(List<object> serializedData)
        {
            // Index 2 holds a list whose items 1 and 2 are x and y in fiftieths of a world unit,
            // so 100, 150 lands at 2, 3.
            List<object> position = serializedData[2] as List<object>;
            int xpos = System.Convert.ToInt32(position[1]);
            int ypos = System.Convert.ToInt32(position[2]);

            transform.position = new Vector3(xpos / 50f, ypos / 50f, 0);
            // assume variables are the k,v pairs: offsetType:int currentFrame:int (IGNORE)
            List<object> frameVars = serializedData[3] as List<object>;
            // Frame numbers are 1-based: a stored 1 selects frames[0].
            int currentFrame = System.Convert.ToInt32(frameVars[1]);

            SpriteRenderer sprite = decoration.GetComponent<SpriteRenderer>();

            sprite.sprite = frames[currentFrame - 1];
        }

        public void CutTree()
        {
            Destroy(decoration);
            tree_base.SetActive(true);
            tree_top.SetActive(true);
        }
}
