using System;
using Chronos;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using WelbeVel;
using WelbeVel.Menus;
using WelbeVel.Rateme;
using Menu = WelbeVel.Menus.MenuManager.Menu;

/// <summary>
/// What the scene and prefab files hold: the three scenes in build order and the prefabs, with the
/// tags, layers and inspector values that the scripts test. Clips and sprites are blank placeholders.
/// </summary>
public static class Game
{
    /// <summary>
    /// Built by BuildPrefabs on each Boot and read by the scene builders, so the prefabs must exist
    /// before any scene is built.
    /// </summary>
    static CarPlayer truck, bigTruck;
    static Mission truckMission, airMission, levelTwoMission;

    /// <summary>Starts the game as the device does: the prefabs, the scenes, then scene 0.</summary>
    public static void Boot(string prefsFile)
    {
        // Clears the previous run before anything is made, so every Boot starts from an empty
        // world.
        Engine.Reset();
        Engine.PrefsFile = prefsFile;
        // The phone held at the tilt that TiltControls reads as level.
        Input.acceleration = new Vector3(0, -0.7071f, -0.7071f);
        // The scene builders use truck, bigTruck and the missions, so this must come before the
        // scenes are added.
        BuildPrefabs();
        Engine.AddScene("Splash", Splash);
        Engine.AddScene("MainMenu", MainMenu);
        Engine.AddScene("ParkingGame", ParkingGame);
        // Indices follow the AddScene order: 0 is Splash, 1 MainMenu, 2 ParkingGame.
        SceneManager.LoadScene(0);
        Engine.Frame();
    }

    #region helpers
    static GameObject Obj(string name, Transform parent = null, bool active = true)
    {
        var go = new GameObject(name);
        // worldPositionStays is false, so the new object keeps its zero local position under the
        // parent.
        if (parent != null) go.transform.SetParent(parent, false);
        go.SetActive(active);
        return go;
    }

    static T Add<T>(string name, Transform parent = null, bool active = true) where T : Component =>
        Obj(name, parent, active).AddComponent<T>();

    /// <summary>
    /// A blank asset that only carries a name.
    /// </summary>
    static T Asset<T>(string name) where T : UnityEngine.Object, new() => new T { name = name };

    static Menu NewMenu(string name, GameObject menu, float timeScale) =>
        new Menu { name = name, menu = menu, timeScale = timeScale };

    static MessageMenu Message(string name, Transform parent)
    {
        var m = Add<MessageMenu>(name, parent, false);
        m.text = m.gameObject.AddComponent<Text>();
        return m;
    }

    /// <summary>
    /// The object is named after its type, so a command can find it as, for example, "GameManager".
    /// </summary>
    static T Manager<T>() where T : Component => Add<T>(typeof(T).Name);
    #endregion

    #region prefabs
    static void BuildPrefabs()
    {
        // The root is inactive, so the prefabs under it are never active in the hierarchy;
        // DontDestroyOnLoad keeps them across scene loads.
        var root = Obj("Prefabs", null, false);
        UnityEngine.Object.DontDestroyOnLoad(root);
        var car = Vehicle("Car", "Car", root.transform);
        truck = Truck("Truck", 100, car, root.transform);
        bigTruck = Truck("BigTruck", 150, car, root.transform);

        // The airplane is tagged "Car", the same as the car, so scripts that test the tag treat it
        // as a car.
        var plane = Vehicle("Airplane", "Car", root.transform, true);
        var airplane = plane.GetComponent<Airplane>();
        plane.GetComponent<Rigidbody>().mass = 1000;
        // Speeds are per physics step (5 to 25 units a second); the stall speed is a squared speed.
        airplane._minForwardSpeed = 250;
        airplane._maxForwardSpeed = 1250;
        airplane._StallSpeed = 100;
        airplane.propellerPitchMin = 0.8f;
        airplane.propellerPitchMax = 1.6f;
        airplane.PropellerClip = Asset<AudioClip>("Propeller");
        airplane.ExplosionClip = Asset<AudioClip>("Explosion");
        airplane.AirplaneModel = Obj("Model", plane.transform);
        airplane.propellerModel = new[] { Obj("Propeller", airplane.AirplaneModel.transform).transform };
        airplane.particleExplosion = Obj("Explosion", plane.transform);
        Add<ParticleSystem>("Fire", airplane.particleExplosion.transform).gameObject.AddComponent<Timeline>();
        // Found only after Vehicle has added the WheelColliders; true includes inactive children.
        airplane.Wheels = plane.GetComponentsInChildren<WheelCollider>(true);

        truckMission = NewMission<Mission>("Mission1", root.transform, 60, 30, ("Spot1", false), ("Spot2", true));
        airMission = NewMission<AirPlaneMission>("AirMission", root.transform, 90, 45, ("Runway", false));
        ((AirPlaneMission)airMission).airplane = airplane;
        levelTwoMission = NewMission<Mission>("Mission3", root.transform, 60, 30, ("Spot1", false));
    }

