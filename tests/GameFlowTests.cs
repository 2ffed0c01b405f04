/*
 * Drives the game's start scenes end to end through an engine host, checking the menus, save file,
 * deaths, pause menu, hint replay and sounds against what a player would see. Each test presses
 * buttons, taps, holds keys or runs frames through the static helpers, then asserts on the active
 * scene, the UI layers of the shared UIGameSceneController and the save file read back from disk.
 * The helpers advance one frame after each action, so the game's Update code has run before any
 * assert. GameState.instance holds the current slot, level and save data across scene loads, and
 * several tests change it directly before loading a scene.
 */
using System;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using AppodealAds.Unity.Api;
using AppodealAds.Unity.Common;
using SA1;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Jobs 1, 2, 3, 5, 6, 14 and 16 played through the start's scenes: the menus, a death and its
/// restart, the pause menu, the hint replay and the sounds.
/// </summary>
public class GameFlowTests : World
{
    /// <summary>
    /// A serializable type other than GameData, written to the save file to check that loading
    /// refuses a file of the wrong type.
    /// </summary>
    [Serializable]
    public class Foreign { public int value = 3; }

    static string Active => SceneManager.GetActiveScene().name;
    static UIGameSceneController UI => UIGameSceneController.instance;

    /// <summary>Presses a UI button as the start does, then runs a frame: false when it does not answer.</summary>
    static bool Press(string objectName, string method, object argument = null)
    {
        // Program.Press reports whether the named object's method answered; the frame after it
        // lets any scene load or layer change it started take effect.
        bool answered = Program.Press(objectName, method, argument);
        EngineHost.RunFrame();
        return answered;
    }

    /// <summary>Loads a scene and runs the frame that starts it.</summary>
    static void Load(string scene)
    {
        EngineHost.LoadScene(scene);
        EngineHost.RunFrame();
    }

    /// <summary>A layer or dialog of the active scene, shown or not.</summary>
    static GameObject Layer(string name) => Scenes.layers.First(layer => layer.name == name);

    /// <summary>
    /// Holds one touch for exactly one frame and then clears it, so later frames do not see a touch
    /// that is still down.
    /// </summary>
    static void Tap()
    {
        EngineHost.touchCount = 1;
        EngineHost.RunFrame();
        EngineHost.touchCount = 0;
    }

    /// <summary>The save file as a later run reads it.</summary>
    GameData Saved()
    {
        using FileStream file = File.OpenRead(Path.Combine(saveFolder, "gameData.bin"));
#pragma warning disable SYSLIB0011
        return (GameData)new BinaryFormatter().Deserialize(file);
#pragma warning restore SYSLIB0011
    }

    /// <summary>Runs frames until the condition holds; fails after the limit.</summary>
    static void RunUntil(Func<bool> done, int limit = 600)
    {
        // Stops as soon as the condition holds; the assert after the loop checks it once more, so
        // running out of frames fails the test.
        for (int i = 0; i < limit && !done(); i++)
        {
            EngineHost.RunFrame();
        }
        Assert.True(done());
    }

    /// <summary>Walks right into the gap and waits for the death layer.</summary>
    static void DieInGap(Player player)
    {
        // Holds right until the player's layer turns to "Trigger", which this file takes as the
        // start of the fall, then releases the keys, waits up to 130 frames for the death layer
        // and runs one more frame so its buttons are set up.
        EngineHost.SetKeys(KeyCode.RightArrow);
        RunUntil(() => player.gameObject.layer == LayerMask.NameToLayer("Trigger"));
        EngineHost.SetKeys();
        RunUntil(() => UI.deathLayer.activeSelf, 130);
        EngineHost.RunFrame();
    }

