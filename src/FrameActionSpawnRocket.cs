using UnityEngine;

/// <summary>
/// Derives from MonoBehaviour, not FrameAction, so a Frame cannot hold it.
/// </summary>
public class FrameActionSpawnRocket : MonoBehaviour
{

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
}
