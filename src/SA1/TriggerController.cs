/*
 * Represents a trigger zone loaded from level data that starts a named TriggeredScript when an
 * entity of the matching collision type enters. Deserialize fills in size, position, id,
 * arguments, script name and collision type. OnTriggerEnter2D filters by type and entry side and
 * calls Pull. Pull creates a new GameObject carrying the script component, hands it the entities,
 * arguments and triggering entity, and remembers it until a matching exit notifies it. pullCount
 * and each script's CanRunMultipleTimes limit how often a script starts.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace SA1
{
    public class TriggerController : MonoBehaviour, IDeserializable
    {
        public string idString;
        public string script;
        public CollisionType collisionType;

        /// <summary>
        /// -1 means no limit. A positive count is decremented on each pull, and a pull at 0
        /// destroys the trigger instead.
        /// </summary>
        public int pullCount = -1;
        public List<string> argumentNames = new List<string>();
        public List<string> argumentValues = new List<string>();
        /// <summary>
        /// These lists are handed to every started script by reference.
        /// </summary>
        public List<GameObject> entities;
        /// <summary>
        /// Set after the first script starts. Once set, a script whose CanRunMultipleTimes is false
        /// is not started again.
        /// </summary>
        bool pulled;

        /// <summary>
        /// Entry sides that may pull. With all four true the side is not checked.
        /// </summary>
        public bool canCollideFromRight = true;
        public bool canCollideFromLeft = true;
        public bool canCollideFromTop = true;
        public bool canCollideFromBottom = true;

        /// <summary>
        /// Scripts started since the last matching exit.
        /// </summary>
        List<TriggeredScript> triggeredScripts = new List<TriggeredScript>();

        // Update is called once per frame
        void Update()
        {
        }

        /// <summary>
        /// Editor gizmo: translucent red when the script name does not resolve to a type, green
        /// when it does, drawn at the collider's size.
        /// </summary>
        void OnDrawGizmos()
        {
            Type scriptType = Type.GetType(script);
            if (scriptType == null)
            {
                Gizmos.color = new Color(1, 0, 0, .5f);
            }
            else
            {
                Gizmos.color = new Color(0, 1, 0, .5f);
            }
            BoxCollider2D collider = GetComponent<BoxCollider2D>();
            float w = collider.size.x;
            float h = collider.size.y;
            Gizmos.DrawCube(transform.position, new Vector3(w, h, 1));
        }

        void OnTriggerEnter2D(Collider2D other)
        {
            Debug.Log("On trigger enter.");
            ICollisionType collisionType = other.GetComponent<ICollisionType>();
            if (collisionType == null)
                return;

            // With every side allowed any entry pulls; otherwise the side it enters through must be
            // allowed.
            bool allSidesCanCollide =
                canCollideFromBottom && canCollideFromLeft && canCollideFromRight && canCollideFromTop;
            if (collisionType.CollisionType() == this.collisionType)
            {
                if (allSidesCanCollide)
                {
                    Pull(other.gameObject);
                }
                else
                {
                    // EntrySide's result is compared with the four unit vectors; any other value
                    // pulls nothing.
                    Vector2 side = UnityTriggerController.EntrySide(GetComponent<Collider2D>(), other);
                    if ((canCollideFromRight && side == Vector2.right) || (canCollideFromLeft && side == Vector2.left)
                        || (canCollideFromTop && side == Vector2.up) || (canCollideFromBottom && side == Vector2.down))
                    {
                        Pull(other.gameObject);
                    }
                }
            }
        }

        /// <summary>
        /// Only exits of the matching collision type notify the scripts.
        /// </summary>
        void OnTriggerExit2D(Collider2D other)
        {
            ICollisionType collisionType = other.GetComponent<ICollisionType>();
            if (collisionType == null)
                return;

            if (collisionType.CollisionType() == this.collisionType)
            {
                OnExitTriggerZone(other);
            }
        }

        void OnExitTriggerZone(Collider2D other)
        {
            foreach (TriggeredScript script in triggeredScripts)
            {
                // Each remembered script is notified with null, then the list is emptied, so a
                // script hears of at most one exit.
                script.OnExitTriggerZone(null);
            }
            triggeredScripts.Clear();
        }

        /// <summary>
        /// Pulls with the trigger itself as the triggering entity.
        /// </summary>
        void Pull()
        {
            Pull(gameObject);
        }

        public void Pull(GameObject triggeringEntity)
        {
            // Example: pullCount 2 runs on the first two pulls (2 to 1, then 1 to 0). The third
            // pull destroys the trigger without running.
            if (pullCount > 0)
            {
                pullCount--;
            }
            else if (pullCount == 0)
            {
                Destroy(this.gameObject);
                return;
            }

            bool canRunMultipleTimes = false;
            GameObject helperObject = new GameObject();
            Type scriptType = Type.GetType(script);
            // The name must resolve to a component type. The instance has to exist before
            // CanRunMultipleTimes can be asked.
            helperObject.AddComponent(scriptType);
            canRunMultipleTimes = helperObject.GetComponent<TriggeredScript>().CanRunMultipleTimes();

            // A repeat pull of a single-run script removes the temporary object before its Start
            // can run.
            if (pulled && !canRunMultipleTimes)
            {
                helperObject.SetActive(false);
                Destroy(helperObject);
                return;
            }
            TriggeredScript triggeredScript = helperObject.GetComponent<TriggeredScript>();
            // Fields are set after AddComponent. Unity calls Start later, before the component's
            // first Update, so scripts read these values in Start.
            triggeredScript.entities = entities;
            triggeredScript.argumentNames = argumentNames;
            triggeredScript.argumentValues = argumentValues;
            triggeredScript.triggeringEntity = triggeringEntity;
            triggeredScripts.Add(triggeredScript);
            pulled = true;
        }

        public void Deserialize(List<object> serializedData)
        {
            // Entry 2 holds x and y at items 1 and 2, and entry 3 holds width and height. All are
            // divided by 50.
            List<object> spawnPoint = serializedData[2] as List<object>;
            int x = Convert.ToInt32(spawnPoint[1]);
            int y = Convert.ToInt32(spawnPoint[2]);

            List<object> scaleData = serializedData[3] as List<object>;
            int width = Convert.ToInt32(scaleData[1]);
            int height = Convert.ToInt32(scaleData[2]);
            GetComponent<BoxCollider2D>().size = new Vector2(width / 50f, height / 50f);

            // x and y mark a corner, so the centre adds half the size: x 100 with width 50 gives
            // (100 + 25) / 50 = 2.5.
            transform.position = new Vector3((x + width / 2f) / 50f, (y + height / 2f) / 50f, 0);


            List<object> idData = serializedData[4] as List<object>;
            idString = Convert.ToString(idData[1]);

            // Entry 5 and, when present, entries 8, 11 and 12 are name-to-value maps. All are
            // appended in that order, with values stored as strings and empty names skipped.
            // Nothing is cleared first, so deserializing twice duplicates arguments.
            Dictionary<string, object> argumentsData = serializedData[5] as Dictionary<string, object>;
            foreach (KeyValuePair<string, object> entry in argumentsData)
            {
                string arg = entry.Key;
                string value = Convert.ToString(entry.Value);
                if (arg.Length > 0)
                {
                    argumentNames.Add(arg);
                    argumentValues.Add(value);
                }
            }

            if (serializedData.Count > 8)
            {
                // old triggers don't have this. But new ones do.
                Dictionary<string, object> otherArgumentsData = serializedData[8] as Dictionary<string, object>;
                foreach (KeyValuePair<string, object> entry in otherArgumentsData)
                {
                    string arg = entry.Key;
                    string value = Convert.ToString(entry.Value);
                    if (arg.Length > 0)
                    {
                        argumentNames.Add(arg);
                        argumentValues.Add(value);
                    }
                }
            }

            if (serializedData.Count > 11)
            {
                Dictionary<string, object> otherArgumentsData = serializedData[11] as Dictionary<string, object>;
                foreach (KeyValuePair<string, object> entry in otherArgumentsData)
                {
                    string arg = entry.Key;
                    string value = Convert.ToString(entry.Value);
                    if (arg.Length > 0)
                    {
                        argumentNames.Add(arg);
                        argumentValues.Add(value);
                    }
                }
            }

            if (serializedData.Count > 12)
            {
                // old triggers don't have this. But new ones do.
                Dictionary<string, object> otherArgumentsData = serializedData[12] as Dictionary<string, object>;
                foreach (KeyValuePair<string, object> entry in otherArgumentsData)
                {
                    string arg = entry.Key;
                    string value = Convert.ToString(entry.Value);
                    if (arg.Length > 0)
                    {
                        argumentNames.Add(arg);
                        argumentValues.Add(value);
                    }
                }
            }

            List<object> scriptData = serializedData[6] as List<object>;
            // Script names are stored without namespace: those in SA1 take its prefix for
            // Type.GetType, the global ones keep their plain name.
            script = "SA1." + Convert.ToString(scriptData[1]);
            if (Type.GetType(script) == null) script = Convert.ToString(scriptData[1]);

            // Entry 7 holds the CollisionType at item 1 as an integer.
            List<object> typeData = serializedData[7] as List<object>;
            collisionType = (CollisionType)Convert.ToInt32(typeData[1]);
        }
    }
}
