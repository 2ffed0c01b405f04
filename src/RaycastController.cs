using UnityEngine;

/// <summary>
/// Base of Controller2D: keeps the corners of the BoxCollider2D, inset by skinWidth, from which the
/// ray fans start, and the spacing between the rays of each fan.
/// </summary>
public class RaycastController : MonoBehaviour {

	public LayerMask collisionMask;

	// Rays start this far inside the collider, so a body resting on a surface still hits it.
	protected const float skinWidth = .015f;
	public int horizontalRayCount = 4;
	public int verticalRayCount = 4;

	[HideInInspector]
	public float horizontalRaySpacing;
	[HideInInspector]
	public float verticalRaySpacing;

	[HideInInspector]
	public BoxCollider2D collider;
	public RaycastOrigins raycastOrigins;

	/// <summary>
	/// Public so a caller that resized the collider can take it again (BigGoombaController).
	/// </summary>
	public void Awake() {
		collider = GetComponent<BoxCollider2D>();
	}

	public virtual void Start() {
		CalculateRaySpacing();
	}

	/// <summary>
	/// Read from the collider's current bounds, so a resize shows in the next Move.
	/// </summary>
	public void UpdateRaycastOrigins() {
		Bounds bounds = collider.bounds;
		float minX = bounds.min.x + skinWidth;
		float minY = bounds.min.y + skinWidth;
		float maxX = bounds.max.x - skinWidth;
		float maxY = bounds.max.y - skinWidth;

		raycastOrigins.bottomLeft = new Vector2(minX, minY);
		raycastOrigins.bottomRight = new Vector2(maxX, minY);
		raycastOrigins.topLeft = new Vector2(minX, maxY);
	}

	/// <summary>
	/// Spreads each fan evenly over the inset bounds, from one edge to the other. Callers that
	/// change the counts or the collider size call this again; fewer than two rays become two.
	/// </summary>
	public void CalculateRaySpacing() {
		Bounds bounds = collider.bounds;
		float width = bounds.size.x - 2 * skinWidth;
		float height = bounds.size.y - 2 * skinWidth;

		if (horizontalRayCount < 2) {
			horizontalRayCount = 2;
		}
		if (verticalRayCount < 2) {
			verticalRayCount = 2;
		}

		horizontalRaySpacing = height / (horizontalRayCount - 1);
		verticalRaySpacing = width / (verticalRayCount - 1);
	}

	public struct RaycastOrigins {
		public Vector2 topLeft;
		public Vector2 bottomLeft, bottomRight;
	}
}
