using UnityEngine;


/// <summary>
/// Implements the direction of a entity's collisions
/// </summary>
public interface ICollisionDirector
{
    /// <summary>
    /// It is called before performing collision steps.
    /// </summary>
    /// <param name="hit">Colliding raycast2d.</param>
    bool CollisionPreStep(RaycastHit2D hit);
        
}
