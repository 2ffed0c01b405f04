/*
 * Tells the entity that entered the trigger to reverse, if it implements ICanChangeDirection, then
 * destroys this helper object. Repeat pulls are allowed.
 */
using UnityEngine;
using SA1;

public class ChangeDirection : TriggeredScript
{
    // Use this for initialization
    void Start()
    {
        ICanChangeDirection direction = triggeringEntity.GetComponent<ICanChangeDirection>();
        if (direction != null)
        {
            direction.ChangeDirection();
        }

        // The helper object exists only to run this once per pull, so it removes itself right
        // after acting.
        Destroy(gameObject);
    }

    public override bool CanRunMultipleTimes()
    {
        return true;
    }
}
