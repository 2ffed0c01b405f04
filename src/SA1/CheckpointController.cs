/*
 * On the first player contact, plays a sound, records this checkpoint's ID in GameState for
 * restarts, mutes the background music and hides the sprite. After the clip length plus one
 * second, it unmutes the music and destroys the checkpoint.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace SA1{
    public class CheckpointController : MonoBehaviour, IDeserializable
    {
        public AudioClip hitSound;
        public Transform flag;
        public int ID;
        private bool hit;
        // Start is called before the first frame update
        void Start()
        {
            
        }

        // Update is called once per frame
        void Update()
        {
            
        }

        void OnTriggerEnter2D(Collider2D other){
            // The hit flag stops a second trigger while the invisible checkpoint is still alive.
            if (hit || !other.CompareTag("Player")){
                return;
            }
            hit = true;
            SFXPlayer.Play(hitSound, 1f);
            GameState.instance.restartFromCheckpoint = true;
            GameState.instance.checkpointID = ID;
            UIGameSceneController.instance.muteBGM();
            // Only the renderer is removed, which keeps the object alive so the pending Invoke
            // still fires.
            Destroy(gameObject.GetComponent<SpriteRenderer>());
            // For example, a 2.5 s clip restores the music after 3.5 s.
            Invoke("UnmuteBGM", hitSound.length + 1f);
        }

        void UnmuteBGM(){
            UIGameSceneController.instance.unmuteBGM();
            Destroy(gameObject);
        }

        public void Deserialize(List<object> serializedData)
        {
            List<object> firstPoint = serializedData[2] as List<object>;
            int x = System.Convert.ToInt32(firstPoint[1]);
            int y = System.Convert.ToInt32(firstPoint[2]);
            transform.position = new Vector3(x / 50f, y / 50f, 0f);
        }
    }

}
