using UnityEngine;

namespace SA1
{
    /// <summary>
    /// Marks every listed box as breakable.
    /// </summary>
    public class BreakableBox : TriggeredScript
    {
        // Use this for initialization
        void Start()
        {
            foreach (GameObject box in entities)
            {
                box.GetComponent<BoxController>().breakable = true;
            }
        }

        // Update is called once per frame
        void Update()
        {
        }
    }
}
