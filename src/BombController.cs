/*
 * Counts ttl down each frame and, once it goes below zero, replaces the bomb with an Explosion
 * prefab at the same spot; callers can also trigger Explode early.
 */
using UnityEngine;

public class BombController : MonoBehaviour
{
    public float ttl = 3f;
    // Update is called once per frame
    void Update()
    {
        ttl -= Time.deltaTime;
        if (ttl < 0){
            Explode();
        }
    }

    public void Explode(){
        Destroy(gameObject);
        GameObject explosion = Instantiate(Resources.Load("Prefabs/Explosion", typeof(GameObject))) as GameObject;
        explosion.transform.position = transform.position;
    }
}