    /// <summary>
    /// A vehicle on layer 14 with its wheels, cameras and engine sound. The road holds it up, so no
    /// gravity. The airplane's parts come before CarPlayer, so a crash is seen before the damage.
    /// </summary>
    static CarPlayer Vehicle(string name, string tag, Transform parent, bool airplane = false)
    {
        var go = Obj(name, parent);
        go.tag = tag;
        go.layer = KillZone.LAYER_CAR;
        go.AddComponent<BoxCollider>();
        go.AddComponent<Rigidbody>().useGravity = false;
        go.AddComponent<AxisCarController>();
        go.AddComponent<SoundController>();
        go.AddComponent<AudioSource>().clip = Asset<AudioClip>(name + "Engine");
        go.AddComponent<Timeline>();
        foreach (var wheelTag in new[] { "FrontLeftWheel", "FrontRightWheel", "BackWheel" })
        {
            var wheel = Obj(wheelTag, go.transform);
            wheel.tag = wheelTag;
            wheel.layer = KillZone.LAYER_CAR;
            // Only the airplane gets WheelColliders; a car's wheels are plain boxes.
            if (airplane) wheel.AddComponent<WheelCollider>(); else wheel.AddComponent<BoxCollider>();
        }
        if (airplane)
        {
            go.AddComponent<TiltControls>();
            go.AddComponent<Airplane>();
            go.AddComponent<AirplaneRecorder>();
            go.AddComponent<AirplaneAudio>();
        }
        var vehicle = go.AddComponent<CarPlayer>();
        vehicle.gameOverHitSound = Asset<AudioClip>("Crash");
        vehicle.cameraSettings = new[]
        {
            CameraAt(CameraSettings.CamPos.Back, go, -6, Obj("CamReverse", go.transform).transform),
            CameraAt(CameraSettings.CamPos.Front, go, 4, null),
            CameraAt(CameraSettings.CamPos.Top, go, 0, null)
        };
        return vehicle;
    }

    static CameraSettings.CameraInfo CameraAt(CameraSettings.CamPos pos, GameObject vehicle, float z, Transform reverse)
    {
        var target = Obj("Cam" + pos, vehicle.transform).transform;
        // The targets sit 2 units up: the back one 6 behind, the front one 4 ahead, the top one
        // over the centre.
        target.localPosition = new Vector3(0, 2, z);
        return new CameraSettings.CameraInfo
        {
            camType = pos, target = target, InReverseTarget = reverse,
            distance = pos == CameraSettings.CamPos.Top ? 12 : 6, height = pos == CameraSettings.CamPos.Top ? 10 : 2
        };
    }

    static CarPlayer Truck(string name, float health, CarPlayer car, Transform parent)
    {
        var truck = Vehicle(name, "Truck", parent);
        // The two trucks differ only in health: 100 for Truck and 150 for BigTruck.
        var shop = truck.gameObject.AddComponent<ShopItem>();
        shop.health = health;
        shop.car = car.gameObject;
        var trailer = Add<BoxCollider>("Trailer", truck.transform);
        trailer.tag = "Trailer";
        trailer.gameObject.layer = KillZone.LAYER_CAR;
        return truck;
    }

