/*
 * Turns on vertical scrolling in the main camera's FollowTarget when the trigger fires.
 */
using UnityEngine;

namespace SA1
{
    public class EnableVerticalScroll : TriggeredScript
    {
        // Use this for initialization
        void Start()
        {
            Camera.main.GetComponent<FollowTarget>().scrollVertically = true;
        }
    }
}
