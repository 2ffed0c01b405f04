using UnityEngine;

namespace SA1
{
	/// <summary>
	/// Abstraction of game-triggered script. Should be put on a trigger zone and provide the public method Run().
	/// It provide automatically the collision detection through the trigger zone. Collider2D.IsTrigger = true should be true.
	/// </summary>
	public class UnityTriggerController : MonoBehaviour
	{
		/// <summary>
		/// The collisionType is used to detect what kind of entities that can collide with this trigger.
		/// The entity still needs to implement IColliderType.
		/// </summary>
		public CollisionType collisionType;

		/// <summary>
		/// Whether this trigger can be activated from the right side.
		/// </summary>
		public bool canCollideFromRight = true;

		/// <summary>
		/// Whether this trigger can be activated from the left side.
		/// </summary>
		public bool canCollideFromLeft = true;

		/// <summary>
		/// Whether this trigger can be activated from the up side.
		/// </summary>
		public bool canCollideFromTop = true;

		/// <summary>
		/// Whether this trigger can be activated from the bottom side.
		/// </summary>
		public bool canCollideFromBottom = true;

		/// <summary>
		/// Sets the amount of times this script should be run when an entity pulls it. -1 for infinite times.
		/// </summary>
		public int pullCount = -1;

		/// <summary>
		/// Draws a green box indicating where the trigger zone is defined.
		/// </summary>
		private void OnDrawGizmos()
		{
			Gizmos.color = new Color(0, 1, 0, 0.5f);
			BoxCollider2D collider = this.GetComponent<BoxCollider2D>();
			float sizeBoxX = collider.size.x; // box zone with
			float sizeBoxY = collider.size.y; // box zone height
			Gizmos.DrawCube(
				this.transform.position,
				new Vector3(sizeBoxX, sizeBoxY, 1f));
		} // OnDrawGizmos

		/// <summary>
		/// Triggers this script using the entity as pulling entity.
		/// </summary>
		/// <param name="other">The Collider2d of the entity will be used as pulling entity.</param>
		private void OnTriggerEnter2D(Collider2D other)
		{
			Debug.Log("On trigger enter.");
			ICollisionType collisionType = other.GetComponent<ICollisionType>();

			if (collisionType == null)
			{
				return;
			}

			bool allSidesCanCollide = canCollideFromBottom && canCollideFromLeft && canCollideFromRight
				&& canCollideFromTop;

			// Only entities whose ICollisionType matches this trigger's type can pull it.
			if (collisionType.CollisionType() == this.collisionType)
			{
				// With every side allowed, any entry pulls the trigger.
				if (allSidesCanCollide)
				{
					this.Pull(other.gameObject);
				}
				else
				{
					Vector2 side = EntrySide(this.GetComponent<Collider2D>(), other);
					if ((canCollideFromRight && side == Vector2.right) || (canCollideFromLeft && side == Vector2.left)
						|| (canCollideFromTop && side == Vector2.up) || (canCollideFromBottom && side == Vector2.down))
					{
						this.Pull(other.gameObject);
					}
				}
			}
		} // OnTriggerEnter2D

		/// <summary>
		/// The side of the zone an entity enters through: the one where the two overlap least.
		/// </summary>
		public static Vector2 EntrySide(Collider2D zone, Collider2D entity)
		{
			Bounds a = zone.bounds;
			Bounds b = entity.bounds;
			float right = a.max.x - b.min.x, left = b.max.x - a.min.x;
			float top = a.max.y - b.min.y, bottom = b.max.y - a.min.y;
			if (Mathf.Min(right, left) <= Mathf.Min(top, bottom))
			{
				return right <= left ? Vector2.right : Vector2.left;
			}
			return top <= bottom ? Vector2.up : Vector2.down;
		} // EntrySide

		/// <summary>
		/// Executes OnExitTriggerZone if the entity exiting the trigger is the type defined in collisionType.
		/// </summary>
		/// <param name="other">The Collider2D of the entity that wants to exit the trigger zone.</param>
		private void OnTriggerExit2D(Collider2D other)
		{
			ICollisionType collisionType = other.GetComponent<ICollisionType>();

			if (collisionType == null)
			{
				return;
			}

			if (collisionType.CollisionType() == this.collisionType)
			{
				OnExitTriggerZone(other);
			}
		} // OnTriggerExit2D

		/// <summary>
		/// Runs when an entity of the collision type exits the trigger zone.
		/// </summary>
		/// <param name="other">The other entity's Collider2D.</param>
		private void OnExitTriggerZone(Collider2D other)
		{
			Debug.Log("OnExitTriggerZone");
		} // OnExitTriggerZone

		/// <summary>
		/// Call Pull(this.gameObject)
		/// </summary>
		private void Pull()
		{
			this.Pull(this.gameObject);
		} // Pull

		/// <summary>
		/// An entity pulls this script and it will execute N times where N=pullCount.
		/// In case N=0 the script will get destroyed.
		/// </summary>
		/// <param name="triggeringEntity">The entity that pulls this trigger script (Invoker).</param>
		public void Pull(GameObject triggeringEntity)
		{
			// A positive count is spent per pull; at 0 the next pull destroys the object without
			// running; negative values run forever.
			if (this.pullCount > 0)
			{
				pullCount--;
			}
			else if (this.pullCount == 0)
			{
				// With pullCount 2, pulls 1 and 2 run and pull 3 destroys.
				Destroy(this.gameObject);
				return;
			}

			this.Run();
		} // Pull

		/// <summary>
		/// Must be override by child to run desired behaviour.
		/// </summary>
		public virtual void Run()
		{
			Debug.Log("Run Script");
		} // Run
	} // class UnityTriggerController
} // namespace SA1
