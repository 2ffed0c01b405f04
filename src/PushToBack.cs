/*
 * Trigger script that, on start, moves its triggering entity's sprite onto the Ground sorting
 * layer.
 */
using UnityEngine;

public class PushToBack : TriggeredScript
{

	private void Start()
	{
		triggeringEntity.GetComponent<SpriteRenderer>().sortingLayerName = "Ground";
	} // Start

	private void Update()
	{
		
	} // Update
} // class PushToBack
