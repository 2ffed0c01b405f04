/*
 * The piano falls once StartFalling makes its body dynamic. When it hits Ground or Bridge, it
 * hides itself and shows two piece objects and a dust effect. It moves these up to its own parent
 * and pushes the first piece upward before destroying itself. Deserialize places it from level
 * data, and Activate makes it visible.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PianoController : MonoBehaviour, IDeserializable, IActivateable
{
    public Transform pianoPart1;
    public Transform pianoPart2;
    public ParticleSystem dust;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    void OnCollisionEnter2D(Collision2D collision){
        if (collision.collider.CompareTag("Ground") || collision.collider.CompareTag("Bridge")){
            BreakApart();
        }
    }

    void BreakApart(){
        gameObject.SetActive(false);
        pianoPart1.gameObject.SetActive(true);
        pianoPart2.gameObject.SetActive(true);
        dust.gameObject.SetActive(true);
        // The pieces are reparented before Destroy because destroying the piano would also destroy
        // its children.
        pianoPart1.parent = transform.parent;
        pianoPart2.parent = transform.parent;
        dust.transform.parent = transform.parent;
        pianoPart1.GetComponent<Rigidbody2D>().AddForce(new Vector2(0, 1000000));
        Destroy(gameObject);
    }

    public void Activate(){
        gameObject.SetActive(true);
    }

    public void StartFalling(){
        GetComponent<Rigidbody2D>().isKinematic = false;
    }

    public void Deserialize(List<object> serializedData)
    {
        List<object> firstPoint = serializedData[2] as List<object>;
        int x = System.Convert.ToInt32(firstPoint[1]);
        int y = System.Convert.ToInt32(firstPoint[2]);
        // Level coordinates are divided by 50, so a point (250, 100) becomes (5, 2).
        transform.position = new Vector3(x / 50f, y / 50f, 0f);
    }
}
