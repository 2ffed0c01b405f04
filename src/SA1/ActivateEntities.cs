using UnityEngine;

namespace SA1
{
    /// <summary>
    /// Activates every listed entity that implements IActivateable.
    /// </summary>
    public class ActivateEntities : TriggeredScript
    {
        void Start()
        {
            foreach (GameObject entity in entities)
            {
                IActivateable activeteable = entity.GetComponent<IActivateable>();
                if (activeteable != null)
                {
                    activeteable.Activate();
                }
            }
        }

        void Update()
        {

        }
    }
}
