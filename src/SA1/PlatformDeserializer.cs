/*
 * Places the platform from level data and sets the PlatformController's second local waypoint
 * directly above or below the start, using the height of the last point.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace SA1 {
    public class PlatformDeserializer : MonoBehaviour, IDeserializable
    {
        // Start is called before the first frame update
        void Start()
        {
            
        }

        // Update is called once per frame
        void Update()
        {
            
        }

        public void Deserialize(List<object> serializedData)
        {
            List<object> firstPoint = serializedData[2] as List<object>;
            int x = System.Convert.ToInt32(firstPoint[1]);
            int y = System.Convert.ToInt32(firstPoint[2]);
            transform.position = new Vector3(x / 50f, y / 50f, 0f);
            List<object> lastPoint = serializedData[3] as List<object>;
            // Only the y of the last point is used, so 150 gives a waypoint at (0, 3, 0) relative
            // to the start. localWaypoints needs at least two entries.
            int waypointHeight = System.Convert.ToInt32(lastPoint[1]);
            PlatformController platform = GetComponent<PlatformController>();
            platform.localWaypoints[1] = new Vector3(0, waypointHeight / 50f, 0f);
        }
    }

}
