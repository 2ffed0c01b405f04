/*
 * A component that also runs in the editor and holds a tile asset, a tileset number, size info and
 * the serialized last generation result.
 */
using UnityEngine;

namespace SA1
{
    [ExecuteInEditMode]
    public class GroundGenerator : MonoBehaviour
    {
		public Object tile;

		public int tileset = 1;

		[SerializeField]
		private GroundGeneratorResult lastResult;
		public GroundGeneratorInfo info = new GroundGeneratorInfo ();

	}
}
