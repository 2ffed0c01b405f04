/*
 * Trigger that moves right and left apart along x at speed units per second until t seconds have
 * passed.
 */
using System.Collections;
using UnityEngine;

namespace SA1
{
	public class PushApartTransforms : UnityTriggerController
	{
		public Transform left;
		public Transform right;
		public float t = 1;
		public float speed = 10;

		public override void Run()
		{
			StartCoroutine("DoPushApart");
		} // Run

		private IEnumerator DoPushApart()
		{
			Vector3 disp = new Vector3();

			while(t > 0)
			{
				// Translate moves in each transform's own local space by default.
				disp.x = this.speed * Time.deltaTime;
				right.Translate(disp);
				disp.x = -disp.x;
				left.Translate(disp);
				// t is a field that is counted down in place, so once it reaches zero a later Run
				// ends at once.
				t -= Time.deltaTime;
				yield return null;
			} // while

			yield return null;
		} // DoPushApart
	} // class PushApartTransforms
} // namespace SA1
