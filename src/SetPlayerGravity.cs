using UnityEngine;

/// <summary>
/// Holds no behaviour; both methods are empty.
/// </summary>
public class SetPlayerGravity : MonoBehaviour
{

	private void Start()
	{
		
	} // Start

	private void Update()
	{
		
	} // Update
} // class SetPlayerGravity
