/*
 * Raises the flower out of a box: SpawnOutOfBox measures the rise and starts Spawn, which moves it
 * up each frame.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace SA1 {
  public class FireFlowerController : MonoBehaviour {
    public bool spawning = false;
    public float spawnTime = 1f;

    float distance = 0;
    float spawnDelta = 0f;

    public void SpawnOutOfBox(BoxController box) {
      // Repeated calls while rising are ignored.
      if (spawning) {
        return;
      }
      spawning = true;
      spawnDelta = 0f;
      // The rise is half the flower's height plus half the box's, e.g. 0.5 and 1 give 0.75. It is
      // covered linearly over spawnTime and then set exactly.
      distance = this.GetComponent<BoxCollider2D>().size.y / 2 + box.GetComponent<BoxCollider2D>().size.y/2;
      StartCoroutine("Spawn");
    }

    IEnumerator Spawn () {
      float posY = this.transform.position.y;
      Vector3 newPos = new Vector3(this.transform.position.x, this.transform.position.y, this.transform.position.z);
      while (spawnDelta < spawnTime) {
        spawnDelta += Time.deltaTime;
        float t = spawnDelta / spawnTime;
        float newY = posY + Mathf.Lerp(0, distance, t);
        newPos.y = newY;
        this.transform.position = newPos;
        yield return 0;
      }
      newPos.y = posY + distance;
      this.transform.position = newPos;
      spawning = false;
      yield return null;
    }
  }
}
