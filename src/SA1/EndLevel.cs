using UnityEngine;

namespace SA1
{
    public class EndLevel : TriggeredScript
    {
        void Start()
        {
            // Ends the level only while player input is locked.
            if (triggeringEntity.GetComponent<Player>().ignoreInput)
            {
                GameState.instance.RunNextLevel(true);
            }
        }

        public override bool CanRunMultipleTimes()
        {
            // So that the last rocket launch can also run.
            return true;
        }
    }
}