    static T NewMission<T>(string name, Transform parent, float time, float record, params (string name, bool car)[] spots) where T : Mission
    {
        var mission = Add<T>(name, parent);
        mission.missionTime = time;
        mission.recordTime = record;
        mission.spawnPoint = Add<SpawnPoint>("CarSpawn", mission.transform);
        // The car spawns 1 unit up and 3 behind the mission's origin.
        mission.spawnPoint.transform.localPosition = new Vector3(0, 1, -3);
        mission.truckSpawnPoint = Add<TruckSpawnPoint>("TruckSpawn", mission.transform);
        // One MissionSettings for each spot, in the order given; carParking repeats the spot's own
        // flag.
        mission.missionSettings = Array.ConvertAll(spots, s => new MissionSettings { parkspot = Spot(s.name, s.car, mission.transform), carParking = s.car });
        return mission;
    }

    static ParkSpot Spot(string name, bool carPark, Transform mission)
    {
        var spot = Add<ParkSpot>(name, mission);
        // Car spots are moved 10 along x, so Mission1's Spot1 (0,0,20) and Spot2 (10,0,20) do not
        // overlap.
        spot.transform.localPosition = new Vector3(carPark ? 10 : 0, 0, 20);
        spot.carPark = carPark;
        spot.gameObject.AddComponent<BoxCollider>().isTrigger = true;
        spot.ParkHitBox = new[] { Add<ParkHitBox>("HitBox", spot.transform) };
        spot.ParkHitBox[0].gameObject.AddComponent<BoxCollider>().isTrigger = true;
        var lines = Add<MeshRenderer>("Lines", spot.transform);
        lines.sharedMaterial = Asset<Material>(name + "Lines");
        spot.meshRenderer = new[] { lines };
        spot.ParkingText = Obj("ParkingText", spot.transform);
        return spot;
    }
    #endregion

    #region scenes
    static void Splash()
    {
        var init = Manager<Initialization>();
        init.logoTime = 2;
        init.slider = Add<Slider>("LoadingBar");
        init.onAuthenticate = new UnityEvent();
        // The splash reports its screen, so the analytics manager starts here and is kept.
        Manager<AnalyticsManager>();
    }

