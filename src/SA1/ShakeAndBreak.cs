using System;
using UnityEngine;

namespace SA1
{
	public class ShakeAndBreak : TriggeredScript
	{

		private void Start()
		{
			// hack for slot activation, reusing script property for times to shake
			var times = 10; // by default

			// Argument 0 overrides the default of 10 shakes and must fit in a short.
			if (argumentValues.Count > 0)
			{
				times = Convert.ToInt16(argumentValues[0]);
			}

			Debug.Log("shake and break times " + times);

			// Every entity listed must carry a BrickController.
			foreach (var entity in entities)
			{
				entity.GetComponent<BrickController>().ShakeAndBreak(times);
			}
		} // Start


		private void Update()
		{
			
		} // Update
	} // class ShakeAndBreak
} // namespace SA1
