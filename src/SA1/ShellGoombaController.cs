/*
 * Drives a walking enemy that a stomp turns into a shell, which can then be kicked, stopped and
 * sent sliding into other things. It wakes once the player is within half a screen width. After
 * that, each Update applies gravity and moves through Controller2D, whose callbacks
 * OnControllerCollision and CollisionPreStep turn it, kill the player or destroy things. The
 * box-exit methods set direction to 0 and store the box's collider so the enemy can pass through
 * it, and timed FinishedSpawning and EnableHorizontalMovement calls clear that state and restart
 * walking.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

namespace SA1 {
	public class ShellGoombaController : Enemy, IDeserializable, ICollisionDirector, ICollisionType, IActivateable {
		public float speed = 1f;
		public float inShellSpeed = 6f;
		public int direction = -1;
		public Sprite inShellSprite;
		public AudioClip stompedByPlayerSound;
		public AudioClip hitSollidObjectSound;
		public AudioClip spawnClip;
		public CollisionType collisionType = SA1.CollisionType.Enemy;
		public float spawnSpeed = 1f;
		Controller2D controller;
		SheelGoombaState state;
		bool ignoreRestOfRaycastHitsThisFrame;
		float gravity = -15f;
		Vector2 velocity;
		bool active;
		float screenWidth;
		GameObject player;
		Collider2D bombJumpBoxCollider;
		Collider2D jumpBoxCollider;
		Collider2D spawnBoxCollider;

		void Start() {
			controller = GetComponent<Controller2D>();
			controller.onControllerCollidedEvent += OnControllerCollision;
			velocity.x = speed*direction;
			
			player = GameObject.Find("Player");
			// This is the full camera width in world units; orthographic size 5 at aspect 16:9
			// gives about 17.8.
			screenWidth = 2 * Camera.main.orthographicSize * Camera.main.aspect;
		} 

		void Update() {
			// The enemy stays idle until the player is within half that width horizontally, and it
			// moves from the next frame on.
			if(!active) {	
				float dist = Mathf.Abs(transform.position.x - player.transform.position.x);
				if(dist <= screenWidth/ 2) {
					active = true;
				}
				return;	
			}
			
			velocity.y += Time.deltaTime*gravity;

			// While rising out of a spawn box, it moves straight up at spawnSpeed instead of using
			// velocity.
			if(spawnBoxCollider != null) {
				controller.Move(new Vector2(0, spawnSpeed)*Time.deltaTime, false);
			} else {
				controller.Move(velocity*Time.deltaTime, false);
			}

			if(controller.collisions.below) {
				velocity.y = 0;
				// Check if done jumping out of a box
				if(direction == 0) {
					direction = -1;
					velocity.x = speed*direction;
				}
			} 
 
			// The flag is cleared at the end of the frame so the first player hit of the next
			// frame is handled again.
			ignoreRestOfRaycastHitsThisFrame = false;
		}
			
		/// <summary>
		/// Only the sign of the x scale changes: true makes it negative and false makes it
		/// positive, and the magnitude stays the same.
		/// </summary>
		void FlipX(bool flip) {
			if(flip) {
				if(transform.localScale.x > 0) {
					transform.localScale = new Vector3(-transform.localScale.x, transform.localScale.y, transform.localScale.z);
				}
			} 
			if(!flip) {
				if(transform.localScale.x < 0) {
					transform.localScale = new Vector3(-transform.localScale.x, transform.localScale.y, transform.localScale.z);
				}
			}
		}

		/// <summary>
		/// Only the first player hit per frame is handled, and a normal with positive y counts as a
		/// stomp from above. Out of the shell, a stomp turns it into a still shell and a side hit
		/// kills the player. In the shell, a stomp toggles between moving and stopped, and a side
		/// hit kicks a still shell.
		/// </summary>
		override public void CollisionWithPlayer(Player player, RaycastHit2D hit) {
			bool fromTop = false;

			if(ignoreRestOfRaycastHitsThisFrame) {
				return;
			}

			ignoreRestOfRaycastHitsThisFrame = true;

			if(hit.normal.y > 0) {
				fromTop = true;
			}

			if(state == SheelGoombaState.OutOfShell) {
				if (fromTop) {
					// Set into Sheel form
					state = SheelGoombaState.InShell;
					velocity.x = 0;
					gameObject.GetComponent<SpriteRenderer>().sprite = inShellSprite;
					// The shell is 0.5 high, and ray spacing is recomputed afterwards so the
					// controller casts rays that fit the new size.
					gameObject.GetComponent<BoxCollider2D>().size = new Vector2(gameObject.GetComponent<BoxCollider2D>().size.x, 0.5f);
					controller.CalculateRaySpacing();

					player.SetVerticalVelocity(10);
					player.notGroundedThisFrame = true;
					SFXPlayer.Play(stompedByPlayerSound);
				} else {
					player.Die();
				}

			} else if (state == SheelGoombaState.InShell) {
				
				if (fromTop) {
					// Move the shell if it's not moving, stop it if it is
					SFXPlayer.Play(stompedByPlayerSound);
					if (velocity.x == 0) {
						// The shell is kicked away from the player: a player at x 5 and a shell at
						// x 3 give direction -1 and velocity -6 with the default inShellSpeed.
						int direction = 1;
						FlipX(true);
						if(player.transform.position.x > transform.position.x) {
							direction = -1;
							FlipX(false);
						}

						velocity.x = inShellSpeed * direction;
					} else {
						velocity.x = 0;
					}

					player.SetVerticalVelocity(10);
					player.notGroundedThisFrame = true;
				} else {
					if (velocity.x == 0) {
						// Move the shell if it's not moving
						SFXPlayer.Play(stompedByPlayerSound);
						int direction = 1;
						FlipX(true);
						if(player.transform.position.x > transform.position.x) {
							direction = -1;
							FlipX(false);
						}
						velocity.x = inShellSpeed * direction;
					} else {
						// Check if enemy is running into player
						if (Mathf.Sign(hit.normal.x) == Mathf.Sign(velocity.x)) {
							player.Die();
						}
					}
				}
			}
		}

		/// <summary>
		/// Hits are ignored while rising from a spawn box. Running into the player kills them
		/// unless this is a still shell, and a shell that hits a box calls the box's HitFromBottom.
		/// </summary>
		public void OnControllerCollision(RaycastHit2D hit) {
			if(spawnBoxCollider != null) return;
			if(hit.collider.CompareTag("Player")) {
				Debug.Log("Enemy runs into player");

				if(state == SheelGoombaState.InShell && velocity.x == 0) {
					// Does nothing
					return;
				}

				Player player = hit.collider.GetComponent<Player>();
				player.Die();
			} else if(hit.collider.CompareTag("Box") && state == SheelGoombaState.InShell) {
				BoxController box = hit.collider.GetComponent<BoxController>();
				box.HitFromBottom();
			}
		
			// A normal with zero y is a side hit, which reverses the walk or slide; a shell also
			// explodes bricks.
			if(hit.normal.y == 0) {
				if(hit.collider.CompareTag("Brick") && state == SheelGoombaState.InShell) {
					BrickController b = hit.collider.GetComponent<BrickController>();
					b.Explode();
				}
				if (hit.normal.x < 0) {
					// From right
					direction = -1;
					velocity.x = (state == SheelGoombaState.InShell) ? -inShellSpeed : -speed;
					FlipX(false);
				} else {
					// From left
					direction = 1;
					velocity.x = (state == SheelGoombaState.InShell) ? inShellSpeed : speed;
					FlipX(true);
				}

				if(state == SheelGoombaState.InShell) {
					// The wall sound plays only when the shell is at or right of the camera's left
					// bound, which is the camera's x plus the left collider's x offset.
					float leftOfCameraBound = Camera.main.transform.position.x + Camera.main.GetComponent<FollowTarget>().LeftCollider.offset.x;
					if(transform.position.x >= leftOfCameraBound) {
						SFXPlayer.Play(hitSollidObjectSound);
					}
				}
				
			}
		}
			
		/// <summary>
		/// A moving shell destroys enemies and active Grabby objects with a sound. The method
		/// returns false for every enemy and Grabby hit and for the box being left, and true for
		/// anything else, including other boxes. Touching the bomb-jump box schedules
		/// FinishedSpawning after 2 s, while touching the jump box schedules it after 0.1 s, with
		/// walking restarted at 0.07 s.
		/// </summary>
		public bool CollisionPreStep(RaycastHit2D hit) {
			if(hit.collider.CompareTag("Enemy")) {
				if(state == SheelGoombaState.InShell && velocity.x != 0) {
					SFXPlayer.Play(stompedByPlayerSound);
					Destroy(hit.collider.gameObject);
				}
				return false;
			} else if(hit.collider.CompareTag("Box")) {
				if(bombJumpBoxCollider != null && hit.collider == bombJumpBoxCollider) {
					Invoke("FinishedSpawning", 2f);
					return false;
				} else if(jumpBoxCollider != null && hit.collider == jumpBoxCollider) {
					Invoke("FinishedSpawning", 0.1f);
					Invoke("EnableHorizontalMovement", 0.07f);
					return false;
				} else if(spawnBoxCollider != null && hit.collider == spawnBoxCollider) {
					return false;
				}
			} else if(hit.collider.CompareTag("Grabby")) {
				Grabby grabby = hit.collider.GetComponent<Grabby>();
				if(grabby.active && state == SheelGoombaState.InShell && velocity.x != 0) {
					SFXPlayer.Play(stompedByPlayerSound);
					Destroy(hit.collider.gameObject);
				}
				return false;
			}
			return true;
		}

		/// <summary>
		/// All three box references are cleared so those boxes act as ordinary obstacles again, and
		/// the sprite goes back to the Enemies sorting layer.
		/// </summary>
		void FinishedSpawning() {
			bombJumpBoxCollider = null;
			jumpBoxCollider = null;
			spawnBoxCollider = null;
			
			GetComponent<SpriteRenderer>().sortingLayerName = "Enemies"; 
		}

		void EnableHorizontalMovement() {
			direction = -1;
			velocity.x = speed*direction;
		}

		/// <summary>
		/// The enemy launches straight up at 6 with no sideways speed; direction 0 marks the jump
		/// so that landing restarts the walk in Update.
		/// </summary>
		public void BombJumpOutOfBox(BoxController box) {
			velocity.y = 6;
			direction = 0;
			velocity.x = 0;
			bombJumpBoxCollider = box.GetComponent<BoxCollider2D>();
		}
		
		/// <summary>
		/// This is the same launch as BombJumpOutOfBox, but the stored collider selects the shorter
		/// timing in CollisionPreStep.
		/// </summary>
		public void JumpOutOfBox(BoxController box) {
			velocity.y = 6;
			direction = 0;
			velocity.x = 0;
			jumpBoxCollider = box.GetComponent<BoxCollider2D>();
		}
 
		/// <summary>
		/// The sprite moves to the Entities layer, and Update raises the enemy at spawnSpeed until
		/// the timed calls restore walking.
		/// </summary>
		public void SpawnOutOfBox(BoxController box) {
			velocity.y = 0;
			direction = 0;
			GetComponent<SpriteRenderer>().sortingLayerName = "Entities";
			spawnBoxCollider = box.GetComponent<BoxCollider2D>();
			SFXPlayer.Play(spawnClip);
			// Rise distance example: own height 1 and box height 1 give 0.5 + 0.5 - 0.3 =
			// 0.7 units, which takes 0.7 s at spawnSpeed 1, and 0.1 s more to clear the box.
			float spawnDistance = GetComponent<BoxCollider2D>().size.y/2 + spawnBoxCollider.GetComponent<BoxCollider2D>().size.y/2 - 0.3f;
			float spawnTime = spawnDistance/spawnSpeed + 0.1f;
			Invoke("FinishedSpawning", spawnTime);
			Invoke("EnableHorizontalMovement", spawnTime);
		}
		
		/// <summary>
		/// Element 2 must be a list holding x at index 1 and y at index 2, in units of 1/50; for
		/// example, x 150 and y 100 place it at (3, 2).
		/// </summary>
		public void Deserialize(List<object> serializedData) {
			// Position
			List<object> position = serializedData[2] as List<object>;
			int x = Convert.ToInt32(position[1]);
			int y = Convert.ToInt32(position[2]);
			transform.position = new Vector3(x/50f, y/50f, 0);
		}

		public CollisionType CollisionType() {
			return collisionType;
		}

		public void Activate() {
			active = true;
		}

	}	
}