    static void MainMenu()
    {
        var gameData = Manager<GameData>();
        // The order of the cars sets their indices: 0 is Truck, 1 is BigTruck.
        gameData.cars = new[] { truck, bigTruck };
        // The prefix plus a level index gives "level_0" and "level_1", the keys of the
        // leaderboards below.
        gameData.highScorePrefix = "level_";
        var levels = Manager<LevelManager>();
        // Level 0 holds the truck and airplane missions; level 1 holds one mission; each needs 3
        // stars.
        levels.levelMissions = new System.Collections.Generic.List<LevelManager.LevelMissions>
        {
            new LevelManager.LevelMissions { missions = new[] { truckMission, airMission }, starsToComplete = 3 },
            new LevelManager.LevelMissions { missions = new[] { levelTwoMission }, starsToComplete = 3 }
        };
        var audio = Manager<AudioManager>();
        audio.musicAudioSource = audio.gameObject.AddComponent<AudioSource>();
        audio.fxAudioSource = audio.gameObject.AddComponent<AudioSource>();
        Manager<LoadingScreen>();
        Manager<AnalyticsManager>();
        Manager<SocialManager>().leaderBoards = new[]
        {
            new SocialManager.LeaderBoard { key = "level_0", id = "board_level_0" },
            new SocialManager.LeaderBoard { key = "level_1", id = "board_level_1" }
        };
        Manager<RatemeHandler>();

        var menus = Manager<MenuManager>();
        // The positions in this array are the menu indices: 0 Main, 1 Message, 2 PurchaseFailed, 3
        // Purchased, 4 Pause, 5 Rate.
        menus.menus = new[]
        {
            NewMenu("Main", Obj("MainMenu", menus.transform, false), 1),
            NewMenu("Message", Message("Message", menus.transform).gameObject, 1),
            NewMenu("PurchaseFailed", Message("PurchaseFailed", menus.transform).gameObject, 1),
            NewMenu("Purchased", Message("Purchased", menus.transform).gameObject, 1),
            NewMenu("Pause", Obj("Pause", menus.transform, false), 0),
            NewMenu("Rate", Obj("Rate", menus.transform, false), 1)
        };
        menus.startupMenu = 0;
        // Index 4 is Pause, the only menu whose time scale is 0.
        menus.pauseMenu = 4;

        var iap = Manager<IAPManagers>();
        // Index 2 is PurchaseFailed; productPurchaseMessage 3 below is Purchased.
        iap.failPurchaseMenu = 2;
        var coins = Add<IAPCoinsProductButton>("CoinsButton", iap.transform);
        coins.productId = "coins_10";
        coins.coins = 10;
        coins.productPurchaseMessage = 3;
        coins.coinsText = coins.gameObject.AddComponent<Text>();
        var money = Add<IAPMoneyProductButton>("MoneyButton", iap.transform);
        money.productId = "money_5000";
        money.money = 5000;
        money.productPurchaseMessage = 3;
        money.moneyText = money.gameObject.AddComponent<Text>();
        Add<WelbeVel.IAP.vg_IAPProductButton>("NoAdsButton", iap.transform).productId = "no_ads";

        Manager<MenuMusic>().menuSound = Asset<AudioClip>("MenuMusic");
    }

