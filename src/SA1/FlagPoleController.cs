/*
 * Flagpole placed from serialized level data that can lower its flag and fall away. LowerFlag
 * starts a slide of the flag from its start to flagEnd over flagLowerTime seconds. When the slide
 * finishes, the stored player's hitFlagPoleBlock is set. While simulate is on, the pole also falls
 * under gravity and destroys itself below y -10.
 */
using UnityEngine;
using System.Collections.Generic;

namespace SA1
{
    public class FlagPoleController : MonoBehaviour, IDeserializable
    {

        public Vector2 velocity = new Vector2();

        public bool simulate;

        public float gravity = -20f;

        public GameObject flag;
        public Transform flagEnd;
        private Vector3 flagStart;
        public float flagLowerTime = 2f;

        private bool loweringFlag;

        private float loweringFlagT;

        private Player player;

        // Use this for initialization
        void Start()
        {
            // The start is captured here so the lowering can interpolate from it.
            flagStart = flag.transform.localPosition;
        }

        public void LowerFlag(Player p)
        {
            player = p;
            loweringFlag = true;
        }

        // Update is called once per frame
        public void Update()
        {
            if (simulate)
            {
                if (transform.position.y < -10)
                {
                    Destroy(gameObject);
                    return;
                }
                velocity.y += gravity * Time.deltaTime;
                transform.Translate(new Vector3(velocity.x * Time.deltaTime, velocity.y * Time.deltaTime, 0));
            }

            if (loweringFlag)
            {
                loweringFlagT += Time.deltaTime;
                // Past the time limit the flag snaps to the end, so its final spot does not depend
                // on frame timing.
                if (loweringFlagT > flagLowerTime)
                {
                    flag.transform.localPosition = flagEnd.localPosition;
                    loweringFlag = false;
                    player.hitFlagPoleBlock = true;
                }
                else
                {
                    // pct runs from 0 to 1: after 1 s of a 2 s lowering the flag is halfway.
                    float pct = loweringFlagT / flagLowerTime;
                    flag.transform.localPosition = Vector3.Lerp(flagStart, flagEnd.localPosition, pct);
                }
            }
        }

        public void Deserialize(List<object> serializedData)
        {
            // Same layout as the decoration data: list at index 2, x and y at items 1 and 2,
            // divided by 50 into world units.
            List<object> position = serializedData[2] as List<object>;
            int xpos = System.Convert.ToInt32(position[1]);
            int ypos = System.Convert.ToInt32(position[2]);

            transform.position = new Vector3(xpos / 50f, ypos / 50f, 0);
        }
    }
}
