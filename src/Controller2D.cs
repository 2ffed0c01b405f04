/*
 * Moves a box-shaped body by a requested displacement, casting rays from its edges so the move
 * stops short of anything on collisionMask. Move is the only entry point. It refreshes the ray
 * origins and resets the per-call CollisionInfo. It may then bend the move down a slope, clips the
 * horizontal part, clips the vertical part, and translates the transform. An ICollisionDirector on
 * the same object, if present, can veto any ray hit. Each accepted hit is collected and replayed
 * through onControllerCollidedEvent once the body has moved.
 */
using UnityEngine;
using System.Collections.Generic;

public class Controller2D : RaycastController {

	public CollisionInfo collisions;
	[HideInInspector]
	public Vector2 playerInput;
        /// <summary>
        /// When true, Move translates by the full velocity with no ray checks, no flag updates and
        /// no collision events.
        /// </summary>
        public bool handleNoCollisions;

        private ICollisionDirector director;
	private float maxDescendAngle = 80;
	/// <summary>
	/// Accepted hits of the current Move call in cast order, horizontal hits before vertical ones;
	/// cleared at the start of each call.
	/// </summary>
	private List<RaycastHit2D> raycastHitsInCurrentFrame = new List<RaycastHit2D>(2);

        public float StillCanJumpDT = .3f;

        public event System.Action<RaycastHit2D> onControllerCollidedEvent;

	public override void Start() {
		base.Start ();
		collisions.faceDir = 1;
                director = GetComponent<ICollisionDirector>();
	}

        public void Move(Vector3 velocity, bool standingOnPlatform = false)
        {
            Move(velocity, Vector2.zero, standingOnPlatform);
        }

	public void Move(Vector3 velocity, Vector2 input, bool standingOnPlatform = false) {
		UpdateRaycastOrigins ();
		collisions.Reset ();
		collisions.velocityOld = velocity;
		playerInput = input;
                raycastHitsInCurrentFrame.Clear();

                if (handleNoCollisions)
                {
                    transform.Translate(velocity);
                    return;
                }

		// A zero horizontal move keeps the previous facing, so the horizontal rays still probe the
		// side last moved toward.
		if (velocity.x != 0) {
			collisions.faceDir = (int)Mathf.Sign(velocity.x);
		}

		if (velocity.y < 0) {
			DescendSlope(ref velocity);
		}
				
		HorizontalCollisions (ref velocity);
		// The vertical pass must follow the horizontal one because it offsets its rays by the
		// already clipped velocity.x.
		if (velocity.y != 0) {
			VerticalCollisions (ref velocity);
		}

		transform.Translate (velocity);

                if (standingOnPlatform)
                {
                    collisions.below = true;
                }

                if (onControllerCollidedEvent != null)
                {
                    for (int i = 0; i < raycastHitsInCurrentFrame.Count; i++) {
                        onControllerCollidedEvent(raycastHitsInCurrentFrame[i]);
                    }
                }
	}

	void HorizontalCollisions(ref Vector3 velocity) {
		float directionX = collisions.faceDir;
		float rayLength = Mathf.Abs (velocity.x) + skinWidth;
		
		// Below skinWidth the ray would barely leave the body, so a fixed 0.1 probe is used
		// instead; this keeps left or right set while resting against a wall.
		if (Mathf.Abs(velocity.x) < skinWidth) {
			rayLength = 0.1f;
		}
		
		for (int i = 0; i < horizontalRayCount; i ++) {
                        Vector2 rayOrigin = (directionX == -1) ? raycastOrigins.bottomLeft : raycastOrigins.bottomRight;
                        rayOrigin += Vector2.up * (horizontalRaySpacing * i);
                        RaycastHit2D hit = Physics2D.Raycast (rayOrigin, Vector2.right * directionX, rayLength, collisionMask);
			
			Debug.DrawRay(rayOrigin,Vector2.right * directionX * rayLength,Color.red);
                        
			if (hit) {

                                bool validCollision = true;
                                if (director != null) {
                                    validCollision = director.CollisionPreStep(hit);
                                }
                                if (!validCollision) {
                                    continue;
                                }

				// A zero distance means the ray started inside that collider, so the hit is
				// skipped instead of clamping the move to minus skinWidth.
				if (hit.distance == 0) {
					continue;
				}
						
                                raycastHitsInCurrentFrame.Add(hit);

				// Stop skinWidth short of the hit and shorten later rays to this distance, so only
				// nearer obstacles clip further; a 0.5 move with a hit at 0.3 becomes 0.3 minus
				// skinWidth.
				velocity.x = (hit.distance - skinWidth) * directionX;
				rayLength = hit.distance;

				collisions.left = directionX == -1;
				collisions.right = directionX == 1;
			}
		}
	}