    // ---- Job 1: save data
    [Fact]
    public void SaveData_FirstRunWritesThreeUnusedSlots_LaterRunReadsThemBack_OtherTypeOrCutFileRefused()
    {
        // A later run: a fresh world on the same folder.
        void LaterRun()
        {
            // Resets the engine and drops the GameState singleton, so the next MainMenu load
            // builds a fresh GameState that has to read everything from the save folder.
            EngineHost.Reset();
            GameState.instance = null;
            Application.persistentDataPath = saveFolder;
            Scenes.RegisterAll();
            EngineHost.LoadScene("MainMenu");
        }

        // The first load of MainMenu writes the save file; Saved reads it back from disk rather
        // than from memory.
        EngineHost.LoadScene("MainMenu");
        GameData first = Saved();
        Assert.Equal(3, first.saveSlots.Length);
        Assert.All(first.saveSlots, slot => Assert.False(slot.inUse));
        Assert.True(first.SFX);

        // Marks slot 1 used at level 4 and saves, so the later run has something other than
        // defaults to read back.
        GameState.instance.gameData.saveSlots[1].Use();
        GameState.instance.gameData.saveSlots[1].level = 4;
        GameState.instance.SaveData();

        LaterRun();
        SaveSlot slot1 = GameState.instance.gameData.saveSlots[1];
        Assert.True(slot1.inUse);
        Assert.Equal(4, slot1.level);
        // The level scene names asserted in this file fit two stages per world: index 4 gives
        // world 3 stage 1, and index 9 gives Level_5_2.
        Assert.Equal("3-1", slot1.LevelDescription());
        Assert.False(GameState.instance.gameData.saveSlots[0].inUse);

        // A file holding any other type is refused.
        using (FileStream file = File.Create(Path.Combine(saveFolder, "gameData.bin")))
        {
#pragma warning disable SYSLIB0011
            new BinaryFormatter().Serialize(file, new Foreign());
#pragma warning restore SYSLIB0011
        }
        // Loading the foreign file is refused and the data already in memory is kept, so slot 1
        // still reads level 4.
        GameState.instance.LoadSaveData();
        Assert.Equal(4, GameState.instance.gameData.saveSlots[1].level);
        // the refused file is closed: the next save writes over it
        GameState.instance.SaveData();
        Assert.Equal(4, Saved().saveSlots[1].level);

        // A file cut short (the game killed while saving) is refused too: the run starts on the
        // defaults, with its ads and scene hook set up.
        string path = Path.Combine(saveFolder, "gameData.bin");
        // Keeps only the first 100 bytes of the valid save, so deserializing it runs out of data
        // partway through.
        File.WriteAllBytes(path, File.ReadAllBytes(path)[..100]);
        // Logged captures what the later run logs; no "Exception" in it means the cut file was
        // handled, and the run fell back to default data in which slot 1 is unused.
        Assert.DoesNotContain("Exception", Logged(LaterRun));
        Assert.False(GameState.instance.gameData.saveSlots[1].inUse);
    }

    // ---- Job 2: main menu
    [Fact]
    public void MainMenu_TapEntersFreshSlot0AndLoadsLevelSelect()
    {
        // A fresh save has slot 0 unused, so no rate prompt is shown and a single tap goes
        // straight on.
        Load("MainMenu");
        Assert.False(Layer("RateLayer").activeSelf);
        Tap();
        Assert.Equal("LevelSelect", Active);
        // The tap takes slot 0, marks it used and starts it at level 0 with 5 lives.
        SaveSlot slot = GameState.instance.currentSlot;
        Assert.Same(GameState.instance.gameData.saveSlots[0], slot);
        Assert.True(slot.inUse);
        Assert.Equal(0, slot.level);
        Assert.Equal(5, slot.lives);
    }

    [Fact]
    public void MainMenu_RatePromptOnlyForUsedUnratedSlot0_RateNowSavesRateLaterHides()
    {
        // A used slot keeps its progress; the prompt blocks taps until answered.
        EngineHost.LoadScene("MainMenu");
        // A used slot 0 that has not been rated is what brings up the rate prompt on the next
        // MainMenu load.
        GameState.instance.gameData.saveSlots[0].Use();
        GameState.instance.gameData.saveSlots[0].level = 3;
        Load("MainMenu");
        Assert.True(Layer("RateLayer").activeSelf);
        // While the prompt is up, a tap leaves the scene on MainMenu.
        Tap();
        Assert.Equal("MainMenu", Active);
        // Rate later only hides the prompt: no URL is opened and appRated stays false on disk, so
        // the prompt returns on the next load.
        Assert.True(Press("UI", "RateLater"));
        Assert.False(Layer("RateLayer").activeSelf);
        Assert.Null(EngineHost.lastOpenedURL);
        Assert.False(Saved().appRated);

        Load("MainMenu");
        // Rate now opens a market URL and saves appRated, so the load after it shows no prompt and
        // the tap reaches LevelSelect with level 3 kept.
        Assert.True(Press("UI", "RateNow"));
        Assert.StartsWith("market://details?id=", EngineHost.lastOpenedURL);
        Assert.False(Layer("RateLayer").activeSelf);
        Assert.True(Saved().appRated);

        Load("MainMenu");
        Assert.False(Layer("RateLayer").activeSelf);
        Tap();
        Assert.Equal("LevelSelect", Active);
        Assert.Equal(3, GameState.instance.currentSlot.level);
    }

