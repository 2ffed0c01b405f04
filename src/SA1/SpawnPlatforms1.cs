/*
 * Spawns platform prefabs at this object's position and hands each one its lifetime, speed, the
 * player transform and this spawner. TrySpeedUp fires OnSpeedUp at most once when speedsUp is set,
 * and every platform created after that is sped up when it is made.
 */
using UnityEngine;

namespace SA1 {
	public class SpawnPlatforms1 : MonoBehaviour {
		public delegate void SpeedUp();
		public event SpeedUp OnSpeedUp;

		public float spacing = 1;

		public float TTL = 5;
		public float speed = 1;
		public bool speedsUp = false;

		bool spedUp = false;


		Transform lastAdded;
		Transform player;

		public void Start() {
			player = GameObject.FindGameObjectWithTag("Player").GetComponent<Transform>();
		}

		public void Update() {
			// A platform is spawned at once when there is none yet or when the last one has been
			// destroyed.
			if (lastAdded == null) {
				GameObject platformObj = Instantiate(Resources.Load("Prefabs/Platform",typeof(GameObject)), transform.position, Quaternion.identity) as GameObject;  
				PlatformController platform = platformObj.GetComponent<PlatformController>();
				platform.TTL = TTL;
				platform.speed = speed;
				platform.player = player;
				if (spedUp) {
					platform.SpeedUp();
				}
				platform.spawner = this;
				lastAdded = platformObj.transform;
			} else if (Mathf.Abs(transform.position.y - lastAdded.position.y) >= spacing) {
				GameObject platformObj = Instantiate(Resources.Load("Prefabs/Platform",typeof(GameObject)), transform.position, Quaternion.identity) as GameObject;  
				PlatformController platform = platformObj.GetComponent<PlatformController>();
				platform.TTL = TTL;
				platform.speed = speed;
				platform.player = player;
				if (spedUp) {
					platform.SpeedUp();
				}
				platform.spawner = this;
				lastAdded = platformObj.transform;
			}
		}

		public void TrySpeedUp() {
			if (speedsUp && !spedUp) {
				spedUp = true;
				// The event is raised without a null check, so it needs at least one subscriber.
				OnSpeedUp();
			}
		}

	}
}
