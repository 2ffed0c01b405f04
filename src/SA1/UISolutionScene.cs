/*
 * Playback screen for a recorded solution. Start sets the play sprite, stores the progress bar's
 * full scale, caps the frame rate at 30 and loads the recording 0.1 seconds later, then hides the
 * loading panel. Update scales the bar's x by the recording's progress and shows two finger images
 * when progress is exactly 1. The buttons toggle pause, reload this scene, or restore 60 fps and
 * restart the level.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

namespace SA1
{
	public class UISolutionScene : MonoBehaviour
	{
		public PlayRecording player;
		public Sprite playButtonSprite;
		public Sprite pauseButtonSprite;

		public Image buttonImage;
		public Image fingerImage;
		public Image finger2Image;
		public Image finger3Image;
		public Image progressImage;

		private Vector3 fullProgressScale;

		public GameObject loadingPanel;
		
		private bool playerLoaded;

		private void Start()
		{
			buttonImage.sprite = playButtonSprite;

			// Stored once so that later frames can scale from the full size and not from a shrunk
			// value.
			fullProgressScale = progressImage.rectTransform.localScale;

			Application.targetFrameRate = 30;

			Invoke("LoadPLayer", 0.1f);
		} // Start

		public void LoadPLayer()
		{
			// The flag turns a repeated call into a no-op and keeps Update idle until loading is
			// done.
			if (playerLoaded == false)
			{
				player.Load();

				loadingPanel.SetActive(false);

				playerLoaded = true;
			}
		} // LoadPLayer

		public void onPauseResume()
		{
			fingerImage.gameObject.SetActive(false);
			player.paused = !player.paused;
			buttonImage.sprite = player.paused ? playButtonSprite : pauseButtonSprite;
		} // onPauseResume

		public void onRestart()
		{
			SceneManager.LoadScene(SceneManager.GetActiveScene().name);
		} // onRestart

		public void onQuit()
		{
			Application.targetFrameRate = 60;
			GameState.instance.RestartLevel();
		} // onQuit

		public void Update()
		{
			if (playerLoaded == true)
			{
				float progress = player.Progress();

				// Example: progress 0.5 with a full x scale of 2 gives an x scale of 1.
				progressImage.rectTransform.localScale = new Vector3(progress * fullProgressScale.x, fullProgressScale.y, fullProgressScale.z);

				if (progress == 1.0f)
				{
					finger2Image.gameObject.SetActive(true);
					finger3Image.gameObject.SetActive(true);
				}
			}
			
		} // Update
	} // class UISolutionScene
} // namespace SA1
