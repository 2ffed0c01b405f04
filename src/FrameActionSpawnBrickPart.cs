/*
 * Playback action that takes a brick fragment from the pool, places it at the recorded position
 * and throws it at a random speed. It does nothing when the pool returns no instance, and always
 * reports success.
 */
using UnityEngine;

public class FrameActionSpawnBrickPart : FrameAction
{
    public Vector3 pos;
    public int tileset = 1;

    public override bool DoAction()
    {
        GameObject part = SA1.BrickPartPool.instance.GetInstance();

        if (part)
        {
            part.transform.position = pos;
            float hSpeed = Random.Range(4.5f, 6.5f);
            float vSpeed = Random.Range(4.5f, 6.5f);
            // Sign of a value in [-1, 1] gives -1 or 1, with 0 counting as 1. The throw is random,
            // so the fragment's path isn't reproduced from the recording.
            float direction = Mathf.Sign(Random.Range(-1f, 1f));
            part.GetComponent<SA1.BrickPartController>().velocity = new Vector2(direction * hSpeed, vSpeed);
            part.GetComponent<SA1.BrickPartController>().tileset = this.tileset;
        }

        return true;
    }
}
