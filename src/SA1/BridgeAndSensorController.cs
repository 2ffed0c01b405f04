/*
 * When the player enters the trigger, a coroutine shakes the bridge part back and forth by 0.02
 * for about shakeTime. It then makes the bridge part's rigidbody dynamic so physics drops it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace SA1 {

    public class BridgeAndSensorController : MonoBehaviour {
        public GameObject bridgePart;
        public bool falling;
        public float shakeTime = 1f;
        // Start is called before the first frame update
        void Start() {
        
        }

        // Update is called once per frame
        void Update()
        {
        
        }

        void OnTriggerEnter2D(Collider2D other) {
            // falling becomes true only after the shake finishes, not when the shake starts.
            if (!falling && other.CompareTag("Player")) {
                StartCoroutine(ShakeAndFall());
            }
        }

        IEnumerator ShakeAndFall(){
            float dt = shakeTime;
            while (dt > 0){
                bridgePart.transform.position = new Vector3(bridgePart.transform.position.x + 0.02f, bridgePart.transform.position.y, bridgePart.transform.position.z);
                yield return new WaitForSeconds(0.03f);
                // dt goes down by one frame's deltaTime per wait rather than by the 0.03 s waited.
                // At 60 fps each wait spans about two frames, so a shakeTime of 1 lasts roughly 2
                // s.
                dt -= Time.deltaTime;
                // Moving back by the same amount leaves no net drift after each full shake.
                bridgePart.transform.position = new Vector3(bridgePart.transform.position.x - 0.02f, bridgePart.transform.position.y, bridgePart.transform.position.z);
                yield return new WaitForSeconds(0.03f);
                dt -= Time.deltaTime;
            }
            bridgePart.GetComponent<Rigidbody2D>().isKinematic = false;
            falling = true;
        }
    }

}
