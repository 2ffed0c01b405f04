/*
 * Plays one-shot sound effects through a pool of player objects. Play takes an inactive object
 * from a shared stack or loads a new prefab copy, then PlayClip starts the clip. Remove
 * deactivates the object and pushes it back onto the stack once the clip has finished.
 */
using UnityEngine;
using System.Collections.Generic;

namespace SA1 {
	public class SFXPlayer : MonoBehaviour {
		public AudioClip clip;
		static Stack<GameObject> sources;

		public void PlayClip(float volume = 1) {
			AudioSource source = GetComponent<AudioSource>();
			source.clip = clip;
			source.Play();
			source.volume = volume;
			// Remove runs after the clip's length has elapsed, which hands this object back to the
			// pool.
			Invoke("Remove", clip.length);
		}

		void Remove() {
			gameObject.SetActive(false);
			sources.Push(gameObject);
		}

		public static void Play(AudioClip clip, float volume = 1) {
			// Basicly just object pools
			if (sources == null) {
				sources = new Stack<GameObject>(5);
			}
			// The stack is created before this check, so turning sound effects off skips playback
			// but keeps the pool usable.
			if(!GameState.instance.gameData.SFX) return;


			GameObject src = null;
			if (sources.Count > 0) {
				src = sources.Pop();
			} else {
				src = Instantiate(Resources.Load("Prefabs/SA_1/SFXPlayer", typeof(GameObject))) as GameObject;
			}
			if (src != null) {
				SFXPlayer sfxPlayer = src.GetComponent<SFXPlayer>();
				if (sfxPlayer != null) {
					src.SetActive(true);
					sfxPlayer.clip = clip;
					sfxPlayer.PlayClip(volume);
				}
			}
		}

		/// <summary>
		/// Empties the pool so that later Play calls create new player objects instead of popping
		/// stored references.
		/// </summary>
		public static void SceneChanged() {
			if (sources != null) {
				sources.Clear();
			}
		}
	}
}
