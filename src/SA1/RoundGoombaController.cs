/*
 * Walking enemy that stays idle until the player is within one screen width horizontally. If it
 * has an activation trigger id, it instead waits until Activate is called by a trigger or a buddy.
 * Once active, Update applies gravity, walks in direction and reverses on side hits reported by
 * Controller2D. SpawnOutOfBox sets spawnBoxCollider, which switches Update to rising straight up
 * until timed Invokes clear it and pick a walking direction. GoSuper swaps sprite and collider and
 * breaks IBreakable objects, after which stomps no longer kill it.
 */
using System.Collections.Generic;
using UnityEngine;

namespace SA1 {
  public class RoundGoombaController: Enemy, IDeserializable, ICollisionDirector, ICollisionType, IActivateable, ICanArmTriggers {
    public bool active = false;
    public float speed = 1f;
    public int direction = -1;
    public float spawnSpeed = 1f;
    public string activateTrigger = string.Empty;
    public CollisionType collisionType = SA1.CollisionType.Enemy;
    public GameObject[] buddies;
    public AudioClip deathClip;
    public AudioClip spawnClip;
    public Sprite superSprite;

    float gravity = -15;
    Vector2 velocity = new Vector2();
    Controller2D controller;
    /// <summary>
    /// While non-null, Update moves the enemy straight up instead of applying velocity.
    /// </summary>
    Collider2D spawnBoxCollider = null;
    bool spawnJump = false;
    GameObject player;
    float screenWidth;
    bool isSuper = false;

    void Start () {
      this.controller = GetComponent<Controller2D>();
      this.controller.onControllerCollidedEvent += OnControllerCollision;
      this.player = GameObject.Find("Player");
      // Full width of the orthographic view, e.g. size 5 at aspect 16:9 is about 17.8 units.
      screenWidth = 2f * Camera.main.orthographicSize * Camera.main.aspect;
    }

    void Update() {
      // Determine if enemy is active.

      if (!this.active) {
        // With an activation trigger id the enemy waits for Activate instead of checking distance.
        if (activateTrigger.Length > 0) {
          return;
        } else {
          var distanceToPlayer = Mathf.Abs(transform.position.x - this.player.transform.position.x);
          if (distanceToPlayer <= this.screenWidth) {
            this.active = true;
            // Buddies are woken in the same frame so a group starts together; this frame itself
            // makes no move.
            foreach (GameObject buddy in this.buddies) {
              if (buddy) {
                // Activate buddy.
                IActivateable other = buddy.GetComponent<IActivateable>();
                if (other != null) {
                  other.Activate();
                }
              }
            }
          }
        }
        return;
      }


      // Gravity keeps accumulating while rising from a box, which is why FinishedSpawning clears
      // velocity.y.
      velocity.y += Time.deltaTime * this.gravity;
      velocity.x = this.speed * this.direction;

      if (controller.collisions.below) {
        velocity.y = 0;
        // Direction 0 is set by SpawnOutOfBox; landing gives it a direction if
        // EnableHorizontalMovement has not.
        if (this.direction == 0) {
          // Set direction now that enemy has landed on this ground.
          direction = -1;
        }
      }

      if (spawnBoxCollider != null) {
        controller.Move(new Vector2(0, spawnSpeed) * Time.deltaTime, false);
      } else {
        controller.Move(velocity * Time.deltaTime, false);
      }

      // Falling below y -5 removes it.
      if (transform.position.y < -5) {
        Destroy(this.gameObject);
      }
    }

    public override void CollisionWithPlayer(Player player, RaycastHit2D hit) {
      bool fromTop = false;
      if (hit.normal.y > 0) {
        fromTop = true;
      }

      // A super enemy can't be stomped; any contact then kills the player.
      if (!this.isSuper && fromTop) {
        Destroy(this.gameObject);
        player.SetVerticalVelocity(10f);
        player.notGroundedThisFrame = true;
        SFXPlayer.Play(deathClip, 1);
      } else {
        player.Die();
      }
    }

    public void OnControllerCollision(RaycastHit2D hit) {
      if (hit.collider.CompareTag("Player")) {
        Debug.Log("Enemy runs into player");
        Player player = hit.collider.GetComponent<Player>();
        player.Die();
      } else if (hit.normal.y == 0) {
        if (hit.collider.CompareTag("Enemy")) {
          Debug.Log("Hitting enemy");
        }
        if (hit.normal.x < 0) {
          this.direction = -1;
          this.FlipX(false);
        } else {
          this.direction = 1;
          this.FlipX(true);
        }
      }
    }

    /// <summary>
    /// Super mode breaks any IBreakable it touches and returns false for every hit; normal mode
    /// returns false only for Enemy-tagged colliders.
    /// </summary>
    public bool CollisionPreStep(RaycastHit2D hit) {
      if (this.isSuper) {
        return this.SuperCollisionPreStep (hit);
      }
      return this.NormalCollisionPreStep (hit);
    }

