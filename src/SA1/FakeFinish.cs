/*
 * Trigger that stages a false level end. Run destroys the sword, drops the bridge, locks player
 * input and stops the player. Two seconds later StartMoving walks the player right while a
 * coroutine slides the camera's max bound toward fakeFinishLevelMax. Start must run before Run so
 * that the FollowTarget reference exists.
 */
using System.Collections;
using UnityEngine;

namespace SA1
{
	public class FakeFinish: UnityTriggerController
	{
		public GameObject sword;
		public BridgeController bridge;
		public Player player;
		public GameObject fakeFinishLevelMax;

		private FollowTarget follow;
		private Transform prevCameraMax;

		public void Start()
		{
			follow = Camera.main.GetComponent<FollowTarget>();
		}

		public override void Run()
		{
			Debug.Log("Fake finish");
			Destroy(sword);
			bridge.fall = true;
			player.ignoreInput = true;
			player.SetHorizontalVelocity(0f, false);

			// This is the same transform that the coroutine then moves, so its starting x is read
			// from here.
			prevCameraMax = follow.cameraMax;

			Invoke("StartMoving", 2f);
		}

		public void StartMoving()
		{
			StartCoroutine("MoveCameraMax");

			player.SetHorizontalVelocity(2f, false);
		}

		private IEnumerator MoveCameraMax()
		{
			float prevX = prevCameraMax.position.x;
			float newX = fakeFinishLevelMax.transform.position.x;
			float delta = 0f;
			float duration = 3f;

			Vector3 cameraMaxPos;
			cameraMaxPos = new Vector3();

			while (delta < duration)
			{
				delta += Time.deltaTime;

				Mathf.Min(duration, delta);

				// Example: prevX 10 and newX 20, at 1.5 of 3 seconds, give x 15. The y and z of
				// the bound are written as zero.
				var off = Mathf.Lerp(prevX, newX, delta / duration);

				cameraMaxPos.x = off;

				follow.cameraMax.position = cameraMaxPos;
				follow.ComputeBoundaries();

				yield return null;
			}

			// After the slide, the follower uses the target transform itself as its bound.
			follow.cameraMax = fakeFinishLevelMax.transform;
			follow.ComputeBoundaries();

			yield return null;
		}
	}
} // namespace SA1
