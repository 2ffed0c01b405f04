/*
 * Main menu that shows the rate prompt when slot 0 is in use and the app has not been rated. When
 * the prompt is closed, any touch or left click enters slot 0, calls Use on it if it is not yet in
 * use and loads LevelSelect. Rating now opens the store page, sets appRated and saves.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

namespace SA1
{
	public class UIMainMenuController : MonoBehaviour
	{
		public Button[] deleteSaveDataBtns;
		public Text[] saveSlotsLabels;

		public Image sfxBtnIcon;

		public Sprite SFXOnSprite;
		public Sprite SFXOffSprite;

		public AudioSource BGMPlayer;

		public GameObject rateLayer;

		private GameData gameData;

		private void Start()
		{
			gameData = GameState.instance.gameData;
			SaveSlot slot = gameData.saveSlots[0];
			if (slot.inUse && !gameData.appRated)
			{
				rateLayer.SetActive(true);
			}
		} // Start

		public void Update()
		{
			// While the rate layer is open, taps are left to its buttons and do not start the
			// game.
			if (!rateLayer.activeSelf)
			{
				if (Input.touchCount > 0 || Input.GetMouseButtonDown(0))
				{
					SlotBtnPushed(0);
				}
			}
		} // Update

		public void SlotBtnPushed(int index)
		{
			var saveSlot = gameData.saveSlots[index];
			GameState.instance.currentSlot = saveSlot;
			if (!saveSlot.inUse)
			{
				// Use is called only for a slot that is not yet in use.
				saveSlot.Use();
			}
			SceneManager.LoadScene("LevelSelect");
		} // SlotBtnPushed

		public void RateNow()
		{
			string appURL = "market://details?id=com.example.game";
			Application.OpenURL(appURL);
			rateLayer.SetActive(false);
			gameData.appRated = true;
			GameState.instance.SaveData();
		} // RateNow

		public void RateLater()
		{
			rateLayer.SetActive(false);
		} // RateLater
	} // class UIMainMenuController
} // namespace SA1
