/*
 * Hides a flame at start, shows it when anything enters this trigger and hides it when anything
 * leaves.
 */
using UnityEngine;

public class firetrigger : MonoBehaviour {

    public GameObject flame;

	// Use this for initialization
	void Start () {
        flame.SetActive(false);

    }
	
    void OnTriggerEnter2D()
    {
        this.flame.SetActive(true);
    }

    void OnTriggerExit2D()
    {
        flame.SetActive(false);
    }
}
