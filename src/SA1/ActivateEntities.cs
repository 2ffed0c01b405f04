/*
 * Calls Activate on each of the trigger's entities that has an IActivateable component. Entities
 * without one are skipped.
 */
using UnityEngine;

namespace SA1
{
    public class ActivateEntities : TriggeredScript
    {
        void Start()
        {
            // The entities list is the trigger's own list, assigned before Start runs.
            foreach (GameObject entity in entities)
            {
                IActivateable activateable = entity.GetComponent<IActivateable>();
                if (activateable != null)
                {
                    activateable.Activate();
                }
            }
        }

        void Update()
        {

        }
    }
}
