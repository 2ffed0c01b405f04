/*
 * Spawns orange circle prefabs at this object's position every spawnT seconds without end. Each
 * circle gets a random launch velocity: a horizontal speed of 0.2 to 3 toward a random side, and
 * an upward speed of 6 to 14.
 */
using UnityEngine;
using System.Collections;
namespace SA1 {
	public class SpawnOrangeCircles : MonoBehaviour {
		public float spawnT;
	

		// Use this for initialization
		void Start () {
			StartCoroutine("DoSpawnOrangeCircles");
		}
		IEnumerator DoSpawnOrangeCircles() {
			while(true) {
				GameObject orangeCircle = Instantiate(Resources.Load("Prefabs/Orange_Circle", typeof(GameObject)), transform.position, Quaternion.identity) as GameObject;
				float velocityX = Random.Range(0.2f, 3f);
				float velocityY = Random.Range(6f, 14f);
				// The sign of a random value in -1 to 1 picks left or right.
				float directionX = Mathf.Sign(Random.Range(-1f, 1f));
				orangeCircle.GetComponent<OrangeCircleController>().velocity = new Vector2(velocityX * directionX, velocityY);
				yield return new WaitForSeconds(spawnT);
			}
		}
				
	}
}
