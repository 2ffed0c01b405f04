/*
 * On its first Update, disables the first of Player, RoundGoombaController or
 * ShellGoombaController found on this object. After delay seconds, it re-enables the component of
 * that type.
 */
using UnityEngine;

namespace SA1{
    public class ActivateAfterDelay : MonoBehaviour
    {
        /// <summary>
        /// This flag makes Update do its work only once. The component itself stays attached
        /// afterwards.
        /// </summary>
        bool oneTime = false;
        public float delay = 2f;

        public void Update(){
            if (oneTime){
                return;
            }

            // The checks run in order, so only one component is disabled even if the object has
            // several.
            if (gameObject.GetComponent<Player>()){
                gameObject.GetComponent<Player>().enabled = false;
            }
            else if (gameObject.GetComponent<RoundGoombaController>()){
                gameObject.GetComponent<RoundGoombaController>().enabled = false;
            }
            else if (gameObject.GetComponent<ShellGoombaController>()){
                gameObject.GetComponent<ShellGoombaController>().enabled = false;
            }
            oneTime = true;
            // Invoke finds the private Activate method by name, so renaming Activate breaks the
            // delayed re-enable without any compile error.
            Invoke("Activate", delay);
        }

        /// <summary>
        /// Activate checks the same types in the same order, so it re-enables the component of the
        /// type that was disabled.
        /// </summary>
        void Activate(){
            if (gameObject.GetComponent<Player>()){
                gameObject.GetComponent<Player>().enabled = true;
            }
            else if (gameObject.GetComponent<RoundGoombaController>()){
                gameObject.GetComponent<RoundGoombaController>().enabled = true;
            }
            else if (gameObject.GetComponent<ShellGoombaController>()){
                gameObject.GetComponent<ShellGoombaController>().enabled = true;
            }
        }
    }

}
