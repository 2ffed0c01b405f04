/*
 * In-game UI hub that other scripts reach through the static instance. It toggles the pause,
 * death, ending, rate and permission layers, and freezes play through timeScale. It turns
 * on-screen button events into input flags, which LateUpdate then turns into press and release
 * edges for up. While the death layer is visible, Update shows either a rewarded-ad countdown or
 * the hint button.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.EventSystems;

namespace SA1
{
	public class UIGameSceneController : MonoBehaviour
	{
		/// <summary>
		/// Assigned in Start, so it stays null until this component has started.
		/// </summary>
		public static UIGameSceneController instance;

		public GameObject pauseLayer;
		public GameObject deathLayer;
		public GameObject endingLayer;
		public GameObject pauseBtn;

		public Button hintButton;

		public Text livesCounterPauseLayer;
		public Text livesCounterDeathLayer;
		public Text rewardedAdCountdownText;

		public Image hintText;
		public Image leftButton;
		public Image rightButton;

		public GameObject userPermissionLayer;
		public GameObject noAdsDialogBox;

		public GameObject rateAppLayer;

		[HideInInspector] public bool inputLeft;
		[HideInInspector] public bool inputRight;
		/// <summary>
		/// Held state of the up button, which stays true until the button is released.
		/// </summary>
		[HideInInspector] public bool rawInputUp;
		/// <summary>
		/// Set on press and cleared by LateUpdate in the same frame, so only that frame's Updates
		/// see it.
		/// </summary>
		[HideInInspector] public bool inputUp;
		/// <summary>
		/// True for one frame after up is released, and both set and cleared by LateUpdate.
		/// </summary>
		[HideInInspector] public bool inputUpReleased;
		[HideInInspector] public bool inputDown;

		public BGMController BGMController;

		public Image sfxBtnIcon;

		public Sprite SFXOnSprite;
		public Sprite SFXOffSprite;

		/// <summary>
		/// rawInputUp as recorded by the previous LateUpdate, used to detect a release.
		/// </summary>
		private bool inputUpPrevFrame;

		public GameObject downArrow;
		public GameObject leftArrow;
		public GameObject rightArrow;
		public GameObject upArrow;

		public int tileset = 1;

		/// <summary>
		/// Stored by ShowRateAppDialog and notified by both RateNow and RateLater.
		/// </summary>
		private IDialogBoxDelegate dialogBoxDelegate;

		private void Start()
		{
			instance = this;
		} // Start

		public void RefreshUI()
		{
			// Both counters read the current slot's lives, so they must be refreshed before either
			// layer is shown.
			livesCounterDeathLayer.text = "x" + GameState.instance.currentSlot.lives;
			livesCounterPauseLayer.text = "x" + GameState.instance.currentSlot.lives;
		} // RefreshUI

		public void PauseBtnPressed()
		{
			RefreshUI();
			pauseLayer.SetActive(true);
			// A timeScale of 0 freezes gameplay. GoToMainBtnPressed, RestartBtnPressed and
			// ResumeBtnPressed each set it back to 1.
			Time.timeScale = 0;
			BGMController.mute = true;
		} // PauseBtnPressed

		public void GoToMainBtnPressed()
		{
			Time.timeScale = 1.0f;
			SceneManager.LoadScene("MainMenu");
		} // GoToMainBtnPressed

		public void RestartBtnPressed()
		{
			Time.timeScale = 1.0f;
			GameState.instance.RestartLevel();
		} // RestartBtnPressed

		public void ResumeBtnPressed()
		{
			pauseLayer.SetActive(false);
			Time.timeScale = 1.0f;
			BGMController.mute = false;
		} // ResumeBtnPressed

		public void ShowDeathLayer(float delay)
		{
			pauseBtn.SetActive(false);
			downArrow.SetActive(false);
			leftArrow.SetActive(false);
			rightArrow.SetActive(false);
			upArrow.SetActive(false);
			// The ad call is scheduled 0.2 seconds before the death layer. Example: delay 1.5 runs
			// DoShowBanner at 1.3 and DoShowDeathLayer at 1.5.
			Invoke("DoShowBanner", delay - 0.2f);
			Invoke("DoShowDeathLayer", delay);
		} // ShowDeathLayer

		public void ShowRateAppDialog(IDialogBoxDelegate aDelegate)
		{
			dialogBoxDelegate = aDelegate;
			rateAppLayer.SetActive(true);
		} // ShowRateAppDialog

		public void RateNow()
		{
			const string appURL = "market://details?id=com.example.game";
			Application.OpenURL(appURL);
			rateAppLayer.SetActive(false);
			// The delegate is told about the dismissal whichever button closes the dialog.
			dialogBoxDelegate.DialogBoxDismissed();
		} // RateNow

		public void RateLater()
		{
			rateAppLayer.SetActive(false);
			dialogBoxDelegate.DialogBoxDismissed();
		} // RateLater

		private void DoShowBanner()
		{
			GameState.instance.ShowAD();
		} // DoShowBanner

		private void DoShowDeathLayer()
		{
			RefreshUI();
			deathLayer.SetActive(true);
		} // DoShowDeathLayer

		public void ShowEndingLayer()
		{
			pauseBtn.SetActive(false);
			downArrow.SetActive(false);
			leftArrow.SetActive(false);
			rightArrow.SetActive(false);
			upArrow.SetActive(false);
			endingLayer.SetActive(true);
			// After ten seconds the next level starts with the end-of-level ad flag set to true.
			Invoke("NextLevel", 10.0f);
		} // ShowEndingLayer

		private void NextLevel()
		{
			GameState.instance.RunNextLevel(true);
		} // NextLevel

		public void GetPermissionToShowAd()
		{
			userPermissionLayer.SetActive(true);
		} // GetPermissionToShowAd

		public void ShowRewardedAd()
		{
			var ok = GameState.instance.ShowRewardedAd("REWARDED_HINT");

			// When GameState reports false, the no-ads dialog opens instead.
			if (!ok)
			{
				ShowNoAdsDialog(true);
			}
		} // ShowRewardedAd

		public void ShowNoAdsDialog(bool show)
		{
			noAdsDialogBox.SetActive(show);

			// Hiding the no-ads dialog also hides the permission layer.
			if (!show)
			{
				DismissPermissionLayer();
			}
		} // ShowNoAdsDialog

		public void DismissPermissionLayer()
		{
			userPermissionLayer.SetActive(false);
		} // DismissPermissionLayer

		public void InputLeft(bool state)
		{
			inputLeft = state;
			if (state)
			{
				EventSystem.current.SetSelectedGameObject(leftArrow);
			}
			// The button is drawn at full alpha while pressed and at half alpha when released.
			var a = state ? 1.0f : 0.5f;
			leftButton.color = new Color(1.0f, 1.0f, 1.0f, a);
		} // InputLeft

		public void InputRight(bool state)
		{
			inputRight = state;
			if (state)
			{
				EventSystem.current.SetSelectedGameObject(rightArrow);
			}
			var a = state ? 1.0f : 0.5f;
			rightButton.color = new Color(1.0f, 1.0f, 1.0f, a);
		} // InputRight

		public void InputUp(bool state)
		{
			inputUp = state;
			rawInputUp = state;
		} // InputUp

		public void InputDown(bool state)
		{
			inputDown = state;
		} // InputDown

		/// <summary>
		/// Order matters: clear the previous frame's release, detect a new release, store the held
		/// state, then drop the one-frame inputUp.
		/// </summary>
		public void LateUpdate()
		{
			if (inputUpReleased)
			{
				inputUpReleased = false;
			}

			// Example: up was held last frame and is released now, so inputUpReleased is true for
			// the next frame's Updates.
			if (!rawInputUp && inputUpPrevFrame)
			{
				inputUpReleased = true;
			}

			inputUpPrevFrame = rawInputUp;


			if (inputUpPrevFrame)
			{
				inputUp = false;
			}
		} // LateUpdate

		public void muteBGM()
		{
			BGMController.mute = true;
		} // muteBGM

		public void unmuteBGM()
		{
			BGMController.mute = false;
		} // unmuteBGM

		public void Update()
		{
			if (deathLayer.activeInHierarchy)
			{
				// Countdown in seconds taken from GameState. While it is positive, the hint button
				// is disabled and the timer is shown.
				float countdown = GameState.instance.rewarded_ad_countdown;

				if (countdown > 0)
				{
					rewardedAdCountdownText.gameObject.SetActive(true);
					hintText.gameObject.SetActive(false);
					hintButton.interactable = false;

					// Example: 125.7 seconds becomes 2:05, that is minutes and then seconds padded
					// to two digits.
					string time = string.Format("{0}:{1:00}", (int) countdown / 60, (int) countdown % 60);

					rewardedAdCountdownText.text = time;
				}
				else
				{
					rewardedAdCountdownText.gameObject.SetActive(false);
					hintText.gameObject.SetActive(true);
					hintButton.interactable = true;
				}
			}
		} // Update
	} // class UIGameSceneController
} // namespace SA1
