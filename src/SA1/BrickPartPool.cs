using System.Collections.Generic;
using UnityEngine;

namespace SA1
{
    /// <summary>
    /// Makes size brick parts from "Prefabs/BrickPart" once, kept inactive until handed out. A part
    /// comes back by deactivating itself when it leaves the view.
    /// </summary>
    public class BrickPartPool : MonoBehaviour
    {
        public static BrickPartPool instance;

        public int size = 32;

        private List<GameObject> parts = new List<GameObject>();

        void Awake()
        {
            instance = this;

            GameObject prefab = Resources.Load("Prefabs/BrickPart", typeof(GameObject)) as GameObject;

            for (int i = 0; i < size; i++)
            {
                GameObject part = Instantiate(prefab, transform.position, Quaternion.identity) as GameObject;
                part.GetComponent<BrickPartController>().pooled = true;
                part.SetActive(false);
                parts.Add(part);
            }
        }

        void OnDestroy()
        {
            if (instance == this)
            {
                instance = null;
            }
        }

        /// <summary>
        /// Returns a free part, already active, or null when all of them are in flight. The caller
        /// places it and sets its velocity and tileset.
        /// </summary>
        public GameObject GetInstance()
        {
            foreach (GameObject part in parts)
            {
                if (part != null && !part.activeSelf)
                {
                    part.SetActive(true);
                    return part;
                }
            }

            return null;
        }
    }
}