    // ---- Job 3: level select
    [Fact]
    public void LevelSelect_UnlockedCoverLoadsItsLevel_BackLoadsMainMenu()
    {
        EngineHost.LoadScene("MainMenu");
        Tap();
        // Forty frames pass the level select's input delay; the next test shows the raycaster
        // still off at 26 frames and on by 30.
        EngineHost.RunFrames(40);
        Assert.True(Press("Cover0", "LoadLevel", 0));
        Assert.Equal("Level_1_1", Active);
        Assert.Equal(0, GameState.instance.currentLevel);

        EngineHost.LoadScene("LevelSelect");
        EngineHost.RunFrames(40);
        Assert.True(Press("UI", "BackBtnPressed"));
        Assert.Equal("MainMenu", Active);
    }

    [Fact]
    public void LevelSelect_CoversAboveSlotLevelLocked_TouchesAfterHalfSecond_ProgressKept_OutOfRangeIsMainMenu()
    {
        EngineHost.LoadScene("MainMenu");
        Tap();
        // With the slot at level 3, covers 0 to 3 must be enabled and covers 4 and up locked, with
        // their first child shown.
        GameState.instance.currentSlot.level = 3;
        Load("LevelSelect");
        for (int i = 0; i < Scenes.levelScenes.Length; i++)
        {
            GameObject cover = Find("Cover" + i);
            Assert.Equal(i <= 3, cover.GetComponent<Button>().enabled);
            Assert.Equal(i > 3, cover.transform.GetChild(0).gameObject.activeSelf);
        }

        GraphicRaycaster raycaster = UnityEngine.Object.FindObjectOfType<GraphicRaycaster>();
        EngineHost.RunFrames(26);
        Assert.False(raycaster.enabled);
        // At 26 frames the raycaster is off and the press is refused; four frames later it is on.
        Assert.False(Press("Cover1", "LoadLevel", 1));
        EngineHost.RunFrames(4);
        Assert.True(raycaster.enabled);
        // Cover 4 is above the slot's level, so its disabled button does not answer.
        Assert.False(Press("Cover4", "LoadLevel", 4));
        Assert.True(Press("Cover1", "LoadLevel", 1));
        Assert.Equal("Level_1_2", Active);
        // Finishing an earlier level never lowers the slot's progress.
        GameState.instance.RunNextLevel(false);
        EngineHost.RunFrame();
        Assert.Equal("Level_2_1", Active);
        Assert.Equal(3, Saved().saveSlots[0].level);

        // Index 9 is the last level; 10 and -1 are out of range and both map to MainMenu.
        Assert.Equal("Level_5_2", GameState.instance.SceneForLevel(9));
        Assert.Equal("MainMenu", GameState.instance.SceneForLevel(10));
        Assert.Equal("MainMenu", GameState.instance.SceneForLevel(-1));
    }

    // ---- Job 5: death, lives and restart
    [Fact]
    public void Death_FallTakesAndSavesALife_DeathLayerAfter2s_RestartReloads()
    {
        Player player = PlayLevel();
        EngineHost.SetKeys(KeyCode.RightArrow);
        RunUntil(() => player.gameObject.layer == LayerMask.NameToLayer("Trigger"));
        EngineHost.SetKeys();
        // The life is taken and written to disk as soon as the fall starts, before any death layer
        // appears: 5 becomes 4.
        Assert.Equal(4, GameState.instance.currentSlot.lives);
        Assert.Equal(4, Saved().saveSlots[0].lives);
        float y = player.transform.position.y;
        EngineHost.RunFrames(10);
        Assert.True(player.transform.position.y > y);   // the upward kick of the death arc

        // Counting from the start of the fall, the death layer is still hidden after 115 frames
        // and shown by 125.
        EngineHost.RunFrames(105);
        Assert.False(UI.deathLayer.activeSelf);
        EngineHost.RunFrames(10);
        Assert.True(UI.deathLayer.activeSelf);
        Assert.Equal("x4", UI.livesCounterDeathLayer.text);

        Assert.True(Press("UI", "RestartBtnPressed"));
        // The restart press runs one frame; this second frame lets the reloaded level start before
        // the new player is looked up.
        EngineHost.RunFrame();
        Assert.Equal("Level_1_1", Active);
        Player again = UnityEngine.Object.FindObjectOfType<Player>();
        Assert.NotSame(player, again);
        Assert.Equal(new Vector3(1, 0.5f, 0), again.transform.position);
        Assert.False(UI.deathLayer.activeSelf);
    }

