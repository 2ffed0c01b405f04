using UnityEngine;
using SA1;

/// <summary>
/// Draws the entity that entered the trigger on the Player layer.
/// </summary>
public class BringToFront : TriggeredScript
{
    // Use this for initialization
    void Start()
    {
        triggeringEntity.GetComponent<SpriteRenderer>().sortingLayerName = "Player";
    }

    // Update is called once per frame
    void Update()
    {
    }
}
