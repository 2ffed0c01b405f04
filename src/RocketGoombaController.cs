using System.Collections.Generic;
using UnityEngine;

public class RocketGoombaController : MonoBehaviour, IDeserializable, IActivateable
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void Deserialize(List<object> serializedData)
    {
        // Element 2 holds the first point; entries 1 and 2 divided by 50 give world x and y.
        List<object> firstPoint = serializedData[2] as List<object>;
        int x = System.Convert.ToInt32(firstPoint[1]);
        int y = System.Convert.ToInt32(firstPoint[2]);
        transform.position = new Vector3(x / 50f, y / 50f, 0f);
    }

    public void Activate()
    {
        // The enemy stays inactive until the level activates it.
        gameObject.SetActive(true);
    }
}
