using UnityEngine;

public class ArrowController : MonoBehaviour
{
    public bool cutRope;

    // Start is called before the first frame update
    void Start()
    {
        Rigidbody2D rigidbody = GetComponent<Rigidbody2D>();
        // Fixed launch velocity; the sprite is rotated below to point along it.
        rigidbody.velocity = new Vector2(11f, 9f);
        float angle = Vector2.Angle(Vector2.right, rigidbody.velocity);
        // Vector2.Angle is unsigned, so this holds only while the launch velocity points upward.
        transform.localRotation = Quaternion.Euler(new Vector3(0f, 0f, angle));
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    void OnTriggerEnter2D(Collider2D other){
        // Only arrows flagged cutRope destroy rope segments; others pass through.
        if (cutRope && other.tag == "RopeSegment"){
            Destroy(other.gameObject);
        }
    }
}
