/*
 * Builds each playable scene in code and registers it with Host under its build index. Small
 * helpers make GameObjects and add colliders, bodies, buttons and texts, and the three builders
 * use them to wire game scripts' public fields. Order matters where a script looks others up when
 * it wakes: for example, the map marker and loader exist before MainMenu. Reflection fills whole
 * families of fields, such as sound sources and player prefabs.
 */
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// The host's scenes: each builds the fewest objects that its screen's scripts look up, wired as
/// their fields say. Prefabs wait under an inactive holder, so only their copies wake.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// These match LoadingSceneController, which loads index n + 1 for level n. StartLoading(0)
    /// opens Menu and StartLoading(1) opens Level1.
    /// </summary>
    public const int Launch = 0, Menu = 1, Level1 = 2;

    public static void Register()
    {
        Host.RegisterScene(Launch, BuildLaunch);
        Host.RegisterScene(Menu, BuildMenu);
        Host.RegisterScene(Level1, BuildLevel1);
    }

    /// <summary>
    /// The parent is set before the position, so x and y are world coordinates even under a moved
    /// parent. Activation comes last, after tag, parent and position are set.
    /// </summary>
    public static GameObject Make(string name, float x, float y, Transform parent = null, string tag = "Untagged", bool active = true)
    {
        GameObject go = new GameObject(name);
        go.tag = tag;
        go.transform.parent = parent;
        go.transform.position = new Vector3(x, y, 0);
        go.SetActive(active);
        return go;
    }

    /// <summary>
    /// The offset moves the box only vertically. The spring below uses it to sit its box on the
    /// floor.
    /// </summary>
    public static BoxCollider2D Box(GameObject go, float width, float height, bool trigger = false, float offsetY = 0)
    {
        BoxCollider2D box = go.AddComponent<BoxCollider2D>();
        box.size = new Vector2(width, height);
        box.offset = new Vector2(0, offsetY);
        box.isTrigger = trigger;
        return box;
    }

    public static Rigidbody2D Body(GameObject go, float gravityScale, bool kinematic = false)
    {
        Rigidbody2D body = go.AddComponent<Rigidbody2D>();
        body.gravityScale = gravityScale;
        body.isKinematic = kinematic;
        return body;
    }

    /// <summary>
    /// The Animator is added before T, so a component whose Awake fetches its Animator, as
    /// LeverController does, finds one.
    /// </summary>
    public static T With<T>(GameObject go) where T : Component, new()
    {
        go.AddComponent<Animator>();
        return go.AddComponent<T>();
    }

    public static Button Button(string name, Transform parent, UnityAction click)
    {
        Button button = Make(name, 0, 0, parent).AddComponent<Button>();
        button.onClick.AddListener(click);
        return button;
    }

    public static Text Text(string name, Transform parent, string text = "", bool active = true)
    {
        Text label = Make(name, 0, 0, parent, active: active).AddComponent<Text>();
        label.text = text;
        return label;
    }

    /// <summary>
    /// Panels start inactive unless asked, and each carries an Animator.
    /// </summary>
    static GameObject Panel(string name, Transform parent, bool active = false)
    {
        GameObject panel = Make(name, 0, 0, parent, active: active);
        panel.AddComponent<Animator>();
        return panel;
    }

    /// <summary>
    /// SavingScript, SoundManager with its sources and blank clips, and AchivementsManager.
    /// </summary>
    static void Managers()
    {
        Make("SavingScript", 0, 0).AddComponent<SavingScript>();
        SoundManager sound = Make("SoundManager", 0, 0).AddComponent<SoundManager>();
        // Every public AudioSource field gets its own new source on the SoundManager object. Every
        // AudioClip field gets a clip named after the field. Fields of other types are left alone.
        foreach (FieldInfo field in typeof(SoundManager).GetFields())
        {
            if (field.FieldType == typeof(AudioSource))
                field.SetValue(sound, sound.gameObject.AddComponent<AudioSource>());
            else if (field.FieldType == typeof(AudioClip))
                field.SetValue(sound, new AudioClip(field.Name));
        }
        Make("AchivementsManager", 0, 0).AddComponent<AchivementsManager>();
    }

    /// <summary>
    /// Make places the camera at z 0, so its position is set again to stand at z -35.9, in front of
    /// the scene's objects.
    /// </summary>
    static GameObject MainCamera(float x, float y)
    {
        GameObject go = Make("Main Camera", x, y, tag: "MainCamera");
        go.transform.position = new Vector3(x, y, -35.9f);
        go.AddComponent<Camera>().orthographicSize = 75;
        return go;
    }

    static void BuildLaunch()
    {
        TempSceneController temp = Make("TempScene", 0, 0).AddComponent<TempSceneController>();
        temp.adPanel = Make("AdPanel", 0, 0, active: false);
        // Both buttons are children of the inactive ad panel, so they wake only when the panel
        // does.
        Button("CloseAdButton", temp.adPanel.transform, temp.CloseAdPanel);
        Button("AdLinkButton", temp.adPanel.transform, temp.ClickLink);
    }

    static void BuildMenu()
    {
        Managers();
        MainCamera(0, 0);
        Make("LoadingScene", 0, 0).AddComponent<LoadingSceneController>();
        Make("LockWindow", 0, 0).AddComponent<LockWindow>();
        // The holder is inactive, so the sparkle inside it is inactive in the hierarchy although
        // itself active. All level nodes below share it.
        GameObject prefabs = Make("Prefabs", 0, 0, active: false);
        GameObject sparkle = Make("Sparkle", 0, 0, prefabs.transform);
        sparkle.AddComponent<FlagSparkleController>();

        ScrollRectScript map = Make("Map", 0, 0).AddComponent<ScrollRectScript>();
        map.panelOffsetLEFT = 50;
        map.panelOffsetRIGHT = -2750;
        map.snapSpeed = 10;
        map.snapPositions = new List<Vector2>();
        // Ten snap points step left by 300: x = 0, -300, …, -2700 for i = 9.
        for (int i = 0; i < 10; i++)
            map.snapPositions.Add(new Vector2(-300 * i, 0));

        // The marker is made before MainMenu, so it stands on its saved waypoint before a return
        // from a level opens the map.
        GameObject marker = Make("Marker", -100, 0, map.transform);
        // Make leaves z at 0, so z is set again to 1 to keep the draw order.
        marker.transform.position = new Vector3(-100, 0, 1);
        // The kinematic body without gravity gives the marker's trigger box a body, which Unity
        // needs on one side before two triggers can meet, while the marker stays where it is put.
        Body(marker, 0, true);
        Box(marker, 6, 6, true);
        PlayerLvlSelectController markerSelect = marker.AddComponent<PlayerLvlSelectController>();
        markerSelect.activeLvl = Make("ActiveLvl", 0, 0, map.transform, active: false);
        LevelSelectController walker = marker.AddComponent<LevelSelectController>();
        // The walker moves its own GameObject.
        walker.player = marker;
        walker.speed = 60;
        // LevelSelectController.Start indexes this list with the saved waypoint. The list holds
        // entries only after the level loop below has run.
        walker.wayPoints = new List<Transform>();

        // MainMenu's Awake uses FindObjectOfType to find the marker's PlayerLvlSelectController
        // and the LoadingSceneController. Both must therefore be built before this line.
        MainMenu menu = Make("MainMenu", 0, 0).AddComponent<MainMenu>();
        Button("PlayButton", menu.transform, menu.OpenLevelSelect);
        Button("StartLevelButton", menu.transform, menu.StartLevel);

        Make("InfoHand", 0, 0, map.transform, "InfoHand").AddComponent<InfoHandController>();
        Make("Lock (0)", 230, 10, map.transform);
        float[] xs = { -100, -50, 0, 50, 100, 220 };
        for (int level = 1; level <= 6; level++)
        {
            float x = xs[level - 1];
            // Between two nodes lies a midpoint waypoint raised to y 20. For level 2 it sits at
            // (-100 + -50) / 2 = -75 and takes index 1.
            if (level > 1)
                walker.wayPoints.Add(Make("Waypoint" + walker.wayPoints.Count, (xs[level - 2] + x) / 2, 20, map.transform).transform);
            GameObject node = Make("Level" + level, x, 0, map.transform, "lvlWaypoint");
            node.transform.position = new Vector3(x, 0, -1);
            Box(node, 16, 16, true);
            walker.wayPoints.Add(node.transform);
            SelectLevel select = node.AddComponent<SelectLevel>();
            select.levelNumber = level;
            // With one midpoint before each node after the first, level n's node has index 2(n -
            // 1). Level 1 gets 0, level 6 gets 10, and the list ends with 11 entries.
            select.wayPointNumber = walker.wayPoints.Count - 1;
            // Only the sixth level starts locked.
            select.locked = level == 6;
            select.flagSprite = Make("Flag" + level, x, 10, node.transform, active: false);
            select.flagSprite.AddComponent<Animator>();
            select.keyCountBar = Make("KeyBar" + level, x, -12, node.transform, active: false);
            select.keyCountBar.AddComponent<SpriteRenderer>();
            select.sparkle = sparkle;
        }

        StageCounter counter = With<StageCounter>(Make("StageCounter", 0, 60));
        counter.numberSpriteGO = Make("StageNumber", 0, 60, counter.transform);
        counter.numberSpriteGO.AddComponent<SpriteRenderer>();
        counter.numberSprites = new List<Sprite>();
        // Thirteen sprites are added, Number0 through Number12.
        for (int i = 0; i <= 12; i++)
            counter.numberSprites.Add(new Sprite("Number" + i));
        counter.visibilityMin = 1;
        counter.visibilityMax = 11;
        counter.numberOfStagesInWorld = 11;

        SettingsUI settings = Make("Settings", 0, 0).AddComponent<SettingsUI>();
        settings.toggleSpriteON = new Sprite("ToggleON");
        settings.toggleSpriteOFF = new Sprite("ToggleOFF");
        settings.soundToggle = Button("SoundToggle", settings.transform, settings.ToggleSound).gameObject;
        // The toggle gets an Image, the component whose sprite the show command prints.
        settings.soundToggle.AddComponent<Image>();
        settings.musicToggle = Button("MusicToggle", settings.transform, settings.ToggleMusic).gameObject;
        settings.musicToggle.AddComponent<Image>();
        // The reset panel starts inactive, and its yes and no buttons with it.
        settings.resetPanel = Panel("ResetPanel", settings.transform);
        Button("ResetYesButton", settings.resetPanel.transform, settings.ResetProgress);
        Button("ResetNoButton", settings.resetPanel.transform, settings.CloseResetPanel);
        settings.transparentZoomingCircle = Panel("ZoomingCircle", settings.transform);
        settings.transparentZoomingCircle.AddComponent<ZoomingCircleController>();
        settings.versionTxt = Text("VersionText", settings.transform);
        Button("ResetButton", settings.transform, settings.OpenResetPanel);
        Button("MailButton", settings.transform, settings.Mail);
        Button("TwitterButton", settings.transform, settings.TwitterAZ);
        Button("MailMBButton", settings.transform, settings.MailMB);
        Button("VimeoButton", settings.transform, settings.VimeoMB);
        Button("MoreButton", settings.transform, settings.MoreButton);

        Make("Leaf", 0, -60).AddComponent<LeavesController>().speed = 10;
    }

    static void BuildLevel1()
    {
        Managers();
        GameObject prefabs = Make("Prefabs", 0, 0, active: false);
        GameObject player = Make("Player", 0, 8, tag: "MPlayer");
        Body(player, 80);
        Box(player, 12, 16);
        player.AddComponent<Animator>();
        player.AddComponent<SpriteRenderer>();
        PlayerController pc = player.AddComponent<PlayerController>();
        pc.setRunSpeed = 60;
        pc.jumpForce = 200;
        pc.slideSpeed = 20;
        // The && binds before ||, so a field named deathAnim is matched by name alone. Every other
        // match is a public GameObject field ending in "prefab" in any case. Each gets a fresh
        // object under the inactive holder.
        foreach (FieldInfo field in typeof(PlayerController).GetFields())
        {
            if (field.FieldType == typeof(GameObject) && field.Name.EndsWith("prefab", System.StringComparison.OrdinalIgnoreCase) || field.Name == "deathAnim")
                field.SetValue(pc, Make(field.Name, 0, 0, prefabs.transform));
        }
        pc.dust_runParticle = Make("RunDust", 0, 8, player.transform).AddComponent<ParticleSystem>();
        // A null parent leaves the prompt at the scene root, apart from the player.
        pc.tapToStartText = Text("TapToStartText", null, "Tap to start").gameObject;

        GameObject cam = MainCamera(0, 8);
        CameraMovement camMov = cam.AddComponent<CameraMovement>();
        camMov.target = player.transform;
        cam.AddComponent<ScreenShake>();
        // The lever list is filled once the lever exists, near the end of this method.
        ResetLever resetLever = cam.AddComponent<ResetLever>();
        Make("EventSystem", 0, 0).AddComponent<EventSystem>();
        Make("IAPManager", 0, 0).AddComponent<MyIAPManagerLvl>();
        Make("LoadingScene", 0, 0).AddComponent<LoadingSceneController>();

        UI ui = Make("UI", 0, 0).AddComponent<UI>();
        Transform root = ui.transform;
        ui.carrotsToContinue = 10;
        ui.gameOverPanel = Panel("GameOverPanel", root);
        ui.mainContinueButton = Button("ContinueButton", ui.gameOverPanel.transform, ui.Continue);
        // RestartButton and MapButton names repeat under the game-over, end-level and pause
        // panels.
        Button("RestartButton", ui.gameOverPanel.transform, ui.Restart);
        Button("MapButton", ui.gameOverPanel.transform, ui.BackToMap);
        ui.unlimitedIAPButton = Button("UnlimitedButton", ui.gameOverPanel.transform, ui.UnlimitedIAPPanelShow).gameObject;
        ui.freeTxt = Text("FreeText", ui.gameOverPanel.transform, "Free").gameObject;
        ui.endLevelPanel = Panel("EndLevelPanel", root);
        Button("NextLevelButton", ui.endLevelPanel.transform, ui.NextLevel);
        Button("RestartButton", ui.endLevelPanel.transform, ui.Restart);
        Button("MapButton", ui.endLevelPanel.transform, ui.BackToMap);
        // The key panels are built active, but they show only while their inactive end-level panel
        // is active.
        ui.lvlEndKey1 = Panel("EndKey1", ui.endLevelPanel.transform, true);
        ui.lvlEndKey2 = Panel("EndKey2", ui.endLevelPanel.transform, true);
        ui.lvlEndKey3 = Panel("EndKey3", ui.endLevelPanel.transform, true);
        ui.pausePanel = Panel("PausePanel", root);
        Button("ResumeButton", ui.pausePanel.transform, ui.HidePausePanel);
        Button("RestartButton", ui.pausePanel.transform, ui.Restart);
        Button("MapButton", ui.pausePanel.transform, ui.BackToMap);
        ui.continuePanel = Panel("ContinuePanel", root);
        ui.carrotsContinueButton = Button("CarrotsContinueButton", ui.continuePanel.transform, ui.Continue_Carrots);
        ui.adsContinueButton = Button("AdsContinueButton", ui.continuePanel.transform, ui.Continue_ADS);
        Button("CloseContinueButton", ui.continuePanel.transform, ui.CloseContinuePanel);
        ui.carrotsToContinueTxt = Text("CarrotsToContinueText", ui.continuePanel.transform);
        ui.adActiveIcon = Make("AdActiveIcon", 0, 0, ui.continuePanel.transform);
        ui.adUnactiveIcon = Make("AdUnactiveIcon", 0, 0, ui.continuePanel.transform);
        // The pause button is a Panel, so it starts inactive, and it gets its Button here.
        ui.pausebutton = Panel("PauseButton", root);
        ui.pausebutton.AddComponent<Button>().onClick.AddListener(ui.ShowPausePanel);
        ui.carrotCounter = Panel("CarrotCounter", root);
        ui.carrotCounterTxt = Text("CarrotCounterText", ui.carrotCounter.transform);
        ui.keysCounter = Panel("KeysCounter", root);
        ui.keysCounterTxt = Text("KeysCounterText", ui.keysCounter.transform);
        ui.unlimitedIAPPanel = Panel("UnlimitedPanel", root);
        Button("BuyButton", ui.unlimitedIAPPanel.transform, ui.BuyUnlimitedIAP);
        Button("CloseUnlimitedButton", ui.unlimitedIAPPanel.transform, ui.UnlimitedIAPPanelHide);
        ui.iapPriceTxt = Text("PriceText", ui.unlimitedIAPPanel.transform);
        ui.bestOfferTxt = Text("BestOfferText", ui.unlimitedIAPPanel.transform, "Best offer").gameObject;
        ui.transparentZoomingCircle = Panel("ZoomingCircle", root);
        ui.transparentZoomingCircle.AddComponent<ZoomingCircleController>();

        for (int n = 1; n <= 2; n++)
        {
            GameObject window = Make("TutorialWindow" + n, 0, 0, active: false);
            window.transform.position = new Vector3(0, 0, -20);
            // A 100000-square trigger box covers the whole level while the window is active.
            Box(window, 100000, 100000, true);
            TutorialSign sign = With<TutorialSign>(window);
            Button("TutorialExitButton", window.transform, sign.SignExit);
            // The fields tutorialWindow1 and tutorialWindow2 are found by name; a missing field
            // returns null and this line throws.
            typeof(PlayerController).GetField("tutorialWindow" + n).SetValue(pc, window);
        }
        UniversalTriggerController tutorialTrigger = Make("TutorialTrigger", 250, 20).AddComponent<UniversalTriggerController>();
        Box(tutorialTrigger.gameObject, 4, 40, true);
        // A fresh event replaces any listeners the component already had. The lambda captures pc.
        tutorialTrigger.methods = new UnityEvent();
        tutorialTrigger.methods.AddListener(() => pc.TutorialStop(1));

        // The floor spans x -200 to 1300 with its top at y 0. The player, centred at y 8 with a
        // 16-high box, stands right on it. The walls are tagged Floor as well.
        Box(Make("Floor", 550, -20, tag: "Floor"), 1500, 40);
        Box(Make("LeftWall", -90, 100, tag: "Floor"), 20, 200);
        Box(Make("RightWall", 1310, 100, tag: "Floor"), 20, 200);
        float[] checkpoints = { 40, 420, 650 };
        for (int n = 1; n <= 3; n++)
        {
            // Checkpoints stand at x 40, 420 and 650, tagged Checkpoint_1 to Checkpoint_3 to match
            // their numbers.
            CheckpointController checkpoint = Make("Checkpoint" + n, checkpoints[n - 1], 8, tag: "Checkpoint_" + n).AddComponent<CheckpointController>();
            checkpoint.checkPointNumber = n;
            Box(checkpoint.gameObject, 4, 40, true);
        }
        for (int n = 0; n < 3; n++)
            Box(With<CarrotController>(Make("Carrot" + n, 90 + 15 * n, 8, tag: "Carrot")).gameObject, 6, 6, true);
        Box(With<KeyController>(Make("Key", 150, 8, tag: "Key")).gameObject, 6, 6, true);
        // The 4-high box shifted up by 2 spans y 0 to 4, resting on the floor's top.
        Box(With<SpringController>(Make("Spring", 330, 0, tag: "Spring")).gameObject, 12, 4, true, 2);

        // The two obstacles at 470 and 590 bracket the enemy at 530.
        Box(Make("Obstacle", 470, 3, tag: "Obstacle"), 8, 6);
        Enemy(530, 6);
        Box(Make("Obstacle", 590, 3, tag: "Obstacle"), 8, 6);

        MovingPlatformController platform = Make("Platform", 800, 60, tag: "Floor").AddComponent<MovingPlatformController>();
        Box(platform.gameObject, 40, 6);
        // MovingPlatformController records (800, 60) as its start in Awake. Each lever flip sends
        // the platform between there and (800, 30).
        platform.endPosition = new Vector2(800, 30);
        platform.speed = 30;
        LeverController lever = With<LeverController>(Make("Lever", 720, 8));
        Box(lever.gameObject, 6, 16, true);
        lever.movingPlatformController = platform;
        resetLever.levers = new[] { lever.gameObject };
        Box(With<SandTilesController>(Make("SandTile", 950, 40, tag: "Floor")).gameObject, 40, 6);
        PortalController portal = With<PortalController>(Make("Portal", 1050, 16, tag: "Portal"));
        Box(portal.gameObject, 10, 32, true);
        portal.sceneNumber = 1;
    }

    /// <summary>
    /// A patrolling enemy with its stomp checker on top and its wall checker in front.
    /// </summary>
    public static EnemyController Enemy(float x, float y)
    {
        GameObject enemy = Make("Enemy", x, y, tag: "Enemy");
        Body(enemy, 80);
        Box(enemy, 12, 12);
        // The circle collider overlaps the 12-by-12 box, since its radius of 6 matches the box's
        // half-width.
        enemy.AddComponent<CircleCollider2D>().radius = 6;
        EnemyController controller = With<EnemyController>(enemy);
        controller.setRunSpeed = 20;
        controller.raycastsLenght = 4;
        // The stomp checker sits 8 above the centre and looks for MPlayer. The wall checker, 2
        // wide at local x -7, lies just past the body's left edge at -6 and looks for Floor.
        Checker(enemy, "MPlayer", "Enemy", 0, 8, 12, 4);
        Checker(enemy, "Floor", "Enemy", -7, 0, 2, 6);
        return controller;
    }

    public static EnemyCheckers Checker(GameObject enemy, string checkerType, string enemyType, float x, float y, float width, float height)
    {
        // Names combine parts, e.g. EnemyMPlayerChecker. Make places the object at world (0, 0),
        // so the local offset is set after parenting.
        GameObject go = Make(enemy.name + checkerType + "Checker", 0, 0, enemy.transform);
        go.transform.localPosition = new Vector3(x, y, 0);
        Box(go, width, height, true);
        EnemyCheckers checker = go.AddComponent<EnemyCheckers>();
        checker.enemy = enemy;
        checker.checkerType = checkerType;
        checker.enemyType = enemyType;
        return checker;
    }
}