	void VerticalCollisions(ref Vector3 velocity) {
		float directionY = Mathf.Sign (velocity.y);
		float rayLength = Mathf.Abs (velocity.y) + skinWidth;
		
		for (int i = 0; i < verticalRayCount; i ++) {
                        Vector2 rayOrigin = (directionY == -1) ? raycastOrigins.bottomLeft : raycastOrigins.topLeft;
                        // Adding velocity.x casts from where the body will be after the horizontal
                        // move.
                        rayOrigin += Vector2.right * (verticalRaySpacing * i + velocity.x);
                        // Taking all hits lets a nearer hit that the director rejects be passed
                        // over while a farther accepted one still stops the body; on equal
                        // distances the earlier hit is kept.
                        RaycastHit2D[] hits = Physics2D.RaycastAll(rayOrigin, Vector2.up * directionY, rayLength, collisionMask);
			
			Debug.DrawRay(rayOrigin,Vector2.up * directionY * rayLength,Color.red);
		
                        RaycastHit2D? closestHitLocal = null;
                        foreach (RaycastHit2D hit in hits) {
                            if (hit) {

                                bool validCollision = true;
                                if (director != null) {
                                    validCollision = director.CollisionPreStep(hit);
                                }
                                if (!validCollision) {
                                    continue;
                                }

                                if (closestHitLocal != null) {
                                    if (closestHitLocal.Value.distance <= hit.distance) {
                                        continue;
                                    }
                                }

                                closestHitLocal = hit;
                            }
                        }

                        if (closestHitLocal != null) {

                            RaycastHit2D closestHit = closestHitLocal.Value;
                            raycastHitsInCurrentFrame.Add(closestHit);
					
                            velocity.y = (closestHitLocal.Value.distance - skinWidth) * directionY;
                            rayLength = closestHit.distance;

                            collisions.below = directionY == -1;
                            collisions.above = directionY == 1;
                        }
		}

	}

	/// <summary>
	/// Redirects horizontal speed along a slope: at 30 degrees a 1.0 move becomes 0.866 across and
	/// 0.5 up. Skipped when velocity.y already exceeds that climb, such as during a jump.
	/// </summary>
	void ClimbSlope(ref Vector3 velocity, float slopeAngle) {
		float moveDistance = Mathf.Abs (velocity.x);
		float climbVelocityY = Mathf.Sin (slopeAngle * Mathf.Deg2Rad) * moveDistance;

		if (velocity.y <= climbVelocityY) {
			velocity.y = climbVelocityY;
			velocity.x = Mathf.Cos (slopeAngle * Mathf.Deg2Rad) * moveDistance * Mathf.Sign (velocity.x);
			collisions.below = true;
			collisions.climbingSlope = true;
			collisions.slopeAngle = slopeAngle;
		}
	}

	void DescendSlope(ref Vector3 velocity) {
		float directionX = Mathf.Sign (velocity.x);
		// A downward ray of unlimited length from the trailing bottom corner, the one that stays
		// on a downhill slope longest.
		Vector2 rayOrigin = (directionX == -1) ? raycastOrigins.bottomRight : raycastOrigins.bottomLeft;
                RaycastHit2D hit = Physics2D.Raycast (rayOrigin, -Vector2.up, Mathf.Infinity, collisionMask);
		
		if (hit) {
			float slopeAngle = Vector2.Angle(hit.normal, Vector2.up);
			if (slopeAngle != 0 && slopeAngle <= maxDescendAngle) {
				if (Mathf.Sign(hit.normal.x) == directionX) {
					// Snap only if the ground is no farther below than the slope drops over this
					// step. At 45 degrees with a 0.2 move, that means within 0.2 plus skinWidth,
					// and the step then becomes about 0.141 across with 0.141 subtracted from y.
					if (hit.distance - skinWidth <= Mathf.Tan(slopeAngle * Mathf.Deg2Rad) * Mathf.Abs(velocity.x)) {
						float moveDistance = Mathf.Abs(velocity.x);
						float descendVelocityY = Mathf.Sin(slopeAngle * Mathf.Deg2Rad) * moveDistance;
						velocity.x = Mathf.Cos(slopeAngle * Mathf.Deg2Rad) * moveDistance * Mathf.Sign(velocity.x);
						velocity.y -= descendVelocityY;
						
						collisions.slopeAngle = slopeAngle;
						collisions.descendingSlope = true;
						collisions.below = true;
					}
				}
			}
		}
	}

	void ResetFallingThroughPlatform() {
		collisions.fallingThroughPlatform = false;
	}

	/// <summary>
	/// Reset clears the contact and slope flags and moves slopeAngle into slopeAngleOld, but keeps
	/// velocityOld, faceDir and fallingThroughPlatform.
	/// </summary>
	public struct CollisionInfo {
		public bool above, below;
		public bool left, right;

		public bool climbingSlope;
		public bool descendingSlope;
		public float slopeAngle, slopeAngleOld;
		public Vector3 velocityOld;
		public int faceDir;
		public bool fallingThroughPlatform;

		public void Reset() {
			above = below = false;
			left = right = false;
			climbingSlope = false;
			descendingSlope = false;
			
			slopeAngleOld = slopeAngle;
			slopeAngle = 0;
			
		}
	}
}
