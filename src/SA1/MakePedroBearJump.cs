using System;
using UnityEngine;

namespace SA1
{
	/// <summary>
	/// Spawns the bear prefab from level arguments: value 0 is x, value 1 is y, optional value 3 is
	/// vertical velocity.
	/// </summary>
	public class MakePedroBearJump : TriggeredScript
	{

		private void Start()
		{
			// hack for slot activation, reusing script property to spawn pedro bear
			var x = 0.0f;
			var y = 0.0f;
			var vy = 0f;

			// x divides by 50 and adds half a unit, so 100 becomes 2.5.
			x = (float) Convert.ToDouble(argumentValues[0]) / 50f + 0.5f;
			// Integer division truncates y, so 75 becomes 1, not 1.5.
			y = Convert.ToInt16(argumentValues[1]) / 50;

			if (argumentValues.Count > 3)
			{
				vy = Convert.ToInt16(argumentValues[3]);
			}

			var bear = Instantiate(Resources.Load("Prefabs/Pedro_Bear", typeof(GameObject)),
				new Vector3(x, y, 1f), Quaternion.identity) as GameObject;

			bear.GetComponent<PedroBearController>().velocity.y = vy;
			bear.GetComponent<PedroBearController>().speed = 0.7f;
		} // Start

		/// <summary>
		/// Each trigger spawns another bear.
		/// </summary>
		public override bool CanRunMultipleTimes()
		{
			return true;
		} // CanRunMultipleTimes
	} // class MakePedroBearJump
} // namespace SA1