    [Fact]
    public void Death_RestartFromCheckpointReachedEarlier_LevelSelectEntryStartsAtBeginning()
    {
        Player player = PlayLevel();
        // Putting the player on the checkpoint for one frame sets restartFromCheckpoint, so the
        // restart after the death starts there instead of at (1, 0.5, 0).
        Vector3 checkpoint = Find("Checkpoint").transform.position;
        player.transform.position = checkpoint;
        EngineHost.RunFrame();
        Assert.True(GameState.instance.restartFromCheckpoint);
        player.Die();
        EngineHost.RunFrames(125);
        Assert.True(Press("UI", "RestartBtnPressed"));
        EngineHost.RunFrame();
        Vector3 restart = UnityEngine.Object.FindObjectOfType<Player>().transform.position;
        // The restart matches the checkpoint's x to 3 decimals but its y only to 1, and the
        // checkpoint object itself is gone after the reload.
        Assert.Equal(checkpoint.x, restart.x, 3);
        Assert.Equal(checkpoint.y, restart.y, 1);
        Assert.Null(Find("Checkpoint"));

        // Loading the level by index, as the level select does, starts at the beginning again even
        // though the checkpoint was reached.
        GameState.instance.LoadLevelWithIndex(0);
        EngineHost.RunFrames(2);
        Assert.Equal(new Vector3(1, 0.5f, 0), UnityEngine.Object.FindObjectOfType<Player>().transform.position);
    }

    /// <summary>Hears the SDK's interstitial reports for the game and counts the ads shown.</summary>
    class InterstitialCounter : IInterstitialAdListener
    {
        /// <summary>
        /// Counts shown ads and passes every report on to GameState, so the game reacts as it would
        /// to the SDK itself.
        /// </summary>
        public int shown;
        public void onInterstitialLoaded(bool isPrecache) => GameState.instance.onInterstitialLoaded(isPrecache);
        public void onInterstitialFailedToLoad() => GameState.instance.onInterstitialFailedToLoad();
        public void onInterstitialShown() { shown++; GameState.instance.onInterstitialShown(); }
        public void onInterstitialClosed() => GameState.instance.onInterstitialClosed();
        public void onInterstitialClicked() => GameState.instance.onInterstitialClicked();
        public void onInterstitialExpired() => GameState.instance.onInterstitialExpired();
    }

    [Fact]
    public void Death_InterstitialOnEighthDeathOnlyWhenLoaded()
    {
        PlayLevel();
        InterstitialCounter ads = new InterstitialCounter();
        Appodeal.setInterstitialCallbacks(ads);
        // Each death waits 125 frames for the death layer and restarts; noFill is set only for
        // that death and cleared before the next.
        void Deaths(int count, bool fill = true)
        {
            for (int i = 0; i < count; i++)
            {
                Appodeal.noFill = !fill;
                UnityEngine.Object.FindObjectOfType<Player>().Die();
                EngineHost.RunFrames(125);
                Appodeal.noFill = false;
                Assert.True(UI.deathLayer.activeSelf);
                Assert.True(Press("UI", "RestartBtnPressed"));
                EngineHost.RunFrame();
            }
        }
        // Deaths 1 to 7 show nothing and the 8th shows an ad, after which time runs at normal
        // speed again.
        Deaths(7);
        Assert.Equal(0, ads.shown);
        Deaths(1);
        Assert.Equal(1, ads.shown);
        Assert.Equal(1f, Time.timeScale);
        Deaths(7);
        // The 16th death has nothing loaded, so no ad is shown and the 17th shows the second one.
        Deaths(1, false);   // nothing loaded: the next death tries again
        Assert.Equal(1, ads.shown);
        Deaths(1);
        Assert.Equal(2, ads.shown);
    }

