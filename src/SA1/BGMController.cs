using UnityEngine;

namespace SA1{
    public class BGMController : MonoBehaviour
    {
        //The attached AudioSource component
        AudioSource bgm;
        //Is the bgm muted?
        public bool mute;
        // Start is called before the first frame update
        void Start()
        {
            bgm = GetComponent<AudioSource>();
        }

        // Update is called once per frame
        void Update()
        {
            // While an ad is showing the music is always muted, whatever mute says.
            if (GameState.instance.adIsShowing){
                bgm.mute = true;
            }
            else {
                bgm.mute = mute;
            }
        }

        /// <summary>
        /// Replaces the current clip and restarts playback from the beginning.
        /// </summary>
        public void PlayClip(AudioClip clip){
            bgm.clip = clip;
            bgm.Play();
        }
    }

}
