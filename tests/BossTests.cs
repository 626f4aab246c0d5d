/*
 * Drives the boss scenes of level 1 through the test host. Each test loads the level, builds the
 * boss and its props as plain objects with boxes and bodies, and runs simulated time with
 * Host.Wait and Host.Step. It then asserts on positions, animator flags, the camera and which
 * objects are shown. The Boss, Boss3 and Spawner helpers each begin by loading the level, so a
 * test calls only one of them.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using Xunit;

public class BossTests : GameTest
{
    static Transform P => Named("Player").transform;
    static CameraMovement Cam => Find<CameraMovement>();
    /// <summary>
    /// The object is made inactive so the components added and fields set next are in place before
    /// it is switched on with SetActive(true).
    /// </summary>
    static GameObject Off(string name, float x, float y, string tag = "Untagged") => Scenes.Make(name, x, y, tag: tag, active: false);

    /// <summary>
    /// Builds a 4 by 40 box at height 20 that calls the given action; the UnityEvent is replaced
    /// first so that call is its only listener.
    /// </summary>
    internal static UniversalTriggerController Trigger(float x, UnityAction call)
    {
        UniversalTriggerController t = Scenes.Make("Trigger", x, 20).AddComponent<UniversalTriggerController>();
        Scenes.Box(t.gameObject, 4, 40, true);
        t.methods = new UnityEvent();
        t.methods.AddListener(call);
        return t;
    }

    static BossController Boss(float stopX)
    {
        Load(Scenes.Level1);
        // The boss starts 80 units left of the origin, and the BossStop box is 4 by 40, tagged
        // BossStop and centred at stopX.
        GameObject go = Off("Boss", -80, 16, "Enemy");
        Scenes.Body(go, 0, true);
        Scenes.Box(go, 20, 30);
        BossController boss = go.AddComponent<BossController>();
        boss.player = Named("Player");
        boss.runSpeed = 30;
        boss.textBox = Off("TextBox", 0, 0);
        Scenes.Box(Scenes.Make("BossStop", stopX, 20, tag: "BossStop"), 4, 40, true);
        go.SetActive(true);
        return boss;
    }

    [Fact]
    public void BossChasesFromTheStartToThePlayersDeath()
    {
        Transform boss = Boss(2000).transform;
        // Nothing moves before the tap, so a second in, the boss is still at its start.
        Host.Wait(1);
        Assert.Equal(-80, boss.position.x);
        Tap();
        Host.Wait(2);
        // The boss trails the player by 80 units; precision 0 makes xUnit round both values to
        // whole units before comparing.
        Assert.Equal(P.position.x - 80, boss.position.x, 0);
        Host.Wait(7); // the tutorial stops the player at 250, where the boss catches it
        Assert.True(Shown("GameOverPanel"));
        float x = boss.position.x;
        Host.Wait(1);
        // Once the game is over, the boss holds its x, again to whole units.
        Assert.Equal(x, boss.position.x, 0);
    }

    [Fact]
    public void BossStopHaltsTheBossThenFreezesTheCameraAndShowsTheTextBox()
    {
        Transform boss = Boss(60).transform;
        Tap();
        // With the stop at 60, the text box appears between 2.4 and 2.7 seconds after the tap, and
        // from then on the camera holds still.
        Host.Wait(2.4f);
        Assert.False(Shown("TextBox"));
        Host.Wait(0.3f);
        Assert.True(Shown("TextBox"));
        Vector3 cam = Camera.main.transform.position;
        Host.Wait(1);
        Assert.Equal(cam, Camera.main.transform.position);
        Assert.InRange(boss.position.x, 40, 75);
    }

    static Boss3Controller Boss3(bool lockedIn)
    {
        Load(Scenes.Level1);
        GameObject go = Off("Boss3", 1230, 14, "Enemy");
        Scenes.Body(go, 80);
        Scenes.Box(go, 24, 28);
        Boss3Controller boss = Scenes.With<Boss3Controller>(go);
        boss.setRunSpeed = 20;
        boss.raycastsLenght = 4;
        Scenes.Checker(go, "MPlayer", "Boss3", 0, 16, 24, 4);
        Scenes.Checker(go, "Floor", "Boss3", -13, 0, 2, 20);
        MovingPlatformController doors = Scenes.Make("Doors", 1140, 20, tag: "Floor").AddComponent<MovingPlatformController>();
        Scenes.Box(doors.gameObject, 4, 40);
        // The doors rise from y 20 to 80 at speed 30, a 60-unit move that takes 2 seconds once
        // started.
        doors.endPosition = new Vector2(1140, 80);
        doors.speed = 30;
        LeverController lever = Scenes.With<LeverController>(Scenes.Make("Boss3Lever", 1000, 8));
        Scenes.Box(lever.gameObject, 6, 16, true);
        lever.movingPlatformController = Scenes.Make("Bridge", 1000, 60).AddComponent<MovingPlatformController>();
        (boss.lever, boss.doors) = (lever.gameObject, doors.gameObject);
        // The 160-wide BossLocked box at 1225 spans 1145 to 1305 and so encloses the 24-wide boss
        // at 1230.
        if (lockedIn)
            Scenes.Box(Scenes.Make("Pen", 1225, 20, tag: "BossLocked"), 160, 40, true);
        go.SetActive(true);
        Host.Step();
        return boss;
    }

    [Fact]
    public void LeverPulledWhileBoss3IsLockedInOpensTheDoorsOnceAndResetsTheCamera()
    {
        Boss3(true);
        (Cam.zoom1, Cam.zoom2) = (75, 140);
        Cam.ChangePositionBoss3();
        Transform doors = Named("Doors").transform;
        // Puts the player on the lever for one step and then away at 850, so each call is a
        // separate touch.
        void Pull()
        {
            P.position = new Vector3(1000, 8, 0);
            Host.Step();
            P.position = new Vector3(850, 8, 0);
        }
        Pull();
        // After the first pull, the doors start rising only after a delay between 0.75 and 0.85
        // seconds.
        Host.Wait(0.75f);
        Assert.Equal(20, doors.position.y);
        Host.Wait(0.1f);
        Assert.True(doors.position.y > 20);
        // A second pull leaves the lever's State on, and the last check shows the doors still end
        // at the top.
        Pull();
        Assert.True(Named("Boss3Lever").GetComponent<Animator>().GetBool("State"));
        Host.Wait(0.65f);
        // The camera is zoomed out to zoom2 (140) 0.65 seconds after the second pull and is back
        // at zoom1 (75) 1.2 seconds later; precision 2 compares to two decimals.
        Assert.Equal(140, Camera.main.orthographicSize, 2);
        Host.Wait(1.2f);
        Assert.Equal(75, Camera.main.orthographicSize, 2);
        Assert.True(Camera.main.transform.position.x > 600);
        Host.Wait(1);
        // About 3.7 seconds after the first pull, the doors have finished their 2-second rise to
        // 80.
        Assert.Equal(80, doors.position.y);
    }

    /// <summary>
    /// The cases bracket Boss3's sight: the player must be to its left, between about 30 and 150
    /// units away, and within about 16.5 units up or down. Cases out of sight expect neither flag.
    /// </summary>
    [Theory]
    [InlineData(-31, 0, true)]
    [InlineData(-29, 0, false)]
    [InlineData(31, 0, false)]
    [InlineData(-149, 15, true)]
    [InlineData(-151, 0, false)]
    [InlineData(-40, 16.5f, false)]
    [InlineData(-40, -16.5f, false)]
    public void Boss3TurnsAngryWithThePlayerInSightAndCalmsThreeSecondsLater(float dx, float dy, bool angry)
    {
        Animator anim = Boss3(true).GetComponent<Animator>();
        P.position = Named("Boss3").transform.position + new Vector3(dx, dy, 0);
        Host.Step(2);
        Assert.Equal(angry, anim.GetBool("GetAngry"));
        // Moving the player far to the left ends the sighting, and GetCalm follows between 2.9 and
        // 3.1 seconds later.
        P.position = new Vector3(600, 8, 0);
        Host.Wait(2.9f);
        Assert.False(anim.GetBool("GetCalm"));
        Host.Wait(0.2f);
        Assert.Equal(angry, anim.GetBool("GetCalm"));
    }

    [Theory]
    [InlineData(false, false, true)]
    [InlineData(true, false, false)]
    [InlineData(false, true, false)]
    public void CalmWallTurnsBoss3OnlyWhileCalmAndNotLockedIn(bool angry, bool lockedIn, bool turns)
    {
        Transform boss = Boss3(lockedIn).transform;
        // The wall stands 20 units left of the boss at 1230; in the angry case the player, 140
        // units to the left, is in sight.
        Scenes.Box(Scenes.Make("CalmWall", 1210, 20, tag: "CalmWall"), 4, 40, true);
        if (angry)
            P.position = boss.position + new Vector3(-140, 0, 0);
        Host.Wait(0.5f);
        // A localScale.x of -1 means the boss turned at the wall, and 1 means it kept its way.
        Assert.Equal(turns ? -1 : 1, boss.localScale.x);
    }

    [Fact]
    public void Boss3DiesToAStomp()
    {
        Boss3Controller boss = Boss3(false);
        // With the player 24 units above the boss's centre, the boss gets Die, the player is
        // pushed up, and the boss is gone within half a second.
        P.position = boss.transform.position + new Vector3(0, 24, 0);
        float y = P.position.y;
        Host.Step(2);
        Assert.True(boss.GetComponent<Animator>().GetBool("Die"));
        Assert.True(P.position.y > y);
        Host.Wait(0.5f);
        Assert.False(Shown("Boss3"));
    }

    static BarrelsInstantiate Spawner()
    {
        Load(Scenes.Level1);
        GameObject stack = Scenes.Make("BarrelsStack", 1250, 100);
        stack.AddComponent<Animator>();
        BarrelsInstantiate spawner = stack.AddComponent<BarrelsInstantiate>();
        (spawner.spawning, spawner.interval) = (true, 1);
        // The barrel prefab sits under an inactive Prefabs object, so it does not run or count as
        // a barrel itself.
        spawner.barrel = Scenes.Make("Barrel", 0, 0, Scenes.Make("Prefabs", 0, 0, active: false).transform);
        return spawner;
    }

    /// <summary>
    /// Counts only active clones, so a barrel that is switched off is not counted.
    /// </summary>
    static int Barrels() => Host.ActiveObjects().Count(g => g.name == "Barrel(Clone)");

    [Fact]
    public void Boss4CutsceneStopsPlayerAndBarrelsThenGivesControlBack()
    {
        BarrelsInstantiate spawner = Spawner();
        GameObject go = Off("Boss4", 1250, 30);
        Boss4Controller boss = Scenes.With<Boss4Controller>(go);
        (boss.wire, boss.barrelsStack, boss.smoke) = (Scenes.Make("Wire", 1200, 60), spawner.gameObject, Off("Smoke", 1250, 30));
        boss.wire.AddComponent<Animator>();
        go.SetActive(true);
        Trigger(1150, boss.Cutscene);
        // After 2.1 seconds, the test taps to start and puts the player on the trigger at 1150;
        // one step later the player stands idle.
        Host.Wait(2.1f);
        Tap();
        P.position = new Vector3(1150, 8, 0);
        Host.Step();
        Assert.True(P.GetComponent<Animator>().GetBool("Idle"));
        Host.Wait(5);
        Tap();
        float x = P.position.x;
        // For 1.2 seconds after the next tap the player keeps its x, and exactly two barrels
        // exist.
        Host.Wait(1.2f);
        Assert.Equal(x, P.position.x);
        Assert.Equal(2, Barrels());
        Assert.False(Shown("Smoke"));
        Host.Wait(0.2f);
        Assert.True(Shown("Smoke"));
        // The smoke appears between 1.2 and 1.4 seconds after that tap, with the camera at a fixed
        // cutscene view zoomed to 140.
        Assert.Equal(new Vector3(-1027, 532, -35.9f), Camera.main.transform.position);
        Assert.Equal(140, Camera.main.orthographicSize, 2);
        Host.Wait(2.3f);
        Tap();
        Host.Wait(1);
        // After control returns, the player has run more than 30 units left, and the camera is
        // within 10 units of it at the normal zoom of 70.
        Assert.True(P.position.x < x - 30);
        Assert.InRange(P.position.x - Camera.main.transform.position.x, -10, 10);
        Assert.Equal(70, Camera.main.orthographicSize, 2);
    }

    [Fact]
    public void BarrelsSpawnAtTheirIntervalAndSwitchedOffOnesAreReused()
    {
        Spawner();
        // The first barrel appears between 0.95 and 1.05 seconds, at the stack's position.
        Host.Wait(0.95f);
        Assert.Equal(0, Barrels());
        Host.Wait(0.1f);
        GameObject first = Named("Barrel(Clone)");
        Assert.Equal(new Vector3(1250, 100, 0), first.transform.position);
        first.transform.position = Vector3.zero;
        // The moved, switched-off first barrel is switched back on at the stack for the next spawn
        // instead of a new clone, so the count stays 1 until the spawn after that.
        first.SetActive(false);
        Host.Wait(1);
        Assert.Equal((true, 1250f), (first.activeSelf, first.transform.position.x));
        Assert.Equal(1, Barrels());
        Host.Wait(1);
        Assert.Equal(2, Barrels());
    }

    [Fact]
    public void TriggerMovesAndZoomsTheCameraForBoss3Once()
    {
        // On a square screen the expected size is 140 times 16/9, about 248.89, so the zoom scales
        // with the screen's proportions against 16:9.
        Host.SetScreen(1080, 1080);
        Load(Scenes.Level1);
        (Cam.zoom1, Cam.zoom2) = (75, 140);
        Trigger(60, Cam.ChangePositionBoss3);
        Tap();
        Host.Wait(2);
        Assert.Equal(new Vector3(277, -58, -35.9f), Camera.main.transform.position);
        Assert.Equal(140 * 16 / 9f, Camera.main.orthographicSize, 2);
        // A second call leaves the size unchanged, which is the "once" of the test's name.
        Cam.ChangePositionBoss3();
        Host.Step();
        Assert.Equal(140 * 16 / 9f, Camera.main.orthographicSize, 2);
    }

    [Fact]
    public void CameraFollowsUntilDroppedOrTheLevelIsCompletedAndShakesBack()
    {
        Load(Scenes.Level1);
        Transform cam = Camera.main.transform;
        Tap();
        Host.Wait(1);
        Assert.InRange(P.position.x - cam.position.x, 0, 10);
        // Dropping the camera stops the follow; a shake moves it for its 0.5 seconds and then
        // leaves it exactly where it was.
        Cam.DropCamera();
        Vector3 at = cam.position;
        ScreenShake.Shake(0.5f, 8);
        Host.Step();
        Assert.NotEqual(at, cam.position);
        ScreenShake.Shake(0.5f, 8);
        Host.Wait(0.6f);
        Assert.Equal(at, cam.position);
        // Clearing dropCamera resumes the follow within a second.
        Cam.dropCamera = false;
        Host.Wait(1);
        Assert.InRange(P.position.x - cam.position.x, 0, 10);
        at = cam.position;
        // With the player at 1040, the camera stays where it was.
        P.position = new Vector3(1040, 8, 0);
        Host.Wait(1);
        Assert.Equal(at, cam.position);
    }
}
