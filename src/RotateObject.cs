using UnityEngine;
/// <summary>
/// Spins the object by axisSpeed degrees per second on each axis.
/// </summary>
public class RotateObject : MonoBehaviour {

    public Vector3 axisSpeed;
	
	// Update is called once per frame
	void Update () {
        // Scaling by delta time keeps the spin rate the same at any frame rate.
        transform.Rotate(axisSpeed * Time.deltaTime);
	}
}
