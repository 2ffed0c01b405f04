using UnityEngine;

/// <summary>
/// Removes its object after ttl seconds.
/// </summary>
public class ExplosionController : MonoBehaviour
{
    public float ttl = 5f;
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
        ttl -= Time.deltaTime;
        if (ttl < 0)
        {
            Destroy(gameObject);
        }
	}
}
