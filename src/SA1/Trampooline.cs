/*
 * Bounces the player toward the clouds once. The first call plays the sound and sets the player's
 * flags; every later call returns at once.
 */
using UnityEngine;

namespace SA1
{
    public class Trampooline : MonoBehaviour
    {
        public AudioClip bounceClip;

        bool playerGoingToClouds;

        public void BouncePlayer(Player player)
        {
            if (playerGoingToClouds)
                return;

            SFXPlayer.Play(bounceClip);

            playerGoingToClouds = true;
            player.ignoreInput = true;
            player.goingToClouds = true;
            player.notGroundedThisFrame = true;
        }
    }
}
