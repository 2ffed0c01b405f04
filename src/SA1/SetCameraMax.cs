/*
 * Trigger that moves the camera follower's max-bound transform to this one's position and then
 * recomputes the boundaries.
 */
using UnityEngine;

namespace SA1
{
	public class SetCameraMax: UnityTriggerController
	{
		public Transform cameraMax;

		private FollowTarget follow;

		public void Start()
		{
			follow = Camera.main.GetComponent<FollowTarget>();
		}

		public override void Run()
		{
			follow.cameraMax.position = cameraMax.position;
			follow.ComputeBoundaries();
		}
	}
} // namespace SA1
