/*
 * Level cover button that disables itself when its level is locked and shows its first child, if
 * it has one, only while locked. Its click handler loads a level by index.
 */
using UnityEngine;
using UnityEngine.UI;

namespace SA1
{
	public class UICoverController : MonoBehaviour
	{
		public int levelIndex = 0;

		public void Start()
		{
			var locked = !GameState.IsLevelUnlocked(levelIndex);
			GetComponent<Button>().enabled = !locked;

			if (transform.childCount > 0)
			{
				transform.GetChild(0).gameObject.SetActive(locked);
			}
		}

		public void LoadLevel(int index)
		{
			GameState.instance.LoadLevelWithIndex(index);
		} // LoadLevel
	} // class UICoverController
}
