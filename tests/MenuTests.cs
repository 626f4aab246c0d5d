/*
 * Drives the launch scene and the menu map through the host and checks the active scene, saved
 * preferences, sprite names and map positions after presses, taps and drags at screen coordinates.
 * Map nodes are tapped at pixel x taken from the main camera's viewport projection, so taps hit
 * the node wherever the map has scrolled. Drags run as press, moves and release with one host step
 * after each, so the input code sees every phase. Several tests call Restart partway through to
 * check what the preferences file keeps across a new start.
 */
using GameAnalyticsSDK;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class MenuTests : GameTest
{
    static int Scene => SceneManager.GetActiveScene().buildIndex;

    /// <summary>
    /// Drops z, so position comparisons ignore depth.
    /// </summary>
    static Vector2 At(string name) => Named(name).transform.position;

    static string SpriteOf(string name) => Named(name).GetComponent<SpriteRenderer>().sprite.name;

    /// <summary>
    /// The viewport x runs from 0 to 1 and is scaled by Screen.width to give pixels; y stays at the
    /// Tap default.
    /// </summary>
    static void TapNode(string name) => Tap(Camera.main.WorldToViewportPoint(At(name)).x * Screen.width, 540);

    static void Drag(float x, float y, params float[] moves)
    {
        Host.Press(x, y);
        // The step after each phase lets the scripts read that input state before the next phase
        // starts.
        Host.Step();
        foreach (float to in moves)
        {
            Host.Move(to, y);
            Host.Step();
        }
        Host.Release();
        Host.Step();
    }

    static void OpenMap()
    {
        Load(Scenes.Menu);
        Click("PlayButton");
    }

    [Fact]
    public void LaunchCountsStartsAndTheSeventhShowsTheAdPanel()
    {
        for (int start = 1; start <= 7; start++)
        {
            Restart();
            Load(Scenes.Launch);
            // Starts 1 to 6 go straight to the menu; the seventh stays in the launch scene with
            // the count still at 6 and shows the ad panel.
            Assert.Equal((start < 7 ? Scenes.Menu : Scenes.Launch, System.Math.Min(start, 6)), (Scene, PlayerPrefs.GetInt("GameStartCount")));
        }
        Assert.True(Shown("AdPanel"));
        Assert.Equal(new[] { "design ReactorAdShowed 1" }, GameAnalytics.events);
        // Printed captures what the link button writes to the console and checks that the expected
        // store link was opened.
        Assert.Contains("OpenURL https://play.google.com/store/apps/details?id=com.example.reactor", Printed(() => Click("AdLinkButton")));
        Assert.Contains("design ReactorAdClicked 1", GameAnalytics.events);
        Click("CloseAdButton");
        // Closing the ad resets the start count to 0 and moves on to the menu.
        Assert.Equal((Scenes.Menu, 0), (Scene, PlayerPrefs.GetInt("GameStartCount")));
    }

    [Fact]
    public void FinishingLevel1RaisesItsFlagOnceOnTheMap()
    {
        OpenMap();
        Click("StartLevelButton");
        Tap();
        Named("Player").transform.position = At("Key");
        Host.Step();
        Named("Player").transform.position = At("Portal");
        Host.Wait(1.5f);
        Click("NextLevelButton");
        Host.Step();
        Assert.Equal(Scenes.Menu, Scene);
        // Coming back from a level does not play the leaf intro.
        Assert.False(Shown("Leaf"));
        Assert.Equal("keyCountBar_1", SpriteOf("KeyBar1"));
        Host.Wait(1.2f);
        // After 1.2 s the flag's unlock animation starts with a sparkle; two seconds later the
        // marker has moved on to Level2.
        Assert.True(Named("Flag1").GetComponent<Animator>().GetBool("unlock"));
        Assert.True(Shown("Sparkle(Clone)"));
        Host.Wait(2);
        Assert.Equal(At("Level2"), At("Marker"));
        Assert.Equal(1, PlayerPrefs.GetInt("FlagAnimState1"));

        Restart();
        PlayerPrefs.SetInt("Keys3", 2);
        PlayerPrefs.SetInt("Keys4", 3);
        OpenMap();
        // On a new start the flag shows as already unlocked and no sparkle appears, because
        // FlagAnimState1 was saved.
        Assert.True(Named("Flag1").GetComponent<Animator>().GetBool("unlocked"));
        Assert.Equal(("keyCountBar_2", "keyCountBar_3"), (SpriteOf("KeyBar3"), SpriteOf("KeyBar4")));
        // KeyBar2 is hidden because level 2 has no stored keys.
        Assert.False(Shown("KeyBar2"));
        Host.Wait(1.2f);
        Assert.False(Shown("Sparkle(Clone)"));
    }

    [Theory]
    [InlineData(0, 0, "Level1")]
    [InlineData(1, 0, "Level2")]
    [InlineData(2, 0, "Level3")]
    [InlineData(5, 1, "Waypoint9")]
    [InlineData(10, 1, "Level1")]
    [InlineData(11, 2, "Level1")]
    [InlineData(48, 9, "Level1")]
    [InlineData(54, 0, "Level1")]
    public void TheMapOpensOnTheNextLevelsPageAndSendsTheMarkerOn(int stage, int page, string target)
    {
        PlayerPrefs.SetInt("LastCompletedStage", stage);
        OpenMap();
        // Eight seconds give the map time to snap to its page and the marker time to finish
        // walking.
        Host.Wait(8);
        // The table pairs a stored stage with the page the map opens on and the marker's target;
        // for example stage 48 opens page 9 and stage 54 opens page 0.
        Assert.Equal(Find<ScrollRectScript>().snapPositions[page].x, At("Map").x, 2);
        Assert.Equal(At(target), At("Marker"));
    }

    [Fact]
    public void LeavesGoAfterFiveSeconds()
    {
        Load(Scenes.Menu);
        Host.Wait(4.9f);
        Assert.True(Shown("Leaf"));
        Host.Wait(0.2f);
        Assert.False(Shown("Leaf"));
    }

    [Fact]
    public void DraggingTheMapSnapsToTheNextPage()
    {
        OpenMap();
        Drag(960, 800, 660);
        Host.Wait(2);
        // A 300-pixel drag to the left snaps the map to the next page, at x -300.
        Assert.Equal(-300, At("Map").x, 1);
    }

    [Theory]
    [InlineData(0, 0, 500)]
    [InlineData(48, 9, -500)]
    public void DragsFollowOnlyWithinTheOffsets(int stage, int page, float drag)
    {
        PlayerPrefs.SetInt("LastCompletedStage", stage);
        OpenMap();
        Host.Wait(2);
        float start = Find<ScrollRectScript>().snapPositions[page].x;
        // The expected world shift per pixel of drag, worked out from the camera's size and aspect
        // and the screen's width and dpi.
        float perPixel = 2 * Camera.main.orthographicSize * Camera.main.aspect / Screen.width * 2 / Screen.dpi * Camera.main.orthographicSize;
        Drag(960, 800, 960 + drag, 960 + 2 * drag);
        // The drag is made in two steps of the same size, but the map moves by only one of them
        // because it cannot pass its end offset; after two seconds it snaps back to the starting
        // page.
        Assert.Equal(start + drag * perPixel, At("Map").x, 1);
        Host.Wait(2);
        Assert.Equal(start, At("Map").x, 1);
    }

    [Fact]
    public void PassingAFortiethOfTheScreenPicksThePage()
    {
        OpenMap();
        // A 20-pixel drag snaps back, a 30-pixel drag turns the page, and 30 pixels to the right
        // returns from page 1 to page 0, so the threshold lies between 20 and 30 pixels.
        Drag(960, 800, 940);
        Host.Wait(2);
        Assert.Equal(0, At("Map").x, 1);
        Drag(960, 800, 930);
        Host.Wait(2);
        Assert.Equal(Find<ScrollRectScript>().snapPositions[1].x, At("Map").x, 1);
        Drag(960, 800, 990);
        Host.Wait(2);
        Assert.Equal(0, At("Map").x, 1);
    }

    [Fact]
    public void TappingANodeSendsTheMarkerAndALockedOnePointsAtItsLock()
    {
        OpenMap();
        TapNode("Level2");
        Host.Wait(2);
        Assert.Equal(At("Level2"), At("Marker"));
        Drag(960, 800, 660);
        Host.Wait(2);
        TapNode("Level6");
        // Tapping the locked Level6 points the info hand 20 units below the lock; the hand hides
        // after two seconds and the marker does not move.
        Assert.Equal((Vector2)Named("Lock (0)").transform.localPosition - new Vector2(0, 20), (Vector2)Named("InfoHand").transform.localPosition);
        Host.Wait(2);
        Assert.False(Shown("InfoHand"));
        Assert.Equal(At("Level2"), At("Marker"));
    }

    [Theory]
    [InlineData(47, false, false, "Level2")]
    [InlineData(49, false, false, "Level1")]
    [InlineData(0, true, false, "Level1")]
    [InlineData(0, false, true, "Level1")]
    public void DragsAndOpenWindowsBlockATap(float drag, bool lockWindow, bool unlimitedPanel, string reached)
    {
        OpenMap();
        Find<LockWindow>().windowOpened = lockWindow;
        Find<MainMenu>().unlimitedPanelOpen = unlimitedPanel;
        // Starts the drag on the Level2 node: a movement of 47 pixels still counts as a tap, while
        // 49 is a drag and the marker stays on Level1.
        float x = Camera.main.WorldToViewportPoint(At("Level2")).x * Screen.width;
        Drag(x, 540, x + drag);
        Host.Wait(2);
        Assert.Equal(At(reached), At("Marker"));
    }

    [Fact]
    public void TheMarkerWalksWaypointByWaypointAndTheCounterShowsTheStage()
    {
        // Registers an empty scene 5 so that StartLevelButton has a scene to load.
        Host.RegisterScene(5, () => { });
        OpenMap();
        StageCounter counter = Find<StageCounter>();
        counter.visibilityMin = 2;
        counter.visibilityMax = 3;
        TapNode("Level3");
        Host.Wait(0.25f);
        // A quarter second after the tap the marker is below Waypoint1, which shows it walks along
        // the waypoints and not straight to the node.
        Assert.InRange(At("Marker").y, 1, At("Waypoint1").y);
        Host.Wait(2.5f);
        Assert.Equal(At("Level3"), At("Marker"));
        // With visibilityMin 2, stage 3 shows sprite Number2, that is 3 - 2 + 1.
        Assert.Equal("Number" + (3 - counter.visibilityMin + 1), SpriteOf("StageNumber"));
        TapNode("Level4");
        Host.Wait(2);
        // Level4 lies outside the counter's range of 2 to 3, so the counter hides.
        Assert.False(Shown("StageCounter"));

        Click("StartLevelButton");
        Assert.Equal(5, Scene);
        // Starting the level saves the marker's waypoint and stage.
        Assert.Equal((6, 4), (PlayerPrefs.GetInt("LastCompletedWayPoint"), PlayerPrefs.GetInt("LastCompletedStage")));
    }

    [Fact]
    public void TogglesAreSavedAndReadBackAfterARestart()
    {
        Load(Scenes.Menu);
        AudioSource music = SoundManager.instance.musicSource;
        Click("SoundToggle");
        Click("MusicToggle");
        Assert.Equal((0, 0), (PlayerPrefs.GetInt("SoundON"), PlayerPrefs.GetInt("MusicON")));
        // Turning the music toggle off stops the music that is playing.
        Assert.False(music.isPlaying);

        Restart();
        Load(Scenes.Menu);
        // After a restart both toggles read the saved 0 and show the OFF sprite.
        Assert.Equal("ToggleOFF", Named("SoundToggle").GetComponent<Image>().sprite.name);
        Assert.Equal("ToggleOFF", Named("MusicToggle").GetComponent<Image>().sprite.name);
        Click("SoundToggle");
        Click("MusicToggle");
        Assert.Equal((1, 1), (PlayerPrefs.GetInt("SoundON"), PlayerPrefs.GetInt("MusicON")));
        Assert.Equal("ToggleON", Named("SoundToggle").GetComponent<Image>().sprite.name);
        Assert.True(SoundManager.instance.musicSource.isPlaying);
        Assert.Equal(SoundManager.instance.menuMusic, SoundManager.instance.musicSource.clip);
    }

    [Fact]
    public void ResetWipesProgressAndTheLinksAndVersionShow()
    {
        PlayerPrefs.SetInt("GameStartCount", 4);
        Load(Scenes.Launch);
        SavingScript.instance.carrots = 5;
        // Saves carrots and sets startMenuFromMap so the reset has something to wipe.
        SavingScript.instance.Save();
        SavingScript.instance.startMenuFromMap = true;
        Assert.Equal("V " + Application.version, Text("VersionText"));
        string printed = Printed(() => { Click("MailButton"); Click("TwitterButton"); Click("MailMBButton"); Click("VimeoButton"); });
        foreach (string url in new[] { "mailto:contact@studio.example", "http://twitter.com/ExampleDeveloper", "mailto:composer@mail.example", "https://vimeo.com/examplecomposer" })
            Assert.Contains("OpenURL " + url, printed);

        Click("ResetButton");
        Assert.True(Shown("ResetPanel"));
        Click("ResetNoButton");
        Host.Wait(0.5f);
        Assert.False(Shown("ResetPanel"));
        Click("ResetButton");
        Click("ResetYesButton");
        // Reset reloads the launch scene, and one step later it has moved on to the menu with a
        // start count of 1.
        Assert.Equal(Scenes.Launch, Scene);
        Host.Step();
        Assert.Equal((Scenes.Menu, 1), (Scene, PlayerPrefs.GetInt("GameStartCount")));
        Assert.False(PlayerPrefs.HasKey("Carrots") || SavingScript.instance.startMenuFromMap);
        Host.Step();
        Assert.True(Shown("Leaf"));
        SavingScript loaded = SavingScript.instance;
        // The reloaded save starts with 0 carrots and new lists of 55, 9, 55 and 55 entries.
        Assert.Equal((0, 55, 9, 55, 55), (loaded.carrots, loaded.levelsState.Count, loaded.locksState.Count, loaded.keys.Count, loaded.flagAnimState.Count));
    }

    [Theory]
    [InlineData(1)]
    [InlineData(0)]
    public void MusicAndCarrotSoundsPlayOnlyWhenOn(int on)
    {
        PlayerPrefs.SetInt("SoundON", on);
        PlayerPrefs.SetInt("MusicON", on);
        Load(Scenes.Menu);
        SoundManager sound = SoundManager.instance;
        // Each scene must play its own music clip only when the toggles are on: the intro clip in
        // the menu, the menu clip on the map and the level clip in a run.
        Assert.Equal(on == 1, sound.musicSource.isPlaying && sound.musicSource.clip == sound.startAnimMusic);
        Click("PlayButton");
        Assert.Equal(on == 1, sound.musicSource.isPlaying && sound.musicSource.clip == sound.menuMusic);
        Click("StartLevelButton");
        Tap();
        sound = SoundManager.instance;
        Assert.Equal(on == 1, sound.musicSource.isPlaying && sound.musicSource.clip == sound.music);
        Host.Wait(2.2f);
        AudioSource[] sources = { sound.carrotSource1, sound.carrotSource2, sound.carrotSource3 };
        foreach (AudioSource source in sources)
        {
            Assert.Equal(on == 1, source.isPlaying && source.clip == sound.collect_carrot);
            // Each carrot source is stopped after the check, so the next check sees only the sound
            // from the new carrot.
            source.Stop();
        }
        Scenes.Box(Scenes.With<CarrotController>(Scenes.Make("Carrot3", At("Player").x + 20, 8, tag: "Carrot")).gameObject, 6, 6, true);
        Host.Wait(0.5f);
        // A single new carrot plays on the first carrot source only.
        Assert.Equal((on == 1, false), (sources[0].isPlaying, sources[1].isPlaying));

        // With the count at 6 the next launch shows the ad panel, and a new manager's StartMusic
        // in that scene leaves the music stopped whatever the toggles say.
        PlayerPrefs.SetInt("GameStartCount", 6);
        Load(Scenes.Launch);
        sound = Scenes.Make("SoundManager", 0, 0).AddComponent<SoundManager>();
        sound.musicSource = sound.gameObject.AddComponent<AudioSource>();
        sound.music = sound.menuMusic = new AudioClip("music");
        sound.StartMusic();
        Assert.False(sound.musicSource.isPlaying);
    }
}
