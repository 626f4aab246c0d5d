/*
 * Plays level 1 through the test host, one scenario per test: a test loads the level, usually taps
 * to start the run, moves the player with At, advances simulated time with Host.Wait or Host.Step,
 * and then checks scene objects, saved preferences, UI texts and the event lists that the
 * analytics, advert and store classes record. The helpers wrap the shared lookups (player,
 * controller, UI, save singleton) and the repeated sequences of starting, dying at the obstacle
 * and respawning through the rewarded video. Nothing carries between tests, because the base class
 * gives each test its own preferences file and clears the host, so only the order of steps inside
 * a test matters.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Advertisements;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using GameAnalyticsSDK;
using Xunit;

public class LevelTests : GameTest
{
    /// <summary>
    /// These lookups search again on every access, so after a scene reload they return the new
    /// objects rather than stale ones.
    /// </summary>
    static GameObject P => Named("Player");
    static PlayerController Pc => Find<PlayerController>();
    static UI Ui => Find<UI>();
    /// <summary>
    /// Reads the singleton at the moment of access; the save values that tests set before the first
    /// Tap are the ones the run starts with.
    /// </summary>
    static SavingScript Saved => SavingScript.instance;
    static Vector3 Pos => P.transform.position;
    /// <summary>
    /// Teleports the player at depth 0 and leaves its velocity unchanged, so a running player keeps
    /// running from the new spot.
    /// </summary>
    static void At(float x, float y) => P.transform.position = new Vector3(x, y, 0);
    /// <summary>
    /// Unity names instantiated copies "name(Clone)", so this counts spawned instances such as dust
    /// particles and ignores the prefab's own name.
    /// </summary>
    static int Active(string name) => Host.ActiveObjects().Count(g => g.name == name + "(Clone)");
    static Animator Anim(string name) => Named(name).GetComponent<Animator>();

    static void Go()
    {
        // The tap at screen centre is the one that starts the run; later taps in a test act as
        // jumps.
        Load(Scenes.Level1);
        Tap();
    }

    // Runs from checkpoint 2 into the obstacle at 470 and waits for the game-over panel.
    static void Dead()
    {
        Go();
        At(410, 8);
        // The continue tests expect a respawn at x 420, so this start passes a checkpoint on its
        // way to the obstacle; three seconds also leave time for the game-over panel to appear.
        Host.Wait(3);
    }

    static void Die()
    {
        // Unlike Dead, this does not load the level, so the caller must already have a run going.
        At(470, 8);
        Host.Wait(2.1f);
    }

    /// <summary>
    /// This can only show that a tap was ignored while the player stands still; if the player were
    /// already moving, x would change and the assert would fail.
    /// </summary>
    static void TapIgnored()
    {
        float x = Pos.x;
        Tap();
        Host.Wait(0.1f);
        Assert.Equal(x, Pos.x);
    }

    /// <summary>
    /// The object is built inactive, so the caller can set the component's fields before
    /// SetActive(true) runs its start-up code.
    /// </summary>
    static GameObject Add<T>(string name, float x, float y) where T : MonoBehaviour, new()
    {
        GameObject go = Scenes.Make(name, x, y, active: false);
        Scenes.Box(go, 12, 12);
        Scenes.With<T>(go);
        return go;
    }

    /// <summary>
    /// The 0.6 s wait lets the continue panel open before its video button is clicked; what follows
    /// the click depends on Advertisement.result.
    /// </summary>
    static void Respawn()
    {
        Click("ContinueButton");
        Host.Wait(0.6f);
        Click("AdsContinueButton");
    }

    [Fact]
    public void RunJumpDoubleJumpWallSlideAndWallJump()
    {
        Go();
        // Go's tap started the run, so this tap is the first jump and the next one is the double
        // jump.
        Tap();
        Host.Wait(0.2f);
        float first = Pos.y;
        Tap();
        Host.Wait(0.2f);
        Assert.True(Pos.y > first + 20);
        Assert.Equal((1, 1), (Active("jump_dustParticleL_prefab"), Active("doubleJump_dustParticleL_prefab")));
        Host.Wait(1);
        // Within one second the player is back on the floor at y 8.
        Assert.Equal(8, Pos.y, 1);
        // The camera trails the player by at most 10 units and never leads it.
        Assert.InRange(Named("Main Camera").transform.position.x, Pos.x - 10, Pos.x);
        At(1281, 8);
        Tap();
        Host.Wait(0.3f);
        float slide = Pos.y;
        Host.Wait(0.2f);
        // At the wall the player is held at x 1294, and over 0.2 s it slides down 6.6 units.
        Assert.Equal(1294, Pos.x, 1);
        Assert.Equal(slide - 6.6f, Pos.y, 1);
        Assert.True(P.GetComponent<SpriteRenderer>().flipX);
        Tap();
        Host.Wait(0.2f);
        // The wall jump carries the player back left and above the height where the slide began.
        Assert.True(Pos.x < 1285 && Pos.y > slide);
        Assert.Equal((1, 0), (Active("wallJump_dustParticleR_prefab"), Active("doubleJump_dustParticleR_prefab")));
    }

    [Fact]
    public void CarrotsAndKeysAreCountedAndShown()
    {
        Load(Scenes.Level1);
        Saved.carrots = 5;
        Tap();
        Host.Wait(3.5f);
        // The 5 saved carrots plus those picked up during 3.5 s of running give x8, and one key
        // has been collected.
        Assert.Equal(("x8", "x1"), (Text("CarrotCounterText"), Text("KeysCounterText")));
        Assert.False(Shown("Carrot0") || Shown("Key"));
    }

    [Fact]
    public void ASpringLaunchesThePlayer()
    {
        Go();
        At(310, 8);
        Host.Wait(0.5f);
        Assert.True(Pos.y > 100);
        // The spring's Up flag and the spring_jump clip on otherSource are the signs that the
        // launch came from the spring.
        Assert.True(Anim("Spring").GetBool("Up"));
        Assert.Equal("spring_jump", SoundManager.instance.otherSource.clip.name);
    }

    [Fact]
    public void AStompKillsTheEnemyAndBouncesThePlayer()
    {
        Go();
        GameObject enemy = Named("Enemy");
        // The player starts 10 units to the left and above the enemy, then falls onto it.
        At(enemy.transform.position.x - 10, 40);
        Host.Wait(0.3f);
        Assert.Equal("EnemyDied", enemy.tag);
        Assert.True(P.GetComponent<Rigidbody2D>().velocity.y > 0);
        Assert.Equal(1, Saved.killedEnemies);
        Host.Wait(0.5f);
        // Unity's bool conversion is false for a destroyed object, so this checks that the dead
        // enemy was removed after 0.5 s.
        Assert.False(enemy);
        Assert.False(Pc.gameOver);
    }

    [Fact]
    public void AnObstacleKillsAndGameOverShows()
    {
        Dead();
        Assert.Equal("DeadPlayer", P.tag);
        Assert.True(Pc.anim.GetBool("Dead"));
        Assert.Equal(1, Active("deathAnim"));
        Assert.True(Shown("GameOverPanel") && Named("ContinueButton").GetComponent<Button>().interactable);
        // Single fails if more than one analytics event was sent, so dying must report exactly one
        // failure.
        Assert.Equal("Fail level 1 0", GameAnalytics.events.Single());
    }

    [Fact]
    public void ContinueFromACheckpointWithARewardedVideo()
    {
        Dead();
        Click("ContinueButton");
        Host.Wait(0.6f);
        Assert.False(Shown("GameOverPanel"));
        // Continuing with carrots costs 10, and with no saved carrots that button stays disabled.
        Assert.Equal("x10", Text("CarrotsToContinueText"));
        Assert.False(Named("CarrotsContinueButton").GetComponent<Button>().interactable);
        Click("AdsContinueButton");
        Assert.Equal("rewardedVideo", Advertisement.shown.Single());
        // The video respawns the player at the checkpoint, x 420, and waits for a new start tap.
        Assert.Equal((420, 8), (Pos.x, Pos.y));
        Assert.True(Shown("TapToStartText"));
        // The one-second wait is needed because start taps are ignored for a second after a
        // respawn.
        Host.Wait(1);
        Tap();
        Host.Wait(0.2f);
        Assert.True(Pos.x > 425);
    }

    [Fact]
    public void ThePortalFinishesTheLevel()
    {
        Go();
        // Picks up the key near x 150 so that the end panel unlocks exactly one key.
        At(150, 8);
        Host.Step(2);
        At(1030, 8);
        Host.Wait(0.5f);
        Assert.Equal(1, PlayerPrefs.GetInt("LevelsState1"));
        Assert.Equal(100, Social.progress["ACHIEVEMENT_ID_1"]);
        Host.Wait(1.5f);
        // Only EndKey1 is unlocked, matching the single key collected.
        Assert.True(Shown("EndLevelPanel") && Anim("EndKey1").GetBool("unlock") && !Anim("EndKey2").GetBool("unlock"));
        Click("NextLevelButton");
        Assert.Equal(Scenes.Menu, SceneManager.GetActiveScene().buildIndex);
        Assert.Equal(1, PlayerPrefs.GetInt("Keys1"));
        // Last is used because the earlier level events are recorded in the same list.
        Assert.Equal("Complete level 1 0", GameAnalytics.events.Last());
    }

    [Fact]
    public void PauseStopsThePlayerAndResumeBringsBackTapToStart()
    {
        Go();
        Click("PauseButton");
        float x = Pos.x;
        Host.Wait(1);
        // While paused, one second of simulated time leaves x unchanged.
        Assert.Equal(x, Pos.x);
        Assert.True(Shown("PausePanel"));
        Click("ResumeButton");
        Host.Wait(0.8f);
        Assert.True(!Shown("PausePanel") && Shown("TapToStartText"));
        Tap();
        // An application pause during the run opens the same pause panel as the button.
        Host.ApplicationPause(true);
        Assert.True(Shown("PausePanel"));
    }

    [Fact]
    public void TheUnlimitedPanelOpensAndTheUnpaidStoreChangesNothing()
    {
        Dead();
        Click("UnlimitedButton");
        Assert.True(Shown("UnlimitedPanel") && Shown("BestOfferText") && !Shown("UnlimitedButton"));
        // Until the store reports a price, the price text stays empty, and a purchase that is
        // never approved leaves unlimitedContinue at 0.
        Assert.Equal("", Text("PriceText"));
        Click("BuyButton");
        Assert.Equal(0, Saved.unlimitedContinue);
        Click("CloseUnlimitedButton");
        Host.Wait(1);
        Assert.True(!Shown("UnlimitedPanel") && Shown("UnlimitedButton") && !Shown("FreeText"));
    }

    [Fact]
    public void ATutorialStopsThePlayerUntilItsSignIsTapped()
    {
        Go();
        Host.Wait(4.2f);
        float x = Pos.x;
        Host.Wait(0.5f);
        // After about 4.2 s of running the first tutorial sign stops the player; x staying the
        // same over 0.5 s confirms the stop.
        Assert.True(Shown("TutorialWindow1") && Pos.x == x);
        Tap();
        Host.Wait(0.5f);
        Assert.True(!Shown("TutorialWindow1") && Shown("TapToStartText"));
        Tap();
        Host.Wait(0.2f);
        Assert.True(Pos.x > x);
    }

    [Fact]
    public void ALeverMovesItsPlatform()
    {
        Go();
        At(700, 8);
        Host.Wait(1.5f);
        Assert.True(Anim("Lever").GetBool("State"));
        // Pulling the lever moves the platform to y 30; the unlimited test shows it starts at 60.
        Assert.Equal(30, Named("Platform").transform.position.y);
    }

    [Fact]
    public void ASandTileCollapsesAndComesBackOnEachContinue()
    {
        Go();
        At(640, 8);
        // Ten steps at x 640 register the checkpoint where these continues respawn.
        Host.Step(10);
        for (int n = 0; n < 2; n++)
        {
            // The player is dropped onto the sand tile; after a second the tile is gone and the
            // player has reached the floor at y 8.
            At(940, 60);
            Host.Wait(1);
            Assert.False(Shown("SandTile"));
            Assert.Equal(8, Pos.y, 1);
            Die();
            Respawn();
            // Each continue restores the tile, and the second loop checks that this happens again
            // and not only once.
            Assert.True(Shown("SandTile"));
        }
    }

    [Fact]
    public void TheStartTapIsIgnoredWhilePausedInACutsceneAfterGameOverAndForASecondAfterARespawn()
    {
        Go();
        Click("PauseButton");
        TapIgnored();
        Click("ResumeButton");
        Host.Wait(0.8f);
        // Places the player at the first tutorial sign, so the next tap has to pass through a
        // cutscene.
        At(230, 8);
        Tap();
        Host.Wait(0.3f);
        TapIgnored();
        At(410, 8);
        Tap();
        Host.Wait(3);
        // Three seconds after reaching 410, the player has died at the obstacle, so this tap falls
        // on the game-over state.
        TapIgnored();
        Respawn();
        TapIgnored();
        // A tap 0.9 s after the respawn, added to the 0.1 s inside TapIgnored, lands after the
        // one-second block and starts the run.
        Host.Wait(0.9f);
        Tap();
        Host.Wait(0.1f);
        Assert.True(Pos.x > 420);
    }

    [Fact]
    public void OneDoubleJumpAndAtAWallAGroundJumpAndATurn()
    {
        Go();
        Tap();
        Host.Wait(0.2f);
        // The second tap double-jumps, and the third and fourth must not jump again, so exactly
        // one double-jump dust is counted.
        Tap();
        Tap();
        Host.Wait(0.1f);
        Tap();
        Assert.Equal(1, Active("doubleJump_dustParticleL_prefab"));
        Host.Wait(1);
        At(1294, 8);
        Host.Step(3);
        // Three steps against the wall at 1294 turn the player back to the left.
        Assert.True(Pos.x < 1294);
        Tap();
        // A tap on the ground next to a wall makes an ordinary jump, so it raises jump dust and no
        // wall-jump dust.
        Assert.Equal((1, 0), (Active("jump_dustParticleR_prefab"), Active("wallJump_dustParticleR_prefab")));
    }

    [Fact]
    public void ACarrotCountsOnceAndNotAfterGameOverAndAKeyOnce()
    {
        Go();
        // The player passes back and forth over the same carrot and key spots, and each may count
        // only once.
        foreach (float x in new float[] { 90, 70, 90, 150, 130, 150 })
        {
            At(x, 8);
            Host.Step(2);
        }
        At(470, 8);
        Host.Step();
        // After dying at 470, touching the spot at 105 collects nothing, which the still-visible
        // Carrot1 confirms.
        At(105, 8);
        Host.Step(2);
        Assert.Equal(("x1", "x1"), (Text("CarrotCounterText"), Text("KeysCounterText")));
        Assert.True(Shown("Carrot1"));
    }

    [Fact]
    public void ASpringLaunchesOnlyFromTwoUnitsAboveAndNotDuringAWallSlide()
    {
        Go();
        // With the spring at y 7, only one unit below the player's 8, the player does not launch
        // and stays on the floor.
        Named("Spring").transform.position = new Vector3(330, 7, 0);
        At(310, 8);
        Host.Wait(0.5f);
        Assert.Equal(8, Pos.y, 1);
        // The spring is moved under the wall-slide spot; a player sliding onto it is not launched.
        Named("Spring").transform.position = new Vector3(1296, 0, 0);
        At(1281, 8);
        Tap();
        Host.Wait(1.5f);
        Assert.False(Anim("Spring").GetBool("Up"));
        Assert.Equal(8, Pos.y, 1);
    }

    [Fact]
    public void AStompNeedsAFallFromTwelveAboveAndASideTouchKillsThePlayer()
    {
        Go();
        GameObject enemy = Named("Enemy");
        At(enemy.transform.position.x, 22);
        // The player starts 22 units up but moves upward, so no stomp can happen and the enemy
        // keeps its tag.
        P.GetComponent<Rigidbody2D>().velocity = new Vector2(0, 100);
        Host.Step(2);
        Assert.Equal("Enemy", enemy.tag);
        // Touching the enemy from the side at x minus 13 kills the player and leaves the enemy
        // alive.
        At(enemy.transform.position.x - 13, 8);
        Host.Step(3);
        Assert.True(Pc.anim.GetBool("Dead"));
        Assert.Equal("Enemy", enemy.tag);
    }

    [Fact]
    public void EnemiesTurnAtAWallAndAtAnEdge()
    {
        Load(Scenes.Level1);
        // A floor ledge around x 200 gives the second copy an edge to turn at; the first copy,
        // placed at -70, meets a wall.
        Scenes.Box(Scenes.Make("Ledge", 200, 50, tag: "Floor"), 40, 10);
        GameObject walled = Object.Instantiate(Named("Enemy"), new Vector3(-70, 6, 0), Quaternion.identity);
        GameObject edged = Object.Instantiate(Named("Enemy"), new Vector3(200, 61, 0), Quaternion.identity);
        Host.Wait(1.5f);
        // A localScale.x of -1 means the enemy has turned around.
        Assert.Equal((-1, -1), (walled.transform.localScale.x, edged.transform.localScale.x));
        Host.Wait(2);
        // After turning, the edged enemy stays on the ledge's span, 180 to 220, and the walled one
        // moves away from the wall.
        Assert.InRange(edged.transform.position.x, 180, 220);
        Assert.True(walled.transform.position.x > -60);
    }

    [Fact]
    public void Enemy2sLegFollowsThePlayersSideAndKicksWhileTouched()
    {
        Load(Scenes.Level1);
        GameObject leg = Scenes.Make("Leg", 15, 8);
        Scenes.Box(leg, 20, 8, true);
        BoxCollider2D box = leg.GetComponent<BoxCollider2D>();
        Scenes.With<Enemy2LegController>(leg);
        Host.Step();
        // The box offset and Legstate are read after a single step, for the player's start
        // position and facing.
        Assert.Equal((-13f, true), (box.offset.x, Anim("Leg").GetBool("Legstate")));
        // With the player facing left at x -40, the offset moves to the other side at +13 and the
        // kick stops.
        Pc.faceRight = false;
        At(-40, 8);
        Host.Wait(0.1f);
        Assert.Equal((13f, false), (box.offset.x, Anim("Leg").GetBool("Legstate")));
    }

    [Theory]
    [InlineData(0, "EnemyDied", false)]
    [InlineData(0.5f, "Obstacle", true)]
    public void Enemy3KillsWhileItsSpikesAreUpAndDiesWhileTheyAreDown(float delay, string tag, bool dead)
    {
        Load(Scenes.Level1);
        GameObject e = Add<Enemy3Controller>("Enemy3", 60, 6);
        Enemy3Controller spikes = e.GetComponent<Enemy3Controller>();
        // The two checkers are placed on the enemy itself, so the player is always within reach of
        // them; spikesTimer 1 sets the spike cycle.
        spikes.spikesTimer = 1;
        spikes.playerCheckerL = spikes.playerCheckerR = Scenes.Make("Checker", 60, 6, e.transform);
        e.SetActive(true);
        // With no delay, the player's jump lands while the spikes are down and the enemy dies;
        // after 0.5 s the spikes are up, the enemy keeps its Obstacle tag and the player dies.
        Host.Wait(delay);
        Tap();
        Host.Wait(0.9f);
        Assert.Equal(tag, e.tag);
        Assert.Equal(dead, Pc.anim.GetBool("Dead"));
    }

    [Fact]
    public void BarrelsHangThroughTwoPausesAndFallAgainAfter()
    {
        Go();
        GameObject barrel = Add<barrelController>("Barrel", 300, 150);
        Scenes.Body(barrel, 20);
        barrel.AddComponent<CircleCollider2D>();
        barrel.SetActive(true);
        Host.Wait(0.3f);
        Click("PauseButton");
        // The pause button and the application pause are stacked, and the barrel must stay at the
        // same height through both.
        Host.ApplicationPause(true);
        float y = barrel.transform.position.y;
        Host.Wait(1);
        Assert.Equal(y, barrel.transform.position.y);
        Click("ResumeButton");
        Host.Wait(0.8f);
        Tap();
        // Once the run restarts, the barrel falls again at the first tap.
        Assert.True(barrel.transform.position.y < y - 1);
    }

    [Fact]
    public void BeforeACheckpointContinueIsDisabledAndAfterGameOverPauseDoesNothing()
    {
        Go();
        Die();
        // No checkpoint has been reached yet, so the continue button is disabled.
        Assert.False(Named("ContinueButton").GetComponent<Button>().interactable);
        // After game over the pause button must not open the pause panel.
        Click("PauseButton");
        Assert.False(Shown("PausePanel"));
    }

    [Fact]
    public void CarrotsPayInRunCarrotsFirstThenSavedOnesAndNothingWhenShort()
    {
        Load(Scenes.Level1);
        // An extra carrot is added on the run's path, so carrots picked up during the run are part
        // of the payment.
        Object.Instantiate(Named("Carrot0"), new Vector3(135, 8, 0), Quaternion.identity);
        Saved.carrots = 20;
        Tap();
        Host.Wait(2.5f);
        for (int paid = 0; paid < 2; paid++)
        {
            Die();
            Click("ContinueButton");
            Host.Wait(0.6f);
            Click("CarrotsContinueButton");
            // Each paid continue respawns the player at the checkpoint at x 40.
            Assert.Equal(40, Pos.x);
        }
        // At 10 carrots per continue, the two continues cost 20; carrots from the run are spent
        // first, so none are left from the run and the 20 saved ones drop to 4.
        Assert.Equal((0, 4), (Ui.carrotsCollected, Saved.carrots));
        Die();
        Click("ContinueButton");
        Host.Wait(0.6f);
        // The method is called directly because the button is disabled; with only 4 carrots it
        // spends nothing and the player stays dead.
        Ui.Continue_Carrots();
        Assert.Equal(4, Saved.carrots);
        Assert.True(Shown("ContinuePanel") && Pc.gameOver);
    }

    [Theory]
    [InlineData(ShowResult.Skipped)]
    [InlineData(ShowResult.Failed)]
    public void ASkippedOrFailedVideoLeavesTheContinuePanel(ShowResult result)
    {
        Dead();
        Advertisement.result = result;
        Respawn();
        Host.Wait(1);
        // A skipped or failed video leaves the continue panel open and the player dead.
        Assert.True(Shown("ContinuePanel") && Pc.anim.GetBool("Dead"));
    }

    [Fact]
    public void ClosingTheContinuePanelShowsGameOverAgain()
    {
        Dead();
        Click("ContinueButton");
        Host.Wait(0.6f);
        Click("CloseContinueButton");
        Host.Wait(0.6f);
        Assert.True(Shown("GameOverPanel") && !Shown("ContinuePanel"));
        // By this point exactly two analytics events have been recorded.
        Assert.Equal(2, GameAnalytics.events.Count);
    }

    [Fact]
    public void UnlimitedContinueRespawnsAtOnceAndRestoresOnlyChangedLeversAndSandTiles()
    {
        Load(Scenes.Level1);
        Saved.unlimitedContinue = 1;
        Tap();
        At(640, 8);
        Host.Step(10);
        // A blocked lever ignores the player, so its state stays unchanged before the first
        // continue.
        Named("Lever").GetComponent<LeverController>().blocked = true;
        At(720, 8);
        Host.Step(2);
        Assert.False(Anim("Lever").GetBool("State"));
        Die();
        Click("ContinueButton");
        Host.Wait(1);
        // With unlimited continues the player respawns with no ad at the checkpoint at 650, and
        // the platform stays at its start height of 60.
        Assert.Equal((650, 60), (Pos.x, Named("Platform").transform.position.y));
        Named("Lever").GetComponent<LeverController>().blocked = false;
        At(720, 8);
        Host.Step(2);
        // The second pass changes both the lever and the sand tile, and the next continue puts
        // both back.
        At(950, 52);
        Host.Wait(1);
        Die();
        Click("ContinueButton");
        Host.Wait(1);
        Assert.Equal(650, Pos.x);
        Assert.False(Anim("Lever").GetBool("State"));
        Assert.Equal(60, Named("Platform").transform.position.y);
        Assert.True(Shown("SandTile"));
    }

    [Theory]
    [InlineData(1, 0, 0)]
    [InlineData(3, 0, 1)]
    [InlineData(3, 1, 0)]
    public void NextLevelKeepsTheBestKeysAddsCarrotsAndShowsTheAdPastScene2WithoutUnlimited(int scene, int unlimited, int ads)
    {
        Load(Scenes.Level1);
        // Setting sceneNumber makes this level count as the given scene for keys and for the
        // advert rule.
        Find<PortalController>().sceneNumber = scene;
        Saved.unlimitedContinue = unlimited;
        Saved.keys[scene] = 2;
        Saved.carrots = 5;
        Tap();
        Host.Wait(2.6f);
        At(1030, 8);
        Host.Wait(1.5f);
        Click("NextLevelButton");
        Assert.Equal(ads, Advertisement.shown.Count);
        // The stored 2 keys beat the 1 collected, so 2 is kept; the 5 saved carrots plus 3
        // collected give 8.
        Assert.Equal((2, 8), (PlayerPrefs.GetInt("Keys" + scene), PlayerPrefs.GetInt("Carrots")));
    }

    [Fact]
    public void RestartReloadsTheLevelWithItsCarrotsSavedAndBackToMapOpensTheMap()
    {
        Go();
        Host.Wait(2.2f);
        Click("PauseButton");
        Click("RestartButton");
        // Restart reloads the level and saves the 3 carrots picked up during the first 2.2 s.
        Assert.Equal((Scenes.Level1, 3), (SceneManager.GetActiveScene().buildIndex, PlayerPrefs.GetInt("Carrots")));
        Assert.Equal(0, Pos.x);
        Tap();
        Click("PauseButton");
        Click("MapButton");
        Assert.Equal(Scenes.Menu, SceneManager.GetActiveScene().buildIndex);
        // Leaving through the map button sets the flag that opens the menu on the map.
        Assert.True(Saved.startMenuFromMap);
    }

    [Fact]
    public void TheUnlimitedPanelOpensOnceUntilHiddenAndAnApprovedPurchaseSetsUnlimited()
    {
        Dead();
        Click("UnlimitedButton");
        SoundManager.instance.otherSource.Stop();
        // A second show while the panel is open must not play its sound again, so otherSource
        // stays stopped.
        Ui.UnlimitedIAPPanelShow();
        Assert.False(SoundManager.instance.otherSource.isPlaying);
        UnityPurchasing.approvePurchases = true;
        Click("BuyButton");
        // An approved purchase writes UnlimitedContinue, and once the panel closes the unlimited
        // button stays hidden.
        Assert.Equal(1, PlayerPrefs.GetInt("UnlimitedContinue"));
        Assert.True(Shown("FreeText"));
        Click("CloseUnlimitedButton");
        Host.Wait(1);
        Assert.False(Shown("UnlimitedButton"));
    }

    [Fact]
    public void EachTutorialWindowOpensOnce()
    {
        Go();
        Pc.TutorialStop(2);
        Click("TutorialExitButton");
        Host.Wait(0.5f);
        // A window that has been closed once is not shown again by a second TutorialStop call.
        Pc.TutorialStop(2);
        Assert.False(Shown("TutorialWindow2"));
        for (int n = 1; n <= 2; n++)
        {
            At(230, 8);
            Tap();
            Host.Wait(0.3f);
            // The first window opens only on the first pass over the sign at 230.
            Assert.Equal(n == 1, Shown("TutorialWindow1"));
            Tap();
            Host.Wait(0.5f);
        }
    }
}
