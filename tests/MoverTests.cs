/*
 * Runs the level and menu scenes through simulated time and checks how their moving objects
 * behave: triggers, spinners, pushed bodies, menu animations and achievement reports. Each test
 * loads a scene and adds or tunes components. It taps to start where play needs it. It then
 * advances time with Host.Wait or Host.Step before asserting positions, visibility, counters or
 * entries in Social.progress. Pushed is the shared builder for the objects the level-mover test
 * pushes around.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class MoverTests : GameTest
{
    static Transform P => Named("Player").transform;

    /// <summary>
    /// Builds a named object at height 8 with Body(go, 0) and a 2-wide box of the given height,
    /// passing true as the box's last argument.
    /// </summary>
    static GameObject Pushed(string name, float x, float height)
    {
        GameObject go = Scenes.Make(name, x, 8);
        Scenes.Body(go, 0);
        Scenes.Box(go, 2, height, true);
        return go;
    }

    [Fact]
    public void TriggerFiresOncePerEntryAndAgainAfterThePlayerLeft()
    {
        Load(Scenes.Level1);
        Named("Player").AddComponent<CircleCollider2D>().radius = 6;
        int fired = 0;
        BossTests.Trigger(60, () => fired++);
        Tap();
        Host.Wait(1.5f);
        Assert.Equal(1, fired);
        // Moving the player away and waiting again must raise the count to 2, so the trigger
        // counts a new entry rather than firing only once per scene.
        P.position = new Vector3(40, 8, 0);
        Host.Wait(1);
        Assert.Equal(2, fired);
    }

    [Fact]
    public void LevelMoversSpinStepPushAndCount()
    {
        Load(Scenes.Level1);
        Transform spin = Scenes.Make("Circle", 0, 50).AddComponent<CircleRotation>().transform;
        spin.GetComponent<CircleRotation>().speed = 90;
        GameObject rainbow = Pushed("Rainbow", 0, 4);
        rainbow.AddComponent<Rainbow>().speed = 1;
        Scenes.Box(Scenes.Make("FishDestroyer", 100, 20, tag: "FishDestroyer"), 4, 40, true);
        Transform leaf = Pushed("Leaf", 30, 20).transform;
        leaf.gameObject.AddComponent<LeafChildScript>().force = 600;
        Transform rope = Pushed("Rope", 40, 20).transform;
        rope.gameObject.AddComponent<RopeChildScript>().force = 60;
        Scenes.Make("FPS", 0, 0).AddComponent<FPSCounter>();
        Host.Wait(1);
        // At speed 90 for one second, up turns from (0, 1) to (-1, 0), so up.x is -1 to three
        // decimals.
        Assert.Equal(-1, spin.up.x, 3);
        Assert.Equal(60, rainbow.transform.position.x, 3);
        Tap();
        Click("PauseButton");
        float x = rainbow.transform.position.x;
        Host.Wait(1);
        // Exact equality: while paused the rainbow must not move at all.
        Assert.Equal(x, rainbow.transform.position.x);
        Click("ResumeButton");
        Host.Wait(1);
        Tap();
        Host.Wait(1.5f);
        // By now the rainbow has had time to reach the FishDestroyer box at x 100, and the test
        // expects it deactivated.
        Assert.False(rainbow.activeSelf);
        Assert.True(leaf.position.y > 10);
        Assert.True(rope.position.x > 42);
        // 1/60 s is 16.7 ms, so the counter is expected to report a 60 fps frame time.
        Assert.Equal("16.7 ms (60 fps)", GUI.lastLabel);
    }

    [Fact]
    public void MenuMoversRiseHideSparkleAndZoom()
    {
        Load(Scenes.Menu);
        SavingScript save = SavingScript.instance;
        (save.levelsState[1], save.lastCompletedStage) = (1, 1);
        Host.Wait(1);
        Assert.Equal(-50, Named("Leaf").transform.position.y, 0);
        Assert.True(Shown("InfoHand"));
        Click("PlayButton");
        Assert.False(Shown("Leaf"));
        Host.Wait(1);
        Assert.False(Shown("InfoHand"));
        Host.Wait(0.15f);
        FlagSparkleController spark = Find<FlagSparkleController>();
        Host.Wait(0.5f);
        // The sparkle must still exist about 0.65 s after creation and be gone by 0.75 s; the null
        // checks use Unity's comparison, which is true for destroyed objects.
        Assert.True(spark != null);
        Host.Wait(0.1f);
        Assert.True(spark == null);
        Click("ResetButton");
        Click("ResetNoButton");
        Host.Wait(0.5f);
        Click("ResetButton");
        Host.Wait(1);
        Assert.True(Shown("ZoomingCircle"));
        Click("ResetNoButton");
        Host.Wait(0.8f);
        Assert.False(Shown("ZoomingCircle"));
    }

    [Theory]
    [InlineData(1, "ACHIEVEMENT_ID_1")]
    [InlineData(11, "ACHIEVEMENT_ID_2")]
    [InlineData(22, "ACHIEVEMENT_ID_3")]
    [InlineData(32, "ACHIEVEMENT_ID_2")]
    [InlineData(43, "ACHIEVEMENT_ID_4")]
    [InlineData(5, null)]
    public void PortalReportsItsLevelsAchievement(int level, string id)
    {
        Load(Scenes.Level1);
        Find<PortalController>().sceneNumber = level;
        Tap();
        P.position = new Vector3(1040, 8, 0);
        Host.Wait(0.5f);
        // SingleOrDefault also asserts that at most one achievement was reported; level 5 must
        // report none, so the key is null.
        Assert.Equal(id, Social.progress.Keys.SingleOrDefault());
        Assert.All(Social.progress.Values, v => Assert.Equal(100, v));
    }

    [Theory]
    [InlineData(2, false)]
    [InlineData(1, true)]
    public void StompReportsTheEnemiesAchievementOnlyAtItsCount(int toGo, bool reported)
    {
        Load(Scenes.Level1);
        AchivementsManager manager = AchivementsManager.instance;
        // The stomp should add one kill, so toGo 1 lands exactly on enemiesToKill and only then
        // reports 100.
        SavingScript.instance.killedEnemies = manager.enemiesToKill - toGo;
        Tap();
        P.position = Named("Enemy").transform.position + new Vector3(0, 15, 0);
        Host.Step(3);
        Assert.Equal(manager.enemiesToKill - toGo + 1, SavingScript.instance.killedEnemies);
        Assert.Equal(reported, Social.progress.TryGetValue(manager.enemiesAchievementId, out double p) && p == 100);
    }
}