    static void ParkingGame()
    {
        var manager = Manager<GameManager>();
        manager.clock = Manager<GlobalClock>();
        // These are indices into GameMenus below: 0 GameOver, 1 GameFinish; pauseMenu 2 is Pause.
        manager.GameOverMenuName = 0;
        manager.GameFinishMenuName = 1;
        manager.gameMusic = Asset<AudioClip>("GameMusic");
        manager.missionfinishSounds = Asset<AudioClip>("MissionFinish");
        manager.missionFailedSounds = Asset<AudioClip>("MissionFailed");

        var cam = Obj("MainCamera");
        // The tag lets Camera.main find this camera.
        cam.tag = "MainCamera";
        cam.transform.localPosition = new Vector3(0, 3, -8);
        cam.AddComponent<Camera>();
        cam.AddComponent<CarCameras>();
        cam.AddComponent<CameraFilterPack_TV_VHS>();

        var hud = Manager<GameHud>();
        var h = hud.transform;
        hud.timerUI = Add<TimerUI>("Timer", h);
        hud.timerUI.timerText = hud.timerUI.gameObject.AddComponent<Text>();
        hud.countDown = Add<CountDown>("CountDown", h);
        hud.countDown.countText = hud.countDown.gameObject.AddComponent<Text>();
        var parkTimer = Add<Image>("ParkTimer", h);
        hud.parkTimer = parkTimer.gameObject.AddComponent<ParkTimer>();
        // The sprites show in this order: two, one, then parked.
        hud.parkTimer.timeSprites = new[] { Asset<Sprite>("Two"), Asset<Sprite>("One"), Asset<Sprite>("Parked") };
        hud.parkTimer.wrongParking = Asset<Sprite>("WrongWay");
        hud.parkTimer.tickSound = Asset<AudioClip>("Tick");
        hud.parkTimer.completeSound = Asset<AudioClip>("Parked");
        hud.spotFinder = Add<SpotFinder>("SpotFinder", h);
        // The cast only works because the object is made with RectTransform as its transform.
        hud.spotFinder.UI_Element = (RectTransform)new GameObject("Arrow", typeof(RectTransform)).transform;
        hud.spotFinder.UI_Element.SetParent(hud.spotFinder.transform, false);
        hud.gearShiftArrows = new[] { Obj("GearP", h), Obj("GearR", h), Obj("GearN", h), Obj("GearD", h) };
        hud.cameraHelp = Obj("CameraHelp", h);
        hud.objectiveText = Add<Text>("Objective", h);
        hud.carControlls = Obj("CarControls", h);
        // Starts inactive, so the car controls are the ones shown at first.
        hud.airplaneControlls = Obj("AirplaneControls", h, false);
        var throttle = Add<Slider>("Throttle", hud.airplaneControlls.transform);
        throttle.gameObject.AddComponent<ThrottleSlider>().TutorialArrows = Obj("ThrottleArrows", throttle.transform);
        var tutorial = Add<FlyingTutorial>("Tutorial", hud.airplaneControlls.transform);
        tutorial.parent = tutorial.gameObject;
        tutorial.controls = Obj("Phone", tutorial.transform);
        tutorial.tutorialText = tutorial.gameObject.AddComponent<Text>();
        tutorial.tutOne = "Tilt forward and back to dive and climb";
        tutorial.tutTwo = "Tilt left and right to turn";

        var menus = Add<MenuManager>("GameMenus");
        var failed = Add<MissionFailedMenu>("GameOver", menus.transform, false);
        failed.missionFailText = failed.gameObject.AddComponent<Text>();
        var done = Add<MissionCompletedMenu>("GameFinish", menus.transform, false);
        done.currentTime = Add<Text>("CurrentTime", done.transform);
        done.yourBestTime = Add<Text>("BestTime", done.transform);
        done.reward = Add<Text>("Reward", done.transform);
        done.stars = new[] { Obj("Star1", done.transform), Obj("Star2", done.transform), Obj("Star3", done.transform) };
        menus.menus = new[]
        {
            NewMenu("GameOver", failed.gameObject, 1),
            NewMenu("GameFinish", done.gameObject, 1),
            NewMenu("Pause", Obj("Pause", menus.transform, false), 0),
            NewMenu("Rate", Obj("Rate", menus.transform, false), 1)
        };
        menus.pauseMenu = 2;

        var lights = Manager<TrafficLightsManager>();
        lights.interval = 10;
        lights.group1 = new[] { Light("Light1") };
        lights.group2 = new[] { Light("Light2") };
        var trafficText = Add<RedTrafficText>("TrafficText");
        trafficText.text = trafficText.gameObject.AddComponent<Text>();

        var water = Add<KillZone>("Water");
        water.tag = "Water";
        water.gameObject.AddComponent<BoxCollider>().isTrigger = true;
        // The wall is a solid box, unlike the water's trigger.
        Add<BoxCollider>("Wall");

        var floors = Add<FloorActivator>("FloorTrigger");
        floors.gameObject.AddComponent<BoxCollider>().isTrigger = true;
        floors.floorOne = Add<MirrorReflectionCustom>("Floor1");
        floors.floorTwo = Add<MirrorReflectionCustom>("Floor2");
        floors.floorThree = Add<MirrorReflectionCustom>("Floor3");
        floors.FloorToActivate = 2;
        var roof = Add<FloorDesactivator>("RoofTrigger");
        roof.gameObject.AddComponent<BoxCollider>().isTrigger = true;
        roof.objectsToDisable = new[] { Add<MeshRenderer>("Roof") };

        var cones = Add<Arranger>("Cones");
        // Three cones at x = 0, 1 and 2, one unit forward of Cones.
        for (int i = 0; i < 3; i++) Obj("Cone" + i, cones.transform).transform.localPosition = new Vector3(i, 0, 1);
    }

    static TrafficLight Light(string name)
    {
        var light = Add<TrafficLight>(name);
        light.gameObject.AddComponent<BoxCollider>().isTrigger = true;
        // The child tags are how the red and green lamps are told apart.
        Obj("Red", light.transform).tag = "RedLight";
        Obj("Green", light.transform).tag = "GreenLight";
        return light;
    }
    #endregion
}
