/*
 * Moves the player into and out of a cloud area, swapping the camera bounds and backgrounds.
 * OnSwitchToArea saves the current FollowTarget bounds before installing the cloud ones.
 * SwitchArea restores the saved bounds, so it must run after OnSwitchToArea.
 */
using UnityEngine;

namespace SA1
{
    public class SwitchToCloudArea : MonoBehaviour, IAreaSwitcher
    {
        public Transform playerPosition;
        public Transform playerExitPosition;
        public GameObject player;

        public Transform cameraMin;
        public Transform cameraMax;

        /// <summary>
        /// Camera bounds in effect before entering; set only by OnSwitchToArea.
        /// </summary>
        Transform prev_cameraMin;
        Transform prev_cameraMax;

        public SpriteRenderer skyBkg;
        public SpriteRenderer normalBkg;

        public void OnSwitchToArea()
        {
            player.transform.position = playerPosition.position;

            FollowTarget follow = Camera.main.GetComponent<FollowTarget>();
            prev_cameraMin = follow.cameraMin;
            prev_cameraMax = follow.cameraMax;

            follow.cameraMin = cameraMin;
            follow.cameraMax = cameraMax;
            // Boundaries are recomputed only after both bound transforms have changed.
            follow.ComputeBoundaries();

            skyBkg.enabled = true;
            normalBkg.enabled = false;
        }

        public void SwitchArea()
        {
            player.transform.position = playerExitPosition.position;

            FollowTarget follow = Camera.main.GetComponent<FollowTarget>();
            // Before any call to OnSwitchToArea these fields are unset, so the camera would get no
            // bounds.
            follow.cameraMin = prev_cameraMin;
            follow.cameraMax = prev_cameraMax;
            follow.ComputeBoundaries();

            // Restores input, undoing the lock set by the pipe.
            player.GetComponent<Player>().ignoreInput = false;
            player.GetComponent<Player>().dontCallMoveOnController = false;

            skyBkg.enabled = false;
            normalBkg.enabled = true;
        }
    }
}