    private bool SuperCollisionPreStep(RaycastHit2D hit) {
      IBreakable breakable = hit.collider.GetComponent<IBreakable> ();
      if (breakable != null) {
        breakable.Break();
      }
      return false;
    }

    public bool NormalCollisionPreStep(RaycastHit2D hit) {
      if (hit.collider.CompareTag("Enemy")) {
        return false;
      }
      return true;
    }

    public void GoSuper() {
      if (this.isSuper) {
        return;
      }
      this.isSuper = true;
      SpriteRenderer spriteRenderer = GetComponent<SpriteRenderer>();
      spriteRenderer.sprite = this.superSprite;
      BoxCollider2D boxCollider = GetComponent<BoxCollider2D>();
      // The collider follows the larger sprite's bounds, and ray counts and spacing are recomputed
      // so the controller's rays cover it.
      boxCollider.size = new Vector2(spriteRenderer.sprite.bounds.size.x, spriteRenderer.sprite.bounds.size.y);
      controller.horizontalRayCount = 4;
      controller.verticalRayCount = 8;
      controller.CalculateRaySpacing();

      // Detonate blocks.
      Vector2 vStart = new Vector2(boxCollider.bounds.min.x, boxCollider.bounds.min.y);
      Vector2 vEnd = new Vector2(boxCollider.bounds.max.x, boxCollider.bounds.max.y);
      Collider2D[] hits = Physics2D.OverlapAreaAll(vStart, vEnd);
      foreach (Collider2D hit in hits) {
        IBreakable breakable = hit.GetComponent<IBreakable> ();
        if (breakable != null) {
          breakable.Break();
        } else if (hit.CompareTag("Player")) {
          Player player = hit.GetComponent<Player>();
          if (player) {
            player.Die();
          }
        }
      }
    }

    void FinishedSpawning() {
      velocity.y = 0;
      spawnBoxCollider = null;
      GetComponent<SpriteRenderer>().sortingLayerName = "Enemies";
    }

    void MoveToEnemiesSortingLayer() {
      GetComponent<SpriteRenderer>().sortingLayerName = "Enemies";
    }

    void EnableHorizontalMovement() {
      direction = -1;
      // spawnJump is only set by SpawnOutOfBox, so box spawns walk right, matching FlipX(true),
      // while others go left.
      if (this.spawnJump) {
        direction = 1;
      }
    }

    public void SpawnOutOfBox(BoxController box) {
      velocity.y = 0;
      direction = 0;
      spawnJump = true;
      FlipX(true);
      // Drawn on "Entities" while inside the box and moved to "Enemies" by FinishedSpawning.
      GetComponent<SpriteRenderer>().sortingLayerName = "Entities";
      this.spawnBoxCollider = box.GetComponent<BoxCollider2D>();
      SFXPlayer.Play(this.spawnClip, 1f);
      // Rise time is the combined half-heights over spawnSpeed plus 0.1 s, e.g. 0.5 + 0.5 at speed
      // 1 gives 1.1 s, after which both Invokes fire.
      var height = GetComponent<BoxCollider2D>().size.y / 2 + spawnBoxCollider.GetComponent<BoxCollider2D>().size.y / 2;
      var duration = height / spawnSpeed + 0.1f;
      Invoke("FinishedSpawning", duration);
      Invoke("EnableHorizontalMovement", duration);
    }

    public void Deserialize(List<object> serializedData) {
      // Same layout as BoxController: a location list at index 2 with x and y divided by 50, and
      // the activation trigger id at position 1 of index 3.
      var location = (List<object>)serializedData[2];
      var x = System.Convert.ToInt32(location[1]);
      var y = System.Convert.ToInt32(location[2]);
      this.transform.position = new Vector3((float)x/50, (float)y/50, 0);

      var trigger = (List<object>)serializedData[3];
      this.activateTrigger = System.Convert.ToString(trigger[1]);
    }

    public void ArmTriggers() {
      // Adds this enemy to every TriggerController whose idString matches activateTrigger; an
      // empty id skips the search.
      if (activateTrigger.Length > 0) {
        TriggerController[] triggers = (TriggerController[])GameObject.FindObjectsOfType(typeof(TriggerController));
        foreach (TriggerController trigger in triggers) {
          if (trigger.idString == activateTrigger) {
            trigger.entities.Add(this.gameObject);
          }
        }
      }
    }

    /// <summary>
    /// A negative x scale means flipped; the sign only changes when it differs, so repeated calls
    /// have no further effect.
    /// </summary>
    void FlipX(bool flip) {
      if (flip) {
        if (transform.localScale.x > 0) {
          transform.localScale = new Vector3(-transform.localScale.x, transform.localScale.y, transform.localScale.z);
        }
      }
      if (!flip) {
        if (transform.localScale.x < 0) {
          transform.localScale = new Vector3(-transform.localScale.x, transform.localScale.y, transform.localScale.z);
        }
      }
    }

    public CollisionType CollisionType() {
      return this.collisionType;
    }

    public void Activate() {
      this.active = true;
    }

  }
}
