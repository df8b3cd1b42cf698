/*
 * Builds every scene the game loads out of code. Register stores a builder for Menu and for each
 * name in Levels in EngineHost.scenes. Builders create objects with Obj and Ui, add components
 * through Add, whose name and value pairs go through Set by reflection, and wire buttons and
 * toggles to script methods. Level lays out what every level shares and then adds the parts of
 * Tut1, Tut2 or World 1-1. A reference to an object made later is filled in afterwards with Set,
 * so the order of creation decides what each script is given.
 */
using Assets;
using Assets.Scripts;
using FortressBreaker;
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.UI;

/// <summary>
/// Builds the scenes that the scripts load, as the engine's loader would from the scene files:
/// serialized fields set, buttons and toggles wired to the scripts' handlers, and a blank
/// placeholder for each piece of art.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// Scene names in play order. The menu makes one toggle per name, and each level's NextLevel
    /// button loads the name after its own, or Menu after the last.
    /// </summary>
    public static readonly string[] Levels = { "Tut1", "Tut2", "World 1-1", "World 1-2", "World 1-3", "World 2-1", "World 2-2" };

    public static void Register()
    {
        EngineHost.scenes["Menu"] = Menu;
        foreach (string level in Levels) {
            // Each lambda captures its own copy, so every scene builds the level it is named
            // after.
            string name = level;
            EngineHost.scenes[name] = () => Level(name);
        }
    }

    /// <summary>
    /// Sets a field or property, private ones too; a text value is converted to its type.
    /// </summary>
    public static void Set(object target, string member, object value)
    {
        // The search runs from the object's own type up through its base types, and DeclaredOnly
        // with NonPublic finds private members declared on a base class. The most derived type
        // that declares the name wins, and a field wins over a property of the same name.
        for (Type type = target.GetType(); type != null; type = type.BaseType) {
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            FieldInfo field = type.GetField(member, flags);
            PropertyInfo property = type.GetProperty(member, flags);
            Type memberType = field != null ? field.FieldType : property != null ? property.PropertyType : null;
            if (memberType == null) continue;
            // Only text is converted, with the invariant culture: "2.5" becomes 2.5f for a float
            // field, and text that does not parse throws FormatException. Values of any other kind
            // are stored as given, so their type must already fit the member.
            if (value is string && memberType != typeof(string)) value = Convert.ChangeType(value, memberType, System.Globalization.CultureInfo.InvariantCulture);
            if (field != null) field.SetValue(target, value); else property.SetValue(target, value);
            return;
        }
        // Reached when no type in the chain declares the name; Game.Run turns this into a message.
        throw new ArgumentException("no member " + member);
    }

    static T Add<T>(GameObject gameObject, params object[] members) where T : Component
    {
        // The component is created first, then its members are set pair by pair in the order
        // given, and it is returned for wiring.
        T component = gameObject.AddComponent<T>();
        SetAll(component, members);
        return component;
    }

    static GameObject Obj(string name, Transform parent, float x = 0, float y = 0, float z = 0, string tag = "Untagged")
    {
        GameObject gameObject = new GameObject(name);
        gameObject.tag = tag;
        if (parent != null) gameObject.transform.SetParent(parent, false);
        // The coordinates are a world position: they are assigned to transform.position after
        // parenting, so the parent's place does not shift them.
        gameObject.transform.position = new Vector3(x, y, z);
        return gameObject;
    }

    static GameObject Ui(string name, Transform parent, float x = 0, float y = 0)
    {
        GameObject gameObject = new GameObject(name, typeof(RectTransform));
        if (parent != null) gameObject.transform.SetParent(parent, false);
        ((RectTransform)gameObject.transform).anchoredPosition = new Vector2(x, y);
        return gameObject;
    }

    static Text Label(string name, Transform parent, string text)
    {
        return Add<Text>(Ui(name, parent), "text", text);
    }

    static Button ButtonTo(string name, Transform parent, Action onClick)
    {
        GameObject gameObject = Ui(name, parent);
        Add<Image>(gameObject);
        Button button = Add<Button>(gameObject);
        // The Action is called when the click happens.
        button.onClick.AddListener(() => onClick());
        return button;
    }

    static Toggle ToggleTo(string name, Transform parent, Action<Toggle> onChange)
    {
        GameObject gameObject = Ui(name, parent);
        // Each toggle gets a Background child holding a Lock image.
        Add<Image>(Ui("Lock", Ui("Background", gameObject.transform).transform));
        Toggle toggle = Add<Toggle>(gameObject);
        // The new value is dropped and the toggle itself is passed, so a handler can read its
        // name, as the level toggles do.
        toggle.onValueChanged.AddListener(on => onChange(toggle));
        return toggle;
    }

    // A soldier of the player: Soldier, a collider tagged Player and a placeholder renderer.
    static GameObject SoldierUnit(string name, Transform parent, int heavyness, float x, float z)
    {
        // Soldiers stand at height 0.5 and carry the tag "Player".
        GameObject soldier = Obj(name, parent, x, 0.5f, z, "Player");
        Add<Soldier>(soldier, "heavynessNumber", heavyness);
        Add<BoxCollider>(soldier);
        Add<Renderer>(soldier);
        return soldier;
    }

    static GameObject Enemy(string name, Transform parent, float health, float x = 0, float z = 0)
    {
        GameObject enemy = Obj(name, parent, x, 0.5f, z, "enemy");
        // The health value is stored into currentHealth, and the tag is "enemy" in lower case.
        Add<EnemyHealth>(enemy, "currentHealth", health);
        Add<BoxCollider>(enemy);
        Add<Renderer>(enemy);
        return enemy;
    }

    static void Menu()
    {
        GameObject overlay = Ui("LoadingOverlay", null);
        Add<Canvas>(overlay);
        Label("Text", overlay.transform, "Loading...");
        // The loading overlay is a separate root that starts inactive, and GameMenuModule gets it
        // as m_cLoadingOverlay.
        overlay.SetActive(false);

        GameObject menu = Ui("Menu", null);
        GameMenuModule module = Add<GameMenuModule>(menu, "m_cLoadingOverlay", overlay);
        Transform loading = Ui("LoadingCanvas", menu.transform).transform;
        Transform main = Ui("MainMenuCanvas", menu.transform).transform;
        Transform levelSelect = Ui("LevelSelectCanvas", menu.transform).transform;
        Transform options = Ui("OptionsCanvas", menu.transform).transform;
        Transform quit = Ui("QuitCanvas", menu.transform).transform;
        // Each of the five canvases gets a Canvas, since the buttons below pass these components
        // to OnMenuButtonClicked.
        foreach (Transform canvas in new[] { loading, main, levelSelect, options, quit }) Add<Canvas>(canvas.gameObject);

        GameObject bar = Ui("LoadingBar", loading);
        Image fill = Add<Image>(Ui("Fill", bar.transform));
        // LoadingScript gets a loadingTime of 2, the Fill image, and the Percent label, which
        // starts at "0".
        Add<LoadingScript>(bar, "loadingTime", 2f, "loadingBar", fill, "percent", Label("Percent", bar.transform, "0"));

        // Each main menu button hands OnMenuButtonClicked the canvas it leads to.
        ButtonTo("LevelSelect", main, () => module.OnMenuButtonClicked(levelSelect.GetComponent<Canvas>()));
        ButtonTo("Options", main, () => module.OnMenuButtonClicked(options.GetComponent<Canvas>()));
        ButtonTo("Quit", main, () => module.OnMenuButtonClicked(quit.GetComponent<Canvas>()));

        GameObject levels = Ui("Levels", levelSelect);
        // This is set after Add because the Levels object is made after the module.
        Set(module, "m_cGameButtons", levels);
        // Toggles are named after the levels, so LoadScene receives a scene name that Register has
        // stored.
        foreach (string level in Levels) ToggleTo(level, levels.transform, toggle => module.LoadScene(toggle.name));
        // Back passes the canvas it sits on, not MainMenuCanvas.
        ButtonTo("Back", levelSelect, () => module.OnMenuButtonClicked(levelSelect.GetComponent<Canvas>()));

        // Both option toggles share OnSettingSelected, which receives the toggle itself.
        ToggleTo("Anti-aliasing", options, module.OnSettingSelected);
        ToggleTo("ScreenSpaceAmbientOcclusion", options, module.OnSettingSelected);
        ButtonTo("Back", options, () => module.OnMenuButtonClicked(options.GetComponent<Canvas>()));

        Label("Text", quit, "Goodbye");
    }

    /// <summary>
    /// The layout of every level, then what each tutorial adds.
    /// </summary>
    static void Level(string levelName)
    {
        // The prefabs are built first so that the scripts below can be given them; MakePrefab
        // takes an object built like any other.
        GameObject reticle = EngineHost.MakePrefab(Obj("FocusReticle", null));
        Add<Renderer>(reticle);
        GameObject soldierPrefab = EngineHost.MakePrefab(SoldierUnit("Soldier", null, 1, 0, 0));
        // The prefab soldier is moved back to the origin, which undoes the height of 0.5 that
        // SoldierUnit gives it.
        soldierPrefab.transform.localPosition = Vector3.zero;
        GameObject enemySoldier = EngineHost.MakePrefab(Enemy("EnemySoldier", null, 10));
        GameObject enemyArcher = EngineHost.MakePrefab(Enemy("EnemyArcher", null, 5));
        GameObject icon = EngineHost.MakePrefab(Ui("PointerIcon", null));
        Add<Image>(Ui("Arrow", Ui("Frame", icon.transform).transform));

        GameObject level = Obj("Level", null);
        LevelManager levelManager = Add<LevelManager>(level);
        Add<ScoreManager>(level, "m_iPointsPerUnit", 100);
        Add<EnemyManager>(level, "enemyArcher", enemyArcher, "enemySoldier", enemySoldier);

        Transform world = Obj("World", level.transform).transform;
        Transform players = Obj("Players", world).transform;
        // Slots must be child 0 and Soldiers child 1 of PlayerFormation, because Formation reads
        // its children in that order.
        GameObject formation = Obj("PlayerFormation", players);
        Obj("Slots", formation.transform);
        Transform soldiers = Obj("Soldiers", formation.transform).transform;
        int[] heavyness = { 3, 1, 2, 3, 1, 2 };
        // Six soldiers stand in two rows of three, 2 apart. Soldier i is at x (i % 3 - 1) * 2 and
        // z -(i / 3) * 2, so soldier 4 is at (0, 0.5, -2) with heavyness 1.
        for (int i = 0; i < heavyness.Length; i++) SoldierUnit("Soldier " + i, soldiers, heavyness[i], (i % 3 - 1) * 2, -(i / 3) * 2);
        // Formation goes on after its soldiers are made, since its Awake collects whatever is
        // under child 1.
        Add<Formation>(formation, "m_fMovementSpeed", 10f, "m_fUnitSpacing", 2f);

        Add<SpawnEnemy>(Obj("SpawnPoint", Obj("SpawnPoints", world).transform, 40, 0, 60), "unitSpread", 2, "unitsPerLine", 3, "Soldiers", 5, "Archers", 2);
        // The ground box is 1 thick and centred at y -0.5, so its top is at y 0, where Formation's
        // tap raycast hits.
        Add<BoxCollider>(Obj("Ground", world, 0, -0.5f, 0), "size", new Vector3(400, 1, 400));

        GameObject turretBase = Obj("TurretBase", world, 0, 0, 25);
        Add<EnemyHealth>(turretBase, "currentHealth", 100f);
        // Turret is at world (0, 3, 25), three units above its base.
        GameObject turret = Obj("Turret", turretBase.transform, 0, 3, 25);
        Add<LineRenderer>(turret);
        // TurretTracking follows PlayerFormation, with a ray distance of 30 and the reticle
        // prefab.
        Add<TurretTracking>(turret, "m_cPlayerFormation", formation, "m_fRayDistance", 30f, "m_cFocusReticlePrefab", reticle);

        GameObject ufo = Obj("UFO", world, -20, 10, 30);
        Add<Animator>(ufo);
        Add<RandomAnimationPoint>(ufo);
        GameObject smoke = Obj("Smoke", world, 20, 0, 30);
        Add<ParticleSystem>(smoke);
        Add<RandomParticlePoint>(smoke);
        Add<ScoreObjectScript>(Obj("ScoreMarker", world, 0, 1, 5));

        Transform enemies = Obj("Enemies", level.transform).transform;
        // The scout at (60, 0.5, 60) is one of the two objects the side pointers track.
        GameObject scout = Enemy("EnemyScout", enemies, 10, 60, 60);
        Transform interactables = Obj("Interactables", level.transform).transform;
        Obj("Hazards", interactables);
        Obj("Pickups", interactables);
        GameObject capturePoint = Obj("CapturePoint", Obj("Objectives", interactables).transform, 120, 0, 0);

        // Objects that arrive during play and that LevelManager.assignObject sorts.
        Transform arrivals = Obj("Arrivals", null).transform;
        Obj("Reinforcement", arrivals, 10, 0, 0, "Player");
        Obj("Raider", arrivals, 0, 0, 0, "enemy");
        Obj("WaveUnit", Obj("Wave", arrivals, 0, 0, 0, "wave").transform, 0, 0, 0, "enemy");
        Obj("PhaseUnit", Obj("Phase", arrivals, 0, 0, 0, "phase").transform, 0, 0, 0, "enemy");
        Obj("Crate", arrivals, 0, 0, 0, "Interactable");

        // The MainCamera tag lets Camera.main, which Formation uses for its tap raycast, find this
        // camera. It sits at (0, 25, -20), pitched 50 degrees down.
        GameObject camera = Obj("Camera", null, 0, 25, -20, "MainCamera");
        camera.transform.rotation = Quaternion.Euler(50, 0, 0);
        Add<Camera>(camera);
        Add<AudioSource>(camera).Play();
        Transform ui = Ui("UI", camera.transform).transform;
        Add<Canvas>(ui.gameObject);
        Image flash = Add<Image>(Ui("Flash", ui), "color", Color.clear);
        // CameraFollow gets a list holding only PlayerFormation, the clear Flash image, a flash
        // time of 0.5 and the soldier prefab.
        Add<CameraFollow>(camera, "m_lPlayers", new List<GameObject> { formation }, "m_cFlashImage", flash, "m_fFlashTime", 0.5f, "m_cSoldierPrefab", soldierPrefab);

        // The meter and summon button sit under this edge, so hiding the edge in Tut2 hides them
        // all.
        GameObject spawnButton = Ui("SpawnUnitButtonBackgroundEdge", ui, -300, -220);
        GameObject meter = Ui("MeterFill", spawnButton.transform);
        Add<Image>(meter, "fillAmount", 0f);
        // The glow and shockwave start hidden; SetActive acts on their own objects, reached
        // through Image.gameObject.
        Add<Image>(Ui("ScoreMeterGlow", meter.transform)).gameObject.SetActive(false);
        Add<Image>(Ui("Shockwave", meter.transform)).gameObject.SetActive(false);
        GameObject summon = Ui("SummonButton", meter.transform);
        Add<Image>(summon);
        Add<UIButtonBehaviour>(summon, "m_fPulseSizeIncrease", 1f);
        UIScoreMeterScript scoreMeter = Add<UIScoreMeterScript>(summon, "m_fFullMeterScore", 100f);
        // The summon button starts non-interactable, and its click hands 3 to
        // OnSpawnButtonClicked.
        Button summonButton = Add<Button>(summon, "interactable", false);
        summonButton.onClick.AddListener(() => scoreMeter.OnSpawnButtonClicked(3));

        Text timer = Label("Timer", ui, "0:00");
        Text units = Label("Units", ui, "Units: 0");
        // LevelManager receives the label objects, not their Text components.
        Set(levelManager, "m_cTimerObject", timer.gameObject);
        Set(levelManager, "m_cUnitCount", units.gameObject);
        GameObject compass = Ui("Compass", ui);
        Add<Image>(compass);

        GameObject interfaceObject = Ui("FormationInterface", ui);
        FormationInterface formationInterface = Add<FormationInterface>(interfaceObject);
        Transform shapes = Ui("Shapes", interfaceObject.transform).transform;
        foreach (string shape in new[] { "Square", "Triangle", "Line", "Echelon", "Circle", "Stripe", "Wedge", "Crescent" }) {
            // The Crescent button calls the handler under its spelling OnClickCrecent, and every
            // shape handler is called by name through EngineHost.Call.
            string handler = shape == "Crescent" ? "OnClickCrecent" : "OnClick" + shape;
            ButtonTo(shape, shapes, () => EngineHost.Call(formationInterface, handler));
        }
        Transform distributions = Ui("Distributions", interfaceObject.transform).transform;
        ButtonTo("HeavyToLight", distributions, formationInterface.OnClickHeavyToLight);
        ButtonTo("LightToHeavy", distributions, formationInterface.OnClickLightToHeavy);

        // (0, 25, -20) is a world position equal to the camera's, so SidePointers sits on the
        // camera it hangs under.
        GameObject sidePointers = Obj("SidePointers", camera.transform, 0, 25, -20);
        UISideScreenUIPointers pointers = Add<UISideScreenUIPointers>(sidePointers, "m_lTrackObjectsList", new List<GameObject> { scout, capturePoint },
            "m_cCapturePoint", capturePoint, "m_cCompasUIImage", compass, "m_cTestIconImage", icon, "m_fDistanceToHide", 15f);

        GameObject pauseMenu = Ui("PauseMenu", null);
        Add<Canvas>(pauseMenu, "enabled", false);
        // The mixer snapshots are created directly and differ only by name.
        PauseManager pauseManager = Add<PauseManager>(pauseMenu, "paused", new AudioMixerSnapshot { name = "Paused" }, "unpaused", new AudioMixerSnapshot { name = "Unpaused" });
        ButtonTo("QuitButton", pauseMenu.transform, pauseManager.Quit);
        ButtonTo("PauseButton", ui, pauseManager.Pause);

        GameObject endScreens = Ui("EndScreens", null);
        Add<DBController>(endScreens, "m_cLevelManager", levelManager);
        GameObject gameOver = Ui("GameOver", endScreens.transform);
        Label("Title", gameOver.transform, "Game over");
        Label("Defeated", gameOver.transform, "Your formation has fallen").gameObject.SetActive(false);
        gameOver.SetActive(false);
        Set(levelManager, "m_cGameOverCanvas", gameOver);
        GameObject success = Ui("Success", endScreens.transform);
        Label("UnitsRemaining", success.transform, "");
        Label("Time", success.transform, "");
        Label("ScoreCount", success.transform, "");
        // This is the index of the following level: for Tut1 it is 1 (Tut2), and for World 2-2 it
        // is 7, past the end, so NextLevel loads Menu.
        int next = Array.IndexOf(Levels, levelName) + 1;
        ButtonTo("NextLevel", success.transform, () => levelManager.LoadScene(next < Levels.Length ? Levels[next] : "Menu"));
        ButtonTo("ReturnToMenu", success.transform, levelManager.ReturnToMenu);
        ButtonTo("Restart", success.transform, levelManager.RestartLevel);
        success.SetActive(false);
        // The end screens and their root all start inactive.
        endScreens.SetActive(false);

        // LevelManager's scene references are set last, once those objects exist.
        Set(levelManager, "m_cFormationReference", formation);
        Set(levelManager, "m_cPlayerInterface", ui.gameObject);
        Set(levelManager, "m_cCamera", camera.GetComponent<Camera>());

        if (levelName == "Tut1") {
            GameObject tutorial = TutorialCanvas();
            // Tut1 puts an enemy formation at x 80 and adds an execute button whose handler does
            // nothing.
            Add<TutorialBehaviour>(tutorial, "m_cEnemyTutorialFormation", EnemyFormation(enemies, 80), "m_cPlayerTutorialFormation", formation,
                "m_cCapturePoint", capturePoint, "m_cCaptainPointerArrow", Ui("CaptainArrow", tutorial.transform),
                "m_cCaptainExecuteButton", ButtonTo("ExecuteButton", tutorial.transform, () => { }).gameObject);
            // The arrow is found by name on the tutorial canvas and hidden, and the side pointers
            // are switched off for this level.
            tutorial.transform.Find("CaptainArrow").gameObject.SetActive(false);
            pointers.enabled = false;
            sidePointers.SetActive(false);
        } else if (levelName == "Tut2") {
            GameObject tutorial = TutorialCanvas();
            // The dotted line starts empty, with fillAmount 0.
            Image dottedLine = Add<Image>(Ui("DottedLine", tutorial.transform), "fillAmount", 0f);
            Add<TutorialBehaviourLvl2>(tutorial, "m_cEnemyTutorialFormation", EnemyFormation(enemies, 60), "m_cPlayerTutorialFormation", formation,
                "m_cCapturePoint", capturePoint, "m_cCaptainPointerArrow", Ui("CaptainArrow", tutorial.transform),
                "m_cSpawnUnitButton", spawnButton, "m_cSpriteDottedFormationDrawLine", dottedLine.gameObject);
            // Tut2 hides the whole spawn button together with its meter.
            spawnButton.SetActive(false);
        } else if (levelName == "World 1-1") {
            // World 1-1's tutorial is a plain object, not a canvas.
            GameObject tutorial = Obj("Tutorial", null);
            GameObject bubble = Ui("TextBubble", tutorial.transform);
            Add<AudioSource>(bubble);
            Label("Text", bubble.transform, "");
            FirstLevelTutorial firstLevel = Add<FirstLevelTutorial>(tutorial);
            GameObject switchButton = ButtonTo("SwitchButton", tutorial.transform, firstLevel.StartFourthSwitchStep).gameObject;
            GameObject secondFormation = Obj("SecondFormation", players, -10, 0, 0);
            // Three units with renderers stand at x -10, -8 and -6, height 0.5.
            for (int i = 0; i < 3; i++) Add<Renderer>(Obj("Unit " + i, secondFormation.transform, -10 + 2 * i, 0.5f, 0));
            GameObject tutorialPoints = Obj("TutorialPoints", tutorial.transform);
            Add<Renderer>(Obj("Point", tutorialPoints.transform, 0, 0, 15));
            GameObject wayPoint = Obj("WayPoint", Obj("WayPoints", tutorial.transform).transform, 0, 0, 30);
            // The waypoint at (0, 0, 30) gets step 3 and an 8 by 2 by 8 trigger box.
            Add<WayPoint>(wayPoint, "stepToInitiate", 3);
            Add<BoxCollider>(wayPoint, "isTrigger", true, "size", new Vector3(8, 2, 8));
            List<string> messages = new List<string>();
            // Seventeen numbered messages fill the list.
            for (int i = 0; i < 17; i++) messages.Add("Message " + i);
            // This is set last, once the switch button, second formation and points exist. The two
            // formation buttons are the Shapes and Distributions groups.
            SetAll(firstLevel, "m_cSwitchButton", switchButton, "m_cSecondFormation", secondFormation, "m_cFormationButton1", shapes.gameObject,
                "m_cFormationButton2", distributions.gameObject, "m_cTutorialPoints", tutorialPoints, "m_cTextBubble", bubble, "m_lTutorialMessagesList", messages);
        }
    }

    static void SetAll(object target, params object[] members)
    {
        // Members are read as name and value pairs: an odd count throws IndexOutOfRangeException
        // at the last name, and a name that is not a string throws InvalidCastException.
        for (int i = 0; i < members.Length; i += 2) Set(target, (string)members[i], members[i + 1]);
    }

    // A tutorial's canvas: BlackOverlay, TextArea with its text, and HandObjects with the tap
    // circle and the hand.
    static GameObject TutorialCanvas()
    {
        GameObject tutorial = Ui("Tutorial", null);
        Add<Canvas>(tutorial);
        // Black at half opacity.
        Add<Image>(Ui("BlackOverlay", tutorial.transform), "color", new Color(0, 0, 0, 0.5f));
        Label("Text", Ui("TextArea", tutorial.transform).transform, "");
        Transform hand = Ui("HandObjects", tutorial.transform).transform;
        Add<Image>(Ui("TapCircle", hand));
        Add<Image>(Ui("Hand", hand));
        return tutorial;
    }

    // An enemy formation: its soldiers at child 0 and its captain at child 1/0.
    static GameObject EnemyFormation(Transform enemies, float x)
    {
        // Soldiers is made before Captains so they become child 0 and child 1. The soldier stands
        // 2 to the right of x, and the captain, with 50 health, stands at x.
        GameObject formation = Obj("EnemyFormation", enemies, x, 0, 0);
        Enemy("EnemySoldier", Obj("Soldiers", formation.transform, x, 0, 0).transform, 10, x + 2, 0);
        Enemy("Captain", Obj("Captains", formation.transform, x, 0, 0).transform, 50, x, 0);
        return formation;
    }
}
