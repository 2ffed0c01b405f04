/*
 * Level-select screen that enables the UI raycaster half a second after start and returns to
 * MainMenu when back is pressed.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class UILevelSelectController : MonoBehaviour
{
	public GraphicRaycaster raycaster;


	public void BackBtnPressed()
	{
		SceneManager.LoadScene("MainMenu");
	} // BackBtnPressed

	public void Start()
	{
		Invoke("EnableTouches", 0.5f);
	} // Start

	private void EnableTouches()
	{
		raycaster.enabled = true;
	} // EnableTouches
} // class UILevelSelectController
