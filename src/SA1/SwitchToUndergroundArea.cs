/*
 * Teleports the player into an underground area and pins the segment controller to the segment the
 * player left. It also switches background and camera bounds, gives input back to the player and
 * enables the listed objects.
 */
using UnityEngine;

namespace SA1
{
    public class SwitchToUndergroundArea : MonoBehaviour, IAreaSwitcher
    {
        public Transform playerPosition;
        public GameObject player;

        public SpriteRenderer undergroundBkg;
        public SpriteRenderer normalBkg;

        public Transform cameraMin;
        public Transform cameraMax;

        public GameObject[] activateItems;

        // Use this for initialization
        void Start()
        {
        }

        public void SwitchArea()
        {
            // The segment is taken from the player's x before the teleport, so it is the segment
            // of the entry point.
            SegmentsController.instance.forcedSegment =
                SegmentsController.instance.SegmentForPosition(player.transform.position.x);
            SegmentsController.instance.forceSegment = true;

            player.transform.position = playerPosition.position;

            FollowTarget follow = Camera.main.GetComponent<FollowTarget>();
            undergroundBkg.enabled = true;
            normalBkg.enabled = false;

            // The previous bounds are not kept. ComputeBoundaries must follow any change to them.
            follow.cameraMin = cameraMin;
            follow.cameraMax = cameraMax;
            follow.ComputeBoundaries();

            player.GetComponent<Player>().ignoreInput = false;
            player.GetComponent<Player>().dontCallMoveOnController = false;

            foreach (GameObject item in activateItems)
            {
                item.SetActive(true);
            }
        }
    }
}