    // ---- Job 6: pause menu
    [Fact]
    public void Pause_StopsTimeAndMutesMusic_ResumeRestores()
    {
        Player player = PlayLevel();
        AudioSource music = Find("BGM").GetComponent<AudioSource>();
        Assert.True(Press("UI", "PauseBtnPressed"));
        Assert.True(UI.pauseLayer.activeSelf);
        // The pause layer shows the slot's 5 lives; with timeScale at 0, holding right for 20
        // frames leaves the player where it was.
        Assert.Equal("x5", UI.livesCounterPauseLayer.text);
        Assert.Equal(0f, Time.timeScale);
        Assert.True(music.mute);
        Vector3 before = player.transform.position;
        EngineHost.SetKeys(KeyCode.RightArrow);
        EngineHost.RunFrames(20);
        Assert.Equal(before, player.transform.position);

        Assert.True(Press("UI", "ResumeBtnPressed"));
        EngineHost.RunFrames(20);
        Assert.False(UI.pauseLayer.activeSelf);
        Assert.Equal(1f, Time.timeScale);
        Assert.False(music.mute);
        // The right key is still held after resume, so 20 frames of normal time move the player
        // more than 0.3 units.
        Assert.True(player.transform.position.x > before.x + 0.3f);
    }

    [Fact]
    public void Pause_RestartAndMainMenuRestoreTime()
    {
        PlayLevel();
        Press("UI", "PauseBtnPressed");
        // Restart and main menu from the pause menu both set timeScale back to 1, or the new scene
        // would start frozen.
        Assert.True(Press("UI", "RestartBtnPressed"));
        Assert.Equal("Level_1_1", Active);
        Assert.Equal(1f, Time.timeScale);
        EngineHost.RunFrame();
        Assert.False(UI.pauseLayer.activeSelf);

        Press("UI", "PauseBtnPressed");
        Assert.True(Press("UI", "GoToMainBtnPressed"));
        Assert.Equal("MainMenu", Active);
        Assert.Equal(1f, Time.timeScale);
    }

    // ---- Job 14: hint and solution replay
    [Fact]
    public void Hint_RewardedAdThenSolutionReplaysDeathSegment()
    {
        Player player = PlayLevel();
        // On the first death the hint is offered: the button is interactable, the hint text is
        // shown and the countdown is hidden.
        DieInGap(player);
        Assert.True(UI.hintButton.interactable);
        Assert.True(UI.hintText.gameObject.activeSelf);
        Assert.False(UI.rewardedAdCountdownText.gameObject.activeSelf);

        Assert.True(Press("HintButton", "ShowRewardedAd"));
        Assert.Equal("SolutionScene", Active);
        // After ten frames the loading panel is gone and sprite "1" sits at the level's start, and
        // it stays there until onPauseResume is pressed.
        EngineHost.RunFrames(10);
        Assert.False(Layer("LoadingPanel").activeSelf);
        GameObject sprite = Find("1");
        Assert.Equal(new Vector3(1, 0.5f, 0), sprite.transform.position);
        EngineHost.RunFrames(5);
        Assert.Equal(new Vector3(1, 0.5f, 0), sprite.transform.position);   // waits paused

        Assert.True(Press("UI", "onPauseResume"));
        EngineHost.RunFrames(30);
        // Thirty frames of replay bring the sprite to x 2.9 and show Finger2.
        Assert.Equal(2.9f, sprite.transform.position.x, 3);
        Assert.True(Find("Finger2").activeSelf);

        Assert.True(Press("UI", "onQuit"));
        Assert.Equal("Level_1_1", Active);
        EngineHost.RunFrame();
        // Back in the level the next death shows the countdown instead of the hint.
        DieInGap(UnityEngine.Object.FindObjectOfType<Player>());
        Assert.True(UI.rewardedAdCountdownText.gameObject.activeSelf);
        Assert.False(Press("HintButton", "ShowRewardedAd"));
        Assert.Matches(@"^1:5\d$", UI.rewardedAdCountdownText.text);
    }

