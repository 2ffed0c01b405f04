/*
 * Keeps one persistent game-wide object that holds the save data, the current level and slot, and
 * the ad logic. Awake makes the first instance the singleton, loads or creates the binary save
 * file, then configures and starts Appodeal with this object as the listener for interstitial,
 * banner and rewarded-video callbacks. Level flow runs from RunNextLevel through SaveData and
 * LoadLevelWithIndex to SceneForLevel, while ShowAD and ShowRewardedAd decide when ads appear. Ad
 * shown and closed callbacks pause and resume game time through Time.timeScale. GameData and
 * SaveSlot are the serialized save format.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using AppodealAds.Unity.Api;
using AppodealAds.Unity.Common;
using System.IO;
using System;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;

namespace SA1
{
    public class GameState : MonoBehaviour, IInterstitialAdListener, IBannerAdListener, IRewardedVideoAdListener
    {
        /// <summary>
        /// Set by the first Awake; IsLevelUnlocked and other callers reach the single live object
        /// through it.
        /// </summary>
        public static GameState instance = null;

        public GameData gameData;
        public SaveSlot currentSlot;
        public bool restartFromCheckpoint;
        public int checkpointID;
        public int currentLevel;
        /// <summary>
        /// Grows by scaled frame time in Update, so it stops growing while AdShowing holds
        /// Time.timeScale at 0.
        /// </summary>
        public float timeSinceLastAD = 0;

        public int[] deaths;
        public int deathSegment;
        public bool adIsShowing;

        public const float default_REWARDED_AD_INTERVAL = 120f; // 2 min
        /// <summary>
        /// Set to REWARDED_AD_INTERVAL when a rewarded video pays out, then counted down to 0 by
        /// Update; 0 means no wait remains.
        /// </summary>
        public float rewarded_ad_countdown = 0;
        public float REWARDED_AD_INTERVAL = default_REWARDED_AD_INTERVAL;

        public const bool default_SHOW_BANNER_ADS = false;
        public bool SHOW_BANNER_ADS = default_SHOW_BANNER_ADS;

        public const int default_INTERSTITIAL_INTERVAL = 7;
        /// <summary>
        /// Number of ShowAD calls counted before an interstitial is tried: with 7, the counter
        /// climbs from 1 to 7 over seven calls, and the eighth call shows the ad if one is loaded.
        /// </summary>
        public int INTERSTITIAL_INTERVAL = default_INTERSTITIAL_INTERVAL;

        public bool dontShowEndOfLevelAd = false;

        /// <summary>
        /// Counts ShowAD calls since the last interstitial or rewarded payout; the interstitial
        /// fallback in ShowRewardedAd and onRewardedVideoFinished also reset it.
        /// </summary>
        private int deathsSinceLastAD;

        string appKey = "YOUR_APPODEAL_APP_KEY";
        /// <summary>
        /// Resolved under Application.persistentDataPath by both LoadSaveData and SaveData.
        /// </summary>
        string fileName = "gameData.bin";


        void Awake()
        {
            Application.targetFrameRate = 60;

            // A second GameState, for example from a scene that contains one being loaded again,
            // is destroyed, so the singleton and its Appodeal setup exist only once.
            if (instance == null)
            {
                instance = this;
                DontDestroyOnLoad(gameObject);

                // Defaults are built before loading, so a save file that fails to deserialize
                // still leaves valid data in place.
                gameData = new GameData();
                gameData.Initialize();

                LoadSaveData();

                // APPODEAL
                Appodeal.setLogLevel(Appodeal.LogLevel.None);
                // Options and callbacks are set before Appodeal.initialize so they apply from the
                // first ad request.
                Appodeal.setTesting(false);
                Appodeal.disableLocationPermissionCheck();
                Appodeal.disableWriteExternalStoragePermissionCheck();
                Appodeal.setChildDirectedTreatment(false);
                Appodeal.muteVideosIfCallsMuted(true);
                Appodeal.setSmartBanners(true);
                Appodeal.setBannerAnimation(false);
                Appodeal.setTabletBanners(true);
                Appodeal.setBannerBackground(true);

                Appodeal.setBannerCallbacks(this);
                Appodeal.setInterstitialCallbacks(this);
                Appodeal.setRewardedVideoCallbacks(this);

                // Auto-caching lets the SDK load ads in the background; the isLoaded checks in
                // ShowAD and ShowRewardedAd only succeed once an ad has been cached.
                Appodeal.setAutoCache(Appodeal.INTERSTITIAL, true);
                Appodeal.setAutoCache(Appodeal.BANNER, true);
                Appodeal.setAutoCache(Appodeal.REWARDED_VIDEO, true);

                Appodeal.initialize(appKey, Appodeal.INTERSTITIAL | Appodeal.BANNER_BOTTOM | Appodeal.REWARDED_VIDEO);

                // Registered only by the surviving instance, so the handler runs once per scene
                // unload.
                SceneManager.sceneUnloaded += OnSceneUnload;
            }
            else
            {
                Destroy(gameObject);
            }
        }

        /// <summary>
        /// Replaces gameData with the file's contents. When no file exists, it writes defaults to a
        /// new file and calls itself once to read them back; that second call takes the file-exists
        /// branch, so the recursion stops there.
        /// </summary>
        public void LoadSaveData()
        {
            if (File.Exists(Application.persistentDataPath + "/" + fileName))
            {
                Debug.Log("GameData file exists!");

                FileStream file = File.Open(Application.persistentDataPath + "/" + fileName, FileMode.OpenOrCreate);
                BinaryFormatter bf = new BinaryFormatter();
                // The binder makes Deserialize accept only GameData, SaveSlot and SaveSlot[] and
                // throw SerializationException for any other type, which the catch below handles.
                bf.Binder = new SaveDataBinder();

                try
                {
                    gameData = (GameData)bf.Deserialize(file);
                }
                catch (SerializationException e)
                {
                    // A truncated or corrupted file, or one of another type, is refused: the data
                    // already held stays, and the next save writes over the file.
                    Debug.LogWarning("GameData file can't be read: " + e.Message);
                }
                finally
                {
                    file.Close();
                }
            }
            else
            {
                Debug.Log("GameData file does not exist! Creating default game data...");
                gameData = new GameData();
                gameData.Initialize();

                // create file
                File.Create(Application.persistentDataPath + "/" + fileName).Close();

                SaveData();
                LoadSaveData();

                Debug.Log("Done.");
            }

            Debug.Log(gameData);
        }

        private void Start()
        {
        }

        // Save the game data to presistent storage
        public void SaveData()
        {
            Debug.Log("Saving data to persistent store.");

            FileStream file = null;

            try
            {
                // Writes over the existing file in place, so the file must already exist;
                // LoadSaveData ensures that on first run. Any exception from opening or
                // serializing propagates after the finally closes the stream.
                file = File.Open(Application.persistentDataPath + "/" + fileName, FileMode.Open);

                BinaryFormatter bf = new BinaryFormatter();
                bf.Serialize(file, gameData);
            }
            finally
            {
                if (file != null)
                {
                    file.Close();
                }
            }
        }

        // Update is called once per frame
        public void Update()
        {
            // Time.deltaTime is scaled, so both timers freeze while an ad has set timeScale to 0;
            // once the countdown passes below zero, the next frame clamps it to 0.
            timeSinceLastAD += Time.deltaTime;

            if (rewarded_ad_countdown > 0)
            {
                rewarded_ad_countdown -= Time.deltaTime;
            }
            else
            {
                rewarded_ad_countdown = 0;
            }
        }

        public void OnSceneUnload(Scene scene)
        {
            SFXPlayer.SceneChanged();

            // The banner that ShowAD may have shown is hidden here so it does not carry into the
            // next scene.
            if (SHOW_BANNER_ADS)
            {
                Appodeal.hide(Appodeal.BANNER_BOTTOM);
            }
        }

        /// <summary>
        /// Each call counts one step toward deathsSinceLastAD. It first shows a loaded banner when
        /// banners are enabled, then either increments the count or, once the count has reached
        /// INTERSTITIAL_INTERVAL, shows an interstitial. If no interstitial is loaded, the count
        /// stays at the threshold, so the next call tries again.
        /// </summary>
        public void ShowAD()
        {
            if (SHOW_BANNER_ADS && Appodeal.isLoaded(Appodeal.BANNER_BOTTOM))
            {
                Appodeal.show(Appodeal.BANNER_BOTTOM);
            }

            // handle interstitial
            if (deathsSinceLastAD >= INTERSTITIAL_INTERVAL)
            {
                if (Appodeal.isLoaded(Appodeal.INTERSTITIAL))
                {
                    deathsSinceLastAD = 0;
                    Appodeal.show(Appodeal.INTERSTITIAL);
                }
            }
            else
            {
                deathsSinceLastAD += 1;
            }
        }

        /// <summary>
        /// Returns true only when a rewarded video was started; the reward itself arrives later in
        /// onRewardedVideoFinished. With no video loaded, any placement other than REWARDED_HINT
        /// (RunNextLevel passes END_OF_LEVEL) falls back to an interstitial, yet the method still
        /// returns false.
        /// </summary>
        public bool ShowRewardedAd(string placement = "REWARDED_HINT")
        {
            Debug.Log("Show rewarded video. Interval = " + REWARDED_AD_INTERVAL);

            if (Appodeal.isLoaded(Appodeal.REWARDED_VIDEO))
            {
                Appodeal.show(Appodeal.REWARDED_VIDEO, placement);
                return true;
            }
            else
            {
                if (!placement.Equals("REWARDED_HINT")) // => End of level
                {
                    if (Appodeal.isLoaded(Appodeal.INTERSTITIAL))
                    {
                        deathsSinceLastAD = 0;
                        Appodeal.show(Appodeal.INTERSTITIAL);
                    }
                }
            }

            return false;
        }

        void OnApplicationFocus(bool hasFocus)
        {
            if (hasFocus) Appodeal.onResume();
        }

        public void onInterstitialLoaded(bool isPrecache)
        {
            Debug.Log("Interstitial loaded precache(" + isPrecache + ")");
        }

        public void onInterstitialFailedToLoad()
        {
            Debug.Log("Interstitial failed to load");
        }

        public void onInterstitialShown()
        {
            Debug.Log("Interstitial shown");
            // Interstitials and rewarded videos pause the game while shown; banner callbacks do
            // not touch time.
            AdShowing();
        }

        public void onInterstitialClosed()
        {
            Debug.Log("Interstitial closed");
            AdClosed();
        }

        public void onInterstitialClicked()
        {
            Debug.Log("Interstitial clicked");
        }

        public void onBannerLoaded(bool isPrecache)
        {
            Debug.Log("Banner loaded precache(" + isPrecache + ")");
        }

        public void onBannerFailedToLoad()
        {
            Debug.Log("Banner failed to load");
        }

        public void onBannerShown()
        {
            Debug.Log("Banner shown");
        }

        public void onBannerClicked()
        {
            Debug.Log("Banner clicked");
        }

        public void onInterstitialExpired()
        {
            Debug.Log("Interstitial expired");
        }

        public void onBannerExpired()
        {
            Debug.Log("Banner expired");
        }

        public void onRewardedVideoLoaded(bool isPrecache)
        {
            Debug.Log("Video loaded");
        }

        public void onRewardedVideoFailedToLoad()
        {
            Debug.Log("Video failed");
        }

        public void onRewardedVideoShown()
        {
            Debug.Log("Video shown");
            AdShowing();
        }

        public void onRewardedVideoClosed(bool finished)
        {
            Debug.Log("Video closed");
            AdClosed();


        }

        public void onRewardedVideoFinished(double amount, string name)
        {
            Debug.Log("Reward: Solution");

            // A completed rewarded video also resets the interstitial counter.
            deathsSinceLastAD = 0;

            // Only a positive reward starts the cooldown and opens the solution scene; a zero
            // amount just resets the counter.
            if (amount > 0)
            {
                rewarded_ad_countdown = REWARDED_AD_INTERVAL;
                SceneManager.LoadScene("SolutionScene");
            }
        }

        public void onRewardedVideoExpired()
        {
            Debug.Log("Video expired");
        }

        public void LoadLevelWithIndex(int index)
        {
            // Starting a level by index clears restartFromCheckpoint, while RestartLevel reloads
            // the same scene without touching restartFromCheckpoint or currentLevel.
            currentLevel = index;
            restartFromCheckpoint = false;
            SceneManager.LoadScene(SceneForLevel(index));
        }

        public void RestartLevel()
        {
            SceneManager.LoadScene(SceneForLevel(currentLevel));
        }

        /// <summary>
        /// Maps level indices 0 to 9 to scene names, two stages per world (for example, 4 gives
        /// Level_3_1). Any other index, such as 10 after the last stage, yields MainMenu.
        /// SaveSlot.LevelDescription uses the same numbering.
        /// </summary>
        public string SceneForLevel(int index)
        {
            string sceneName = string.Empty;

            switch (index)
            {
                case 0:
                    sceneName = "Level_1_1";
                    break;

                case 1:
                    sceneName = "Level_1_2";
                    break;

                case 2:
                    sceneName = "Level_2_1";
                    break;

                case 3:
                    sceneName = "Level_2_2";
                    break;

                case 4:
                    sceneName = "Level_3_1";
                    break;

                case 5:
                    sceneName = "Level_3_2";
                    break;

                case 6:
                    sceneName = "Level_4_1";
                    break;

                case 7:
                    sceneName = "Level_4_2";
                    break;

                case 8:
                    sceneName = "Level_5_1";
                    break;

                case 9:
                    sceneName = "Level_5_2";
                    break;

                default:
                    sceneName = "MainMenu";
                    break;
            }

            return sceneName;
        }

        public void RunNextLevel(bool showAd = true)
        {
            // The ad call does not wait for the ad to close, so saving and loading the next level
            // go ahead at once.
            if (showAd) ShowRewardedAd("END_OF_LEVEL");

            int nextLevel = currentLevel + 1;

            // Progress only grows, so replaying an earlier level never lowers the slot's level.
            // For example, finishing index 9 sets level 10, which LevelDescription shows as
            // Complete! and SceneForLevel maps to MainMenu.
            if (currentSlot.level < nextLevel)
                currentSlot.level = nextLevel;

            // SaveData writes gameData, so this change reaches the file only when currentSlot is
            // one of gameData.saveSlots.
            SaveData();
            LoadLevelWithIndex(nextLevel);
        }

        /// <summary>
        /// Needs instance and its currentSlot to be set. Indices up to and including the slot's
        /// level count as unlocked, so index 0 is open on a fresh slot.
        /// </summary>
        public static bool IsLevelUnlocked(int levelIndex)
        {
            return levelIndex <= instance.currentSlot.level;
        }

        private void AdShowing()
        {
            // A timeScale of 0 stops movement and timers driven by Time.deltaTime until AdClosed
            // sets it back to 1.
            Time.timeScale = 0;
            adIsShowing = true;
        }

        private void AdClosed()
        {
            Time.timeScale = 1;
            adIsShowing = false;
        }

        // Restricts deserialization of the save file to the game's own data types
        private sealed class SaveDataBinder : SerializationBinder
        {
            /// <summary>
            /// Matches on the full type name and ignores assemblyName, so a file written under
            /// another assembly name with the same type names still loads.
            /// </summary>
            public override Type BindToType(string assemblyName, string typeName)
            {
                if (typeName == typeof(GameData).FullName) return typeof(GameData);
                if (typeName == typeof(SaveSlot).FullName) return typeof(SaveSlot);
                if (typeName == typeof(SaveSlot[]).FullName) return typeof(SaveSlot[]);

                throw new SerializationException("Unexpected type in save data: " + typeName);
            }
        }
    }

    [Serializable()]
    public class SaveSlot
    {
        /// <summary>
        /// Number of lives that Use gives a slot.
        /// </summary>
        const int kStartLivesCount = 5;

        public bool inUse;
        public int level;
        public int lives;

        public override string ToString()
        {
            var s = "Slot: In use: " + (inUse ? "Yes" : "No") + "Level: " + level + " Lives: " + lives;
            return s;
        }

        /// <summary>
        /// Claims the slot for a new game, resetting progress to level index 0 and lives to 5.
        /// </summary>
        public void Use()
        {
            inUse = true;
            level = 0;
            lives = kStartLivesCount;
        }

        /// <summary>
        /// Level 10 is the value reached after finishing index 9; any value outside 0 to 10 returns
        /// an empty string.
        /// </summary>
        public string LevelDescription()
        {
            switch (level)
            {
                case 0:
                    return "1-1";
                case 1:
                    return "1-2";
                case 2:
                    return "2-1";
                case 3:
                    return "2-2";
                case 4:
                    return "3-1";
                case 5:
                    return "3-2";
                case 6:
                    return "4-1";
                case 7:
                    return "4-2";
                case 8:
                    return "5-1";
                case 9:
                    return "5-2";
                case 10:
                    return "Complete!";
            }

            return string.Empty;
        }
    }

    [Serializable()]
    public class GameData
    {
        // Save slots
        public SaveSlot[] saveSlots;

        // Settings
        public bool SFX;

        // Rated
        public bool appRated = false;

        // Initialize state
        public void Initialize()
        {
            // Creates exactly three slots, each unused; ToString indexes all three, so the array
            // must keep at least that many entries.
            saveSlots = new SaveSlot[3];

            SaveSlot slot1 = new SaveSlot();
            slot1.inUse = false;
            saveSlots[0] = slot1;

            SaveSlot slot2 = new SaveSlot();
            slot2.inUse = false;
            saveSlots[1] = slot2;

            SaveSlot slot3 = new SaveSlot();
            slot3.inUse = false;
            saveSlots[2] = slot3;

            SFX = true;
        }

        public override string ToString()
        {
            var s = "1: " + saveSlots[0] + "\n" + "2: " + saveSlots[1] + "\n" + "3: " + saveSlots[2] + "\n" + "rated: " + (appRated ? "Rated" : "Not Rated");

            return s;
        }
    }
}
