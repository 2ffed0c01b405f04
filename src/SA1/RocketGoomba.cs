/*
 * Enemy that slides along x at speed units per second, leftward by default. A stomp from above
 * bounces the player and removes it, while a Player-tagged collider entering its trigger dies.
 */
using UnityEngine;

namespace SA1 {
  public class RocketGoomba : Enemy {
    public AudioClip deathSound;
    public float speed = -10f;
    void Start () {
    }

    void Update() {
      transform.Translate(this.speed * Time.deltaTime, 0, 0);
    }


    public override void CollisionWithPlayer(Player player, RaycastHit2D hit) {
      if (hit.normal.y > 0) {
        player.SetVerticalVelocity(7f);
        player.notGroundedThisFrame = true;
        player.bounceOfEnemy = true;
        SFXPlayer.Play(deathSound, 1);
        Destroy(this.gameObject);
      }
    }

    void OnTriggerEnter2D(Collider2D other) {
        if (other.CompareTag("Player"))
        {
            other.GetComponent<Player>().Die();
        }
    }



  }
}