    [Fact]
    public void Hint_EndOfLevelVideoLeavesTheHintOpen()
    {
        PlayLevel();
        // Reaching the next level this way does not start the hint countdown, so the hint is still
        // open after the next death.
        GameState.instance.RunNextLevel();
        EngineHost.RunFrame();
        Assert.Equal("Level_1_2", Active);
        DieInGap(UnityEngine.Object.FindObjectOfType<Player>());
        Assert.True(UI.hintButton.interactable);
    }

    [Fact]
    public void Hint_WithNoFillShowsNoAdsDialogAndReturnsFalse()
    {
        Player player = PlayLevel();
        DieInGap(player);
        // With no fill, the press is answered but the scene stays on the level and the no-ads
        // dialog opens instead of an ad.
        Appodeal.noFill = true;
        Assert.True(Press("UI", "ShowRewardedAd"));
        Assert.Equal("Level_1_1", Active);
        Assert.True(UI.noAdsDialogBox.activeSelf);
        // A direct call returns false and leaves the countdown at 0, so a failed ad does not lock
        // the hint.
        Assert.False(GameState.instance.ShowRewardedAd());
        Assert.Equal(0f, GameState.instance.rewarded_ad_countdown);
        // These two presses close the no-ads dialog and the permission layer.
        Assert.True(Press("UI", "GetPermissionToShowAd"));
        Assert.True(Press("UI", "ShowNoAdsDialog", false));
        Assert.False(UI.noAdsDialogBox.activeSelf);
        Assert.False(UI.userPermissionLayer.activeSelf);
    }

    // ---- Job 16: sound and music
    [Fact]
    public void Sound_JumpPlaysPooledOneShot_SilentWithSfxOff()
    {
        Player player = PlayLevel();
        // The level runs a few frames before the jump, and the jump key is held for a single
        // frame.
        EngineHost.RunFrames(5);
        EngineHost.SetKeys(KeyCode.UpArrow);
        EngineHost.RunFrame();
        EngineHost.SetKeys();
        SFXPlayer[] players = UnityEngine.Object.FindObjectsOfType<SFXPlayer>();
        // The jump creates exactly one SFXPlayer playing the jump clip; 60 frames later it is
        // inactive, back in the pool.
        Assert.Single(players);
        AudioSource source = players[0].GetComponent<AudioSource>();
        Assert.Same(player.jumpSoundClip, source.clip);
        Assert.True(source.isPlaying);
        EngineHost.RunFrames(60);
        Assert.False(players[0].gameObject.activeSelf);   // back in the pool

        SFXPlayer.Play(player.deathSoundClip);
        // The next sound wakes the same pooled player instead of creating a second one.
        Assert.True(players[0].gameObject.activeSelf);     // reused, not a new one
        EngineHost.RunFrames(60);

        // With SFX off, neither a direct Play nor a jump wakes a player; FindObjectsOfType skips
        // inactive objects, so the result is empty.
        GameState.instance.gameData.SFX = false;
        SFXPlayer.Play(player.deathSoundClip);
        EngineHost.RunFrames(3);
        EngineHost.SetKeys(KeyCode.UpArrow);
        EngineHost.RunFrame();
        EngineHost.SetKeys();
        Assert.Empty(UnityEngine.Object.FindObjectsOfType<SFXPlayer>());
    }

    [Fact]
    public void Music_MutedAtCheckpointAndDuringAds()
    {
        Player player = PlayLevel();
        AudioSource music = Find("BGM").GetComponent<AudioSource>();
        player.transform.position = Find("Checkpoint").transform.position;
        // Touching the checkpoint mutes the music within two frames; it is unmuted again after the
        // next 93 frames, and the checkpoint object is gone by then.
        EngineHost.RunFrames(2);
        Assert.True(music.mute);
        EngineHost.RunFrames(93);   // the hit sound (0.5 s) and one second more
        Assert.False(music.mute);
        Assert.Null(Find("Checkpoint"));

        // An ad on screen mutes the music and closing it unmutes it, each within one frame.
        GameState.instance.onInterstitialShown();   // as the SDK reports an ad on screen
        EngineHost.RunFrame();
        Assert.True(music.mute);
        GameState.instance.onInterstitialClosed();
        EngineHost.RunFrame();
        Assert.False(music.mute);
    }
}
