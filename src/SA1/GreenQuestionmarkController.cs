using UnityEngine;

namespace SA1
{
    public class GreenQuestionmarkController : MonoBehaviour
    {
        // Called before processing movement of player, return false to stop player from further processing collisions in this frame
        public virtual bool CollisionWithPlayerPrestep(Player p)
        {
            Debug.LogError("Must implement in subclass");
            return false;
        }
    }
}
