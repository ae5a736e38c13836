// The scenes the engine would load from scene files: the host builds their GameObjects and the
// project's components and wires the serialized fields as the editor would. Art is blank.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using DLCSystem;
using GM.Localization;
using TalroDor.VSRATE;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using VALRABEX.Plugins.DailyReward;
using VALRABEX.Plugins.RewardSpin;

/// <summary>
/// Registers "Menu" and "Map1".."Map6" (one shared map layout) with the engine.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// Twenty missions are built per map, and each time-mode page also gets twenty level buttons,
    /// so mission m pairs with the button at sibling index m - 1.
    /// </summary>
    private const int MissionCount = 20;
    /// <summary>
    /// Twenty rival levels are split into pages of three. Tracing RivalLevelsScreen, that makes
    /// seven pages, and the last one holds only ids 18 and 19.
    /// </summary>
    private const int RivalLevelCount = 20;

    /// <summary>
    /// Set once by Register and read by BuildMenu and BuildMap on every build, so every menu and
    /// map built during the run gets the same isDLC value.
    /// </summary>
    private static bool isDlc;

    /// <summary>How many scenes were built so far; the host runs a new scene's first frame.</summary>
    internal static int Builds { get; private set; }

    /// <summary>dlc sets isDLC on MenuManager and GameManager, so maps come from bundles.</summary>
    public static void Register(bool dlc)
    {
        // Stored before registering because the builders run later, whenever the engine loads a
        // scene, and read the flag only then.
        isDlc = dlc;
        // Registered under "Menu", the name Host.Start loads right after Register, so this builder
        // runs first.
        Engine.RegisterScene("Menu", BuildMenu);
        // Each MapType value is registered under its ToString name, and all of them share
        // BuildMap, so every map scene has the identical layout. Each scene name equals its enum
        // name.
        foreach (MapType map in Enum.GetValues(typeof(MapType)))
        {
            Engine.RegisterScene(map.ToString(), BuildMap);
        }
    }

    // ---------------------------------------------------------------- Menu

    private static void BuildMenu()
    {
        // Counted before anything is built. Host.Frame compares Builds before and after a frame to
        // decide whether to run the new scene's first frame.
        Builds++;
        // One PlayerData asset feeds both the DataContainer and the garage, which reads its truck
        // list and upgrade steps from it.
        PlayerData data = Resources.Load<PlayerData>("PlayerData");

        // First, so its Awake loads the save before any other script reads the data.
        GameObject dataObject = Obj("DataContainer");
        DataContainer container = dataObject.AddComponent<DataContainer>();
        container.playerData = data;
        // The SaveDataContainer sits on the same object as the DataContainer and is assigned to it
        // directly.
        container.SaveData = dataObject.AddComponent<SaveDataContainer>();
        Obj("DLCManagerCreator").AddComponent<DLCManagerCreator>();
        Obj("LocalizationService").AddComponent<LocalizationService>();

        // MenuManager's object is the UI root: every screen, popup and link group below is
        // parented to this transform.
        MenuManager menu = Add<MenuManager>("MenuManager");
        Transform ui = menu.transform;
        // Set writes through reflection and finds the field even when it is not public. A
        // misspelled name throws MissingFieldException and stops the build.
        Set(menu, "isDLC", isDlc);
        // A one-element gold label array, with the Text under a TopBar object and starting at "0".
        menu.goldLabels = new[] { Label("Gold", Obj("TopBar", ui).transform, "0") };

        // Built first because it needs the MenuManager for its CarCategory listener. That lambda
        // reads menu.chooseCarCategoryScreen only when clicked, so assigning the field two lines
        // later is enough.
        ChooseMapScreen mapScreen = MapScreen(menu, ui);
        menu.chooseMapScreen = mapScreen;
        menu.chooseCarCategoryScreen = CarCategoryScreen(ui);
        menu.chooseGameModeScreen = GameModeScreen(ui);
        // Garage takes the same PlayerData for its monster truck display objects and upgrade knob
        // counts.
        menu.garageScreen = Garage(ui, data);
        menu.chooseTimeModeLevels = TimeLevelsScreen(ui);
        menu.chooseRivalModeLevels = RivalLevelsScreen(ui);

        // The earn button and the wheel sit in the garage: the wheel's discount goes to its next purchase.
        EarnButton(menu.garageScreen.transform);
        // The spin panel is built under the garage screen, and its handler is handed to
        // RewardSpinScript further down.
        RewardSpinUIHandler spinPanel = SpinPanel(menu.garageScreen.transform);
        Transform links = Obj("URLButtons", ui).transform;
        // A single URLButton on the container, whose two methods become the click listeners of the
        // two child buttons.
        URLButton url = links.gameObject.AddComponent<URLButton>();
        Btn("MoreGames", links, url.FreeGamesBtn);
        Btn("RateGame", links, url.RateUs);
        Button showRating = Btn("ShowRating", ui);
        // The component goes on the button's own object. Its text field points at a child label,
        // and its OnClicked is wired only once the component exists.
        ButtonShowRatingWindows show = showRating.gameObject.AddComponent<ButtonShowRatingWindows>();
        show.text = Label("ShowRatingLabel", showRating.transform);
        showRating.onClick.AddListener(show.OnClicked);
        // The daily reward object is parented to the menu root, not to the map screen, but it is
        // stored in the map screen's _dailyReward field.
        Set(mapScreen, "_dailyReward", DailyReward(ui));
        Set(menu, "_infoPopup", InfoPopup(ui));
        // RateUs puts a RateUsManager at the scene root and its window under the UI root. The map
        // build calls it too, so each scene gets its own.
        RateUs(ui);
        Set(menu, "_loading", Loading(ui));

        // A root-level object that pairs the wheel setup asset with the spin panel handler built
        // earlier.
        RewardSpinScript spin = Add<RewardSpinScript>("RewardSpin");
        spin.spinWheelSetup = Resources.Load<SpinWheelSetup>("SpinWheelSetup");
        spin.rewardSpinUIHandler = spinPanel;
        // Each sound gets its own root object named after it.
        Set(menu, "_buySnd", Add<AudioSource>("BuySound"));
        Set(menu, "_upgradeSnd", Add<AudioSource>("UpgradeSound"));
    }

    /// <summary>Six map tiles in MapType order, the car category button and the DLC parts.</summary>
    private static ChooseMapScreen MapScreen(MenuManager menu, Transform ui)
    {
        // The only menu screen built active; the car category, game mode, garage and level screens
        // all start inactive.
        ChooseMapScreen screen = Add<ChooseMapScreen>("ChooseMapScreen", ui);
        Transform tiles = Obj("MapTiles", screen.transform).transform;
        var mapButtons = new List<MapButton>();
        var tileButtons = new List<Button>();
        var downloadButtons = new List<Button>();
        // Enum order fixes tile order. The three lists filled below stay parallel, so index i
        // means the same map in mapButtons, _mapButtons and _downloadButtons.
        foreach (MapType map in Enum.GetValues(typeof(MapType)))
        {
            string n = map.ToString();
            Button tile = Btn(n, tiles);
            Transform t = tile.transform;
            MapButton mapButton = tile.gameObject.AddComponent<MapButton>();
            Set(mapButton, "_mapButton", tile);
            Set(mapButton, "_mapLabel", Label(n + "Label", t, n));
            Set(mapButton, "_lockImage", Img(n + "Lock", t));
            Set(mapButton, "_mapAvatar", Img(n + "Avatar", t));
            Set(mapButton, "_mapType", map);
            // The Play child's click calls OpenMap, and the field receives the child's GameObject,
            // not the Button.
            Set(mapButton, "LoadMapBtn", Btn(n + "Play", t, mapButton.OpenMap).gameObject);

            // Lowercase enum name plus "bundle", for example Map1 gives "map1bundle".
            string bundle = n.ToLowerInvariant() + "bundle";
            // The download frame, the Download button and the Downloaded label all start inactive;
            // only the tile and its Play button show.
            GameObject frame = Obj(n + "DownloadFrame", t, false);
            DLCDownloader downloader = frame.AddComponent<DLCDownloader>();
            downloader.bundleName = bundle;
            downloader.progressBar = Add<Slider>(n + "Progress", frame.transform);
            downloader.progressText = Label(n + "ProgressText", frame.transform, "0 %");
            downloader.bytesText = Label(n + "Bytes", frame.transform);
            // The Cancel button lives inside the frame, so it shows only while the frame is
            // active.
            Btn(n + "Cancel", frame.transform, downloader.CancelDownload);
            Button download = Btn(n + "Download", t, downloader.DownloadFile, false);
            downloader.downloadButton = download.gameObject;
            downloader.downloadFrame = frame;
            downloader.finishedButton = Label(n + "Downloaded", t, "Downloaded", false).gameObject;
            Set(mapButton, "DlcDownloader", downloader);
            // The comparison uses MapType's underlying values, so only the values up to Map4 get a
            // CheckForDownloadDlc. Later maps still get a downloader, just not this component.
            if (map <= MapType.Map4)
            {
                CheckForDownloadDlc check = tile.gameObject.AddComponent<CheckForDownloadDlc>();
                check.BundleName = bundle;
                Set(check, "downloadFrame", frame);
                Set(check, "downloadButton", download.gameObject);
            }
            mapButtons.Add(mapButton);
            tileButtons.Add(tile);
            downloadButtons.Add(download);
        }
        screen.mapButtons = mapButtons.ToArray();
        Set(screen, "_mapButtons", tileButtons.ToArray());
        Set(screen, "_downloadButtons", downloadButtons.ToArray());
        // The lambda reads the field at click time and opens the category screen through
        // MenuManager.OpenScreen.
        Btn("CarCategory", screen.transform, () => menu.OpenScreen(menu.chooseCarCategoryScreen));
        return screen;
    }

    private static ChooseCarCategoryScreen CarCategoryScreen(Transform ui)
    {
        ChooseCarCategoryScreen screen = Add<ChooseCarCategoryScreen>("ChooseCarCategoryScreen", ui, false);
        // Each tuple pairs a car type with the screen's private field that receives that
        // category's button.
        var categories = new[]
        {
            (CarType.Offroad, "_offroadButton"),
            (CarType.MonsterTruck, "_monsterButton"),
            (CarType.Truck, "_truckButton"),
        };
        foreach ((CarType type, string field) in categories)
        {
            // Names come from the enum, for example CarType.Offroad gives "OffroadCategory" with
            // child "OffroadCategoryLabel" showing "Offroad".
            Button button = Btn(type + "Category", screen.transform);
            ChooseCarCategoryButton category = button.gameObject.AddComponent<ChooseCarCategoryButton>();
            Set(category, "_carType", type);
            Set(category, "_categoryButton", button);
            Set(category, "_categoryLabel", Label(type + "CategoryLabel", button.transform, type.ToString()));
            // The same Button is referenced twice: by the category component's _categoryButton and
            // by the screen's own field.
            Set(screen, field, button);
        }
        Set(screen, "_backButton", Btn("CategoryBack", screen.transform));
        return screen;
    }

    private static ChooseGameModeScreen GameModeScreen(Transform ui)
    {
        ChooseGameModeScreen screen = Add<ChooseGameModeScreen>("ChooseGameModeScreen", ui, false);
        Transform s = screen.transform;
        Set(screen, "_mapName", Label("MapName", s));
        // Each tuple gives the object name, the stem of the field names and the label text.
        var modes = new[]
        {
            ("TimeMode", "timeMode", "Time"),
            ("RivalsMode", "rivalsMode", "Rivals"),
            ("Garage", "garage", "Garage"),
        };
        foreach ((string name, string field, string text) in modes)
        {
            Button button = Btn(name, s);
            // Field names are assembled from the stem, for example "timeMode" gives
            // _timeModeButton and _timeModeLabel.
            Set(screen, "_" + field + "Button", button);
            Set(screen, "_" + field + "Label", Label(name + "Label", button.transform, text));
        }
        Set(screen, "_backButton", Btn("GameModeBack", s));
        return screen;
    }

    /// <summary>One inactive page per map, twenty level buttons each: the sibling index is the mission.</summary>
    private static ChooseTimeModeLevelsScreen TimeLevelsScreen(Transform ui)
    {
        // Pages are added in MapType order, so _maps[i] is the page for the i-th enum value.
        ChooseTimeModeLevelsScreen screen = Add<ChooseTimeModeLevelsScreen>("ChooseTimeModeLevels", ui, false);
        var pages = new List<GameObject>();
        foreach (MapType map in Enum.GetValues(typeof(MapType)))
        {
            // Every page starts inactive, and none is shown at build time.
            GameObject page = Obj("TimeLevels" + map, screen.transform, false);
            for (int i = 1; i <= MissionCount; i++)
            {
                // For example, Map2 and i = 3 give "Map2Level3", with children "Map2Level3Lock"
                // and "Map2Level3Index". The index label starts empty.
                string n = map + "Level" + i;
                Button button = Btn(n, page.transform);
                TimeModeLevelButton level = button.gameObject.AddComponent<TimeModeLevelButton>();
                Set(level, "_levelButton", button);
                Set(level, "_lockImage", Img(n + "Lock", button.transform));
                Set(level, "_levelIndex", Label(n + "Index", button.transform));
            }
            pages.Add(page);
        }
        Set(screen, "_maps", pages.ToArray());
        Set(screen, "_backButton", Btn("TimeLevelsBack", screen.transform));
        return screen;
    }

    /// <summary>Pages of three levels in one container (page i holds levels 3i..3i+2); the first shows.</summary>
    private static ChooseRivalsModeLevelsScreen RivalLevelsScreen(Transform ui)
    {
        ChooseRivalsModeLevelsScreen screen = Add<ChooseRivalsModeLevelsScreen>("ChooseRivalModeLevels", ui, false);
        Transform container = Obj("RivalPages", screen.transform).transform;
        var pages = new List<GameObject>();
        var buttons = new List<RivalsModeLevelButton>();
        for (int id = 0; id < RivalLevelCount; id++)
        {
            // A new page opens at ids 0, 3, 6 and so on. Only the first is active, because
            // pages.Count is 0 only on that call. For example, id 3 creates inactive RivalPage2.
            if (id % 3 == 0)
            {
                pages.Add(Obj("RivalPage" + (pages.Count + 1), container, pages.Count == 0));
            }
            string n = "RivalLevel" + (id + 1);
            // The button always goes on the most recently created page.
            Button button = Btn(n, pages[pages.Count - 1].transform);
            Transform b = button.transform;
            RivalsModeLevelButton level = button.gameObject.AddComponent<RivalsModeLevelButton>();
            Set(level, "_levelButton", button);
            Set(level, "_lockImage", Img(n + "Lock", b));
            Set(level, "_rivalName", Label(n + "Name", b));
            Set(level, "_rivalAvatar", Img(n + "Avatar", b));
            Set(level, "_reward", Label(n + "Reward", b));
            Set(level, "_difficultyImage", Img(n + "Difficulty", b));
            buttons.Add(level);
        }
        Set(screen, "_screens", pages.ToArray());
        // _buttons is flat in id order, so button k sits on page k / 3 (integer division).
        Set(screen, "_buttons", buttons.ToArray());
        Set(screen, "_leftButton", Btn("RivalsLeft", screen.transform));
        Set(screen, "_rightButton", Btn("RivalsRight", screen.transform));
        Set(screen, "_backButton", Btn("RivalsBack", screen.transform));
        return screen;
    }

    /// <summary>One display object per monster truck, stat bars, buy/upgrade and the upgrade popups.</summary>
    private static GarageScreen Garage(Transform ui, PlayerData data)
    {
        // Garage starts inactive, like the other secondary screens.
        GarageScreen garage = Add<GarageScreen>("GarageScreen", ui, false);
        Transform g = garage.transform;
        // First with a predicate throws InvalidOperationException when carsData has no
        // MonsterTruck category, which stops the menu build.
        CarCategory trucks = data.carsData.cars.First(c => c.carType == CarType.MonsterTruck);
        // One inactive display object per truck, in carsData order, named "Garage" plus the car
        // key.
        garage.monstertrucksCars = trucks.cars.Select(c => Obj("Garage" + c.CarKey, g, false)).ToArray();

        // Enum.GetValues returns values in ascending order. Indicators, upgrade tabs and popups
        // all follow that order, so index i means the same property in _indicators,
        // _upgradeButtons and _upgradePopups.
        CarPropertyType[] properties = (CarPropertyType[])Enum.GetValues(typeof(CarPropertyType));
        var indicators = new List<PropertyIndicator>();
        foreach (CarPropertyType p in properties)
        {
            PropertyIndicator indicator = Add<PropertyIndicator>(p + "Indicator", g);
            Set(indicator, "_propertyType", p);
            Set(indicator, "_indicator", Img(p + "Bar", indicator.transform));
            Set(indicator, "_propertyValueLabel", Label(p + "Value", indicator.transform));
            indicators.Add(indicator);
        }
        Set(garage, "_indicators", indicators.ToArray());
        Set(garage, "_leftButton", Btn("GarageLeft", g));
        Set(garage, "_rightButton", Btn("GarageRight", g));
        Set(garage, "_carPrice", Label("CarPrice", g));
        Text discount = Label("CarDiscount", g);
        // Only the Text component is disabled, not its object, so Host's screen command leaves it
        // out while the garage is shown.
        discount.enabled = false;
        Set(garage, "_discount", discount);
        Set(garage, "_buyButton", Btn("BuyCar", g));
        Set(garage, "_upgradeButton", Btn("Upgrades", g));
        Set(garage, "_lock", Obj("CarLock", g));

        // The upgrades block starts inactive, and every popup inside it is created inactive as
        // well.
        GameObject block = Obj("UpgradesBlock", g, false);
        Set(garage, "_upgradesBlock", block);
        Set(garage, "_upgradeButtons", properties.Select(p => Btn(p + "Tab", block.transform)).ToArray());
        var popups = new List<UpgradePopup>();
        foreach (CarPropertyType p in properties)
        {
            UpgradePopup popup = Add<UpgradePopup>(p + "Popup", block.transform, false);
            Transform t = popup.transform;
            Set(popup, "_propertyType", p);
            Set(popup, "_progressText", Label(p + "Stage", t));
            GameObject knobs = Obj(p + "Knobs", t);
            // The knob count comes from the upgrade setting for this property, and First throws if
            // a property has none. For example, five steps give Knob1 to Knob5.
            int steps = data.upgradeData.upgradeSettings.First(s => s.upgradeType == p).UpgradeMaxSteps;
            for (int k = 1; k <= steps; k++)
            {
                // The inner Img creates the knob and the outer one creates its "Light" child, so
                // each knob holds exactly one light image.
                Img(p + "Knob" + k + "Light", Img(p + "Knob" + k, knobs.transform).transform);
            }
            Set(popup, "_progressKnobsContainer", knobs);
            Set(popup, "_upgradeButton", Btn("Upgrade" + p, t));
            Set(popup, "_upgradePrice", Label(p + "Price", t));
            popups.Add(popup);
        }
        Set(garage, "_upgradePopups", popups.ToArray());
        Set(garage, "_backButton", Btn("GarageBack", g));
        return garage;
    }

    /// <summary>Rewarded ad button: Button and Image with three children, one with a Text.</summary>
    private static void EarnButton(Transform ui)
    {
        // Built under the garage screen, with children in order: icon, the "+2000" label, then
        // glow.
        Button earn = Btn("EarnButton", ui);
        earn.gameObject.AddComponent<EarnButton>();
        Img("EarnIcon", earn.transform);
        Label("EarnLabel", earn.transform, "+2000");
        Img("EarnGlow", earn.transform);
    }

    /// <summary>The wheel button, and the wheel panel (inactive) that holds RewardSpinUIHandler.</summary>
    private static RewardSpinUIHandler SpinPanel(Transform ui)
    {
        // The wheel button stays active beside the panel; the panel holding the handler starts
        // inactive.
        Button wheelButton = Btn("SpinWheelButton", ui);
        GameObject panel = Obj("SpinPanel", ui, false);
        Transform p = panel.transform;
        RewardSpinUIHandler handler = panel.AddComponent<RewardSpinUIHandler>();
        handler.panel = panel;
        handler.spinWheelBtn = wheelButton;
        // An empty title format array rather than null.
        handler.formatTitle = new string[0];
        handler.moneyText = Label("SpinMoney", p);

        GameObject wheel = Obj("Wheel", p);
        wheel.AddComponent<RectTransform>();
        SpinWheel spinWheel = wheel.AddComponent<SpinWheel>();
        // The spin curve eases from 0 to 1 over a unit of time. The sound curve runs from 1.5 at
        // time 0 down to 0.5 at time 1.
        spinWheel.animationCurve = AnimationCurve.EaseInOut(0f, 0f, 1f, 1f);
        spinWheel.animationCurveSound = new AnimationCurve(new Keyframe(0f, 1.5f), new Keyframe(1f, 0.5f));
        spinWheel.animationCurves = new List<AnimationCurve> { AnimationCurve.EaseInOut(0f, 0f, 1f, 1f) };
        spinWheel.soundWheel = wheel.AddComponent<AudioSource>();

        handler.spinBtn = Btn("Spin", p);
        // Win and lose popups both start inactive inside the panel.
        handler.popupWin = Obj("SpinWin", p, false);
        handler.textTitle = Label("SpinWinTitle", handler.popupWin.transform);
        handler.textCount = Label("SpinWinCount", handler.popupWin.transform);
        handler.popupLose = Obj("SpinLose", p, false);
        Label("SpinLoseText", handler.popupLose.transform, "No prize this time");
        handler.soundCoins = Add<AudioSource>("SpinCoinsSound", p);
        // The close button calls the handler's OnCloseClick directly.
        Btn("SpinClose", p, handler.OnCloseClick);
        return handler;
    }

    /// <summary>DailyRewardScript with its UI handler; the panel (inactive) has the claim button.</summary>
    private static GameObject DailyReward(Transform ui)
    {
        // The daily reward object is active and carries both the script and its UI handler; only
        // its panel and debug panel start inactive.
        GameObject daily = Obj("DailyReward", ui);
        DailyRewardScript script = daily.AddComponent<DailyRewardScript>();
        DailyRewardUIHandler handler = daily.AddComponent<DailyRewardUIHandler>();
        script.dailyRewardUIHandler = handler;
        GameObject panel = Obj("DailyPanel", daily.transform, false);
        handler.panel = panel;
        handler.debugPanel = Obj("DailyDebug", daily.transform, false);
        // Days yields 1 to 7, so seven reward labels "Day1Reward".."Day7Reward" and seven marks,
        // each array in day order.
        handler.dayRewardLabels = Days().Select(d => Label("Day" + d + "Reward", panel.transform)).ToArray();
        handler.dayMarks = Days().Select(d => Img("Day" + d + "Mark", panel.transform).gameObject).ToArray();
        // Claiming applies the reward, then hides the UI through the static
        // DailyRewardUIHandler.instance rather than the local handler.
        Btn("DailyClaim", panel.transform, () =>
        {
            script.ApplyReward();
            DailyRewardUIHandler.instance.SetActive(false);
        });
        Button extra = Btn("DailyExtra", panel.transform);
        script.AdditionalRewardButton = extra;
        Set(script, "__additionalRewardImage", Img("DailyExtraIcon", extra.transform));
        Set(script, "_additionalRewardLabel", Label("DailyExtraLabel", extra.transform, "+1000"));
        return daily;
    }

    // ---------------------------------------------------------------- Map

    private static void BuildMap()
    {
        // Counted first, as in BuildMenu, so Host runs the map's first frame after the load.
        Builds++;
        // A DataContainer's data is used when one exists, for example one built earlier by the
        // menu. Otherwise the PlayerData asset is loaded afresh.
        PlayerData data = DataContainer.instance != null
            ? DataContainer.instance.playerData
            : Resources.Load<PlayerData>("PlayerData");

        GameManager game = Add<GameManager>("GameManager");
        // The map's GameManager gets the same flag as the menu's MenuManager.
        Set(game, "isDLC", isDlc);
        game.winSnd = Add<AudioSource>("WinSound");
        game.loseSnd = Add<AudioSource>("LoseSound");
        game.arrow = Obj("Arrow");

        RCC_Camera follow = Add<RCC_Camera>("FollowCamera");
        CameraRotateAround rotator = follow.gameObject.AddComponent<CameraRotateAround>();
        // The rotator is added to the follow camera but starts disabled.
        rotator.enabled = false;
        Add<RCC_CameraOrbit>("OrbitCamera");
        // CameraManager.Awake finds both cameras and takes the rotator from the follow camera.
        CameraManager cameras = Add<CameraManager>("CameraManager");

        MissionManager missions = Add<MissionManager>("MissionManager");
        // Missions 1 to 20 are built under MissionManager, each inactive, in list index m - 1.
        missions.gameMissions = Enumerable.Range(1, MissionCount).Select(m => Mission(m, missions.transform)).ToList();
        TimeModeManager timeMode = Add<TimeModeManager>("TimeModeManager");
        Add<RivalsModeManager>("RivalsModeManager");
        SpawnManager spawn = Add<SpawnManager>("SpawnManager");
        // One car prefab per car in every category, flattened in category order and then car
        // order, so list indexes run across categories.
        spawn.carsList = data.carsData.cars
            .SelectMany(category => category.cars.Select(car => CarPrefab(car.CarKey, category.carType)))
            .ToList();
        Add<RescueManager>("RescueManager");
        GameObject dirt = Obj("DirtZone");
        // The dirt zone sits at z = 150, between a mission's first checkpoint (z = 100) and its
        // second (z = 200), and is entered with a trigger command.
        dirt.transform.position = new Vector3(0f, 0f, 150f);
        dirt.AddComponent<BoxCollider>();
        dirt.AddComponent<DirtTrigger>();

        GuiManager gui = Add<GuiManager>("GuiManager");
        Transform u = gui.transform;
        // Timer, place, countdown and test timer labels start inactive and empty.
        gui.timeLabel = Label("Timer", u, "", false);
        gui.placeLabel = Label("Place", u, "", false);
        Set(gui, "_countdownLabel", Label("Countdown", u, "", false));
        timeMode.testTimerLabel = Label("TestTimer", u, "", false);
        gui.rescueButton = Btn("Rescue", u);
        gui.pauseButton = Btn("Pause", u);
        // The camera switch is wired straight to CameraManager.SwitchCamera, with no field on
        // GuiManager.
        Btn("CameraSwitch", u, cameras.SwitchCamera);
        gui.offroadGui = Obj("OffroadGui", u);
        gui.lowButton = Btn("LowGear", gui.offroadGui.transform);
        // The On image starts inactive and the Off image active, so low gear, like the diff lock
        // below, begins shown as off.
        gui.lowOnButton = Img("LowGearOn", gui.lowButton.transform, false).gameObject;
        gui.lowOffButton = Img("LowGearOff", gui.lowButton.transform).gameObject;
        gui.diffButton = Btn("DiffLock", gui.offroadGui.transform);
        gui.diffLockOnButton = Img("DiffLockOn", gui.diffButton.transform, false).gameObject;
        gui.diffLockOffButton = Img("DiffLockOff", gui.diffButton.transform).gameObject;
        // Three splash images (DirtSplash1..3), each inactive and fully transparent, stored on
        // GameManager.
        Set(game, "_dirtSplashes", Enumerable.Range(1, 3).Select(i => DirtSplash(i, u)).ToArray());

        gui.pausePopup = PausePopup(u);
        gui.winPopup = WinPopup(u);
        gui.losePopup = LosePopup(u);
        gui.infoPopup = InfoPopup(u);
        RateUs(u);
        gui.Loading = Loading(u);
    }

    /// <summary>Mission N (inactive): start, finish FinishN, five spawns, waypoints, CheckpointN_1..3.</summary>
    private static GameMission Mission(int m, Transform parent)
    {
        // Mission m is built inactive, and its points are positioned relative to the mission
        // object.
        GameMission mission = Add<GameMission>("Mission" + m, parent, false);
        Transform t = mission.transform;
        // The time limit grows by 10 s per mission: mission 1 gets 60, mission 20 gets 60 + 10 *
        // 19 = 250.
        mission.timeLimit = 60 + 10 * (m - 1);
        mission.startPoint = Point<StartPoint>("Start" + m, t, Vector3.zero);
        // Five spawn points spaced 4 units apart on x: 0, 4, 8, 12, 16.
        mission.spawnPoints = Enumerable.Range(1, 5)
            .Select(k => Point<SpawnPoint>("Spawn" + m + "_" + k, t, new Vector3(4f * (k - 1), 0f, 0f))).ToList();
        // Four waypoints at z = 80, 160, 240 and 320.
        mission.waypoints = Enumerable.Range(1, 4)
            .Select(k => Point<Waypoint>("Waypoint" + m + "_" + k, t, new Vector3(0f, 0f, 80f * k))).ToList();
        // Three checkpoints at z = 100, 200 and 300. Each gets a BoxCollider on the next line, as
        // the finish at z = 400 does, so enter Checkpoint1_2 or enter Finish1 reaches them.
        mission.checkPoints = Enumerable.Range(1, 3)
            .Select(k => Point<CheckPoint>("Checkpoint" + m + "_" + k, t, new Vector3(0f, 0f, 100f * k))).ToList();
        mission.checkPoints.ForEach(c => c.gameObject.AddComponent<BoxCollider>());
        mission.finishPoint = Point<FinishPoint>("Finish" + m, t, new Vector3(0f, 0f, 400f));
        mission.finishPoint.gameObject.AddComponent<BoxCollider>();
        return mission;
    }

    /// <summary>A car prefab: controller, four wheels, body, collider and two dirt particle systems.</summary>
    private static GameCar CarPrefab(string key, CarType type)
    {
        GameObject car = Obj(key);
        // Every car prefab is tagged "Player".
        car.tag = "Player";
        GameCar gameCar = car.AddComponent<GameCar>();
        gameCar.carKey = key;
        gameCar.carType = type;
        RCC_CarControllerV3 controller = car.AddComponent<RCC_CarControllerV3>();
        // Trucks get 3000 engine torque and the other types 2000. Offroad cars get top speed 160
        // and mass 1500; the rest get 130 and 3000.
        controller.engineTorque = type == CarType.Truck ? 3000f : 2000f;
        controller.brakeTorque = 2500f;
        controller.maxspeed = type == CarType.Offroad ? 160f : 130f;
        string[] places = { "FrontLeft", "FrontRight", "RearLeft", "RearRight" };
        RCC_WheelCollider[] wheels = places.Select((w, i) =>
        {
            GameObject wheel = Obj(w + "Wheel", car.transform);
            // Even i is left (x = -1) and i < 2 is front (z = 1.5). For example, i = 3 (RearRight)
            // sits at (1, 0, -1.5).
            wheel.transform.localPosition = new Vector3(i % 2 == 0 ? -1f : 1f, 0f, i < 2 ? 1.5f : -1.5f);
            wheel.AddComponent<WheelCollider>();
            return wheel.AddComponent<RCC_WheelCollider>();
        }).ToArray();
        controller.allWheelColliders = wheels;
        // Indexes follow the places array, so wheels[0] is front left through wheels[3] rear
        // right.
        controller.FrontLeftWheelCollider = wheels[0];
        controller.FrontRightWheelCollider = wheels[1];
        controller.RearLeftWheelCollider = wheels[2];
        controller.RearRightWheelCollider = wheels[3];
        Rigidbody body = car.AddComponent<Rigidbody>();
        body.mass = type == CarType.Offroad ? 1500f : 3000f;
        body.drag = 0.05f;
        car.AddComponent<BoxCollider>();
        OffroadCarController offroad = car.AddComponent<OffroadCarController>();
        Transform particles = Obj("DirtParticles", car.transform).transform;
        offroad.dirtParaicles = new[]
        {
            Add<ParticleSystem>("DirtLeft", particles),
            Add<ParticleSystem>("DirtRight", particles),
        };
        // Turned into a prefab only after every component and child is attached; the method
        // returns the prefab's GameCar.
        Engine.MakePrefab(car);
        return gameCar;
    }

    private static GameObject DirtSplash(int i, Transform ui)
    {
        Image splash = Img("DirtSplash" + i, ui, false);
        splash.gameObject.AddComponent<RectTransform>();
        // White with alpha 0, so a splash is invisible even once activated until its color
        // changes.
        splash.color = new Color(1f, 1f, 1f, 0f);
        return splash.gameObject;
    }

    /// <summary>Pause popup, and beside it (not inside) the steering settings popup it opens.</summary>
    private static PausePopup PausePopup(Transform ui)
    {
        // Both popups start inactive. The settings popup is a sibling under the UI root and is
        // reached through the pause popup's _settingsPopup.
        PausePopup pause = Add<PausePopup>("PausePopup", ui, false);
        Transform p = pause.transform;
        Set(pause, "_closeButtons", new[] { Btn("PauseClose", p) });
        Set(pause, "_resumeButton", Btn("Resume", p));
        Set(pause, "_menuButton", Btn("PauseMenu", p));
        Set(pause, "_settings", Btn("PauseSettings", p));
        Set(pause, "_rateUsButton", Btn("PauseRateUs", p));

        ChooseSteering settings = Add<ChooseSteering>("SettingsPopup", ui, false);
        Transform s = settings.transform;
        Button wheel = Btn("SteeringWheel", s);
        Button arrows = Btn("SteeringArrows", s);
        Set(settings, "_drivingWheel", wheel);
        Set(settings, "_arrows", arrows);
        // The marks follow RCC_Settings at build time. With the steering wheel in use, WheelOn and
        // ArrowsOff are enabled while WheelOff and ArrowsOn are not; exactly one mark of each pair
        // is on.
        bool useWheel = RCC_Settings.instance.useSteeringWheelForSteering;
        Set(settings, "_wheelImages", new[] { Mark("WheelOn", wheel, useWheel), Mark("WheelOff", wheel, !useWheel) });
        Set(settings, "_arrowsImages", new[] { Mark("ArrowsOn", arrows, !useWheel), Mark("ArrowsOff", arrows, useWheel) });
        Set(settings, "_closeButtons", new[] { Btn("SettingsClose", s) });
        Set(pause, "_settingsPopup", settings);
        return pause;
    }

    private static WinPopup WinPopup(Transform ui)
    {
        WinPopup win = Add<WinPopup>("WinPopup", ui, false);
        Transform w = win.transform;
        // An empty close button array, not null, as LosePopup also has.
        Set(win, "_closeButtons", new Button[0]);
        Set(win, "_rewardLabel", Label("WinReward", w));
        // Time mode and rivals mode containers both start inactive inside the popup.
        win.timeModeContainer = Obj("WinTimeMode", w, false);
        Set(win, "_currentTime", Label("WinTime", win.timeModeContainer.transform));
        Set(win, "_bestTime", Label("BestTime", win.timeModeContainer.transform));
        win.rivalModeContainer = Obj("WinRivalsMode", w, false);
        Set(win, "_yourTime", Label("WinRaceTime", win.rivalModeContainer.transform));
        // _yourPlace is assigned directly as a field, while the other win fields go through Set.
        win._yourPlace = Label("WinPlace", win.rivalModeContainer.transform);
        win.doubleRewardButton = Btn("WinDoubleReward", w);
        Set(win, "_nextMissionButton", Btn("NextMission", w));
        Set(win, "_menuButton", Btn("WinMenu", w));
        Set(win, "_rateUsButton", Btn("WinRateUs", w));
        return win;
    }

    private static LosePopup LosePopup(Transform ui)
    {
        LosePopup lose = Add<LosePopup>("LosePopup", ui, false);
        Transform l = lose.transform;
        Set(lose, "_closeButtons", new Button[0]);
        lose.rewardLabel = Label("LoseReward", l);
        lose.timeModeContainer = Obj("LoseTimeMode", l, false);
        lose.curTimeTime = Label("LoseTime", lose.timeModeContainer.transform);
        lose.rivalModeContainer = Obj("LoseRivalsMode", l, false);
        lose.curTimeRivals = Label("LoseRaceTime", lose.rivalModeContainer.transform);
        lose.place = Label("LosePlace", lose.rivalModeContainer.transform);
        lose.doubleRewardButton = Btn("LoseDoubleReward", l);
        lose.restartButton = Btn("Restart", l);
        lose.menuButton = Btn("LoseMenu", l);
        return lose;
    }

    // ---------------------------------------------------------------- Shared parts

    private static InfoPopup InfoPopup(Transform ui)
    {
        // The same builder serves both menu and map, each time with one close button and an empty
        // text label.
        InfoPopup info = Add<InfoPopup>("InfoPopup", ui, false);
        Set(info, "_textInfo", Label("InfoText", info.transform));
        Set(info, "_closeButtons", new[] { Btn("InfoClose", info.transform) });
        return info;
    }

    private static GameObject Loading(Transform ui)
    {
        // Loading starts inactive and holds a single "Loading..." label.
        GameObject loading = Obj("Loading", ui, false);
        Label("LoadingText", loading.transform, "Loading...");
        return loading;
    }

    /// <summary>RateUsManager and its rating window (inactive): five stars, rate, e-mail and close.</summary>
    private static void RateUs(Transform ui)
    {
        // The manager sits at the scene root while its window sits under the UI root passed in.
        RateUsManager manager = Add<RateUsManager>("RateUsManager");
        manager.rateUsData = Resources.Load<RateUsData>("RateUsData");
        manager.rateUsWindow = Obj("RateUsWindow", ui, false);
        Transform w = manager.rateUsWindow.transform;
        StarsManager stars = Add<StarsManager>("Stars", w);
        // Exactly five stars, named Star1 to Star5.
        stars.stars = new GameObject[5];
        for (int i = 0; i < stars.stars.Length; i++)
        {
            // A per-iteration copy is needed because a lambda capturing i would see its final
            // value 5. With the copy, star k calls OnClicked(k - 1).
            int index = i;
            stars.stars[i] = Btn("Star" + (i + 1), stars.transform, () => stars.OnClicked(index)).gameObject;
        }
        Button rate = Btn("RateUsButton", w);
        // Each rating window button gets its own handler component, and that component's method
        // becomes the button's listener.
        rate.onClick.AddListener(rate.gameObject.AddComponent<ButtonRateUs>().OnClikedRateUs);
        Button email = Btn("SendEmail", w);
        email.onClick.AddListener(email.gameObject.AddComponent<ButtonSendEmail>().OnClikedSendEmail);
        Button close = Btn("RateUsClose", w);
        close.onClick.AddListener(close.gameObject.AddComponent<ButtonClose>().OnClickedClose);
    }

    // ---------------------------------------------------------------- Building helpers

    private static IEnumerable<int> Days()
    {
        // Days one to seven; each call gives a fresh range.
        return Enumerable.Range(1, 7);
    }

    private static GameObject Obj(string name, Transform parent = null, bool active = true)
    {
        var go = new GameObject(name);
        if (parent != null)
        {
            // Parenting with worldPositionStays false keeps the new object's default local
            // transform under its parent.
            go.transform.SetParent(parent, false);
        }
        if (!active)
        {
            // Deactivation happens after parenting, so the object is built inactive in place and
            // Add attaches its component while it is inactive.
            go.SetActive(false);
        }
        return go;
    }

    private static T Add<T>(string name, Transform parent = null, bool active = true) where T : Component
    {
        return Obj(name, parent, active).AddComponent<T>();
    }

    private static T Point<T>(string name, Transform parent, Vector3 localPosition) where T : Component
    {
        // The point is placed by localPosition, so mission points stay relative to their mission
        // object.
        T point = Add<T>(name, parent);
        point.transform.localPosition = localPosition;
        return point;
    }

    private static Image Img(string name, Transform parent, bool active = true)
    {
        return Add<Image>(name, parent, active);
    }

    /// <summary>An Image on the button, shown (enabled) or not: a selection mark.</summary>
    private static Image Mark(string name, Button button, bool on)
    {
        Image mark = Img(name, button.transform);
        // Only the Image is disabled, never its object, so the mark keeps its place under the
        // button.
        mark.enabled = on;
        return mark;
    }

    private static Text Label(string name, Transform parent, string text = "", bool active = true)
    {
        Text label = Add<Text>(name, parent, active);
        // A label with the default empty text appears as "NAME: " in Host's screen listing.
        label.text = text;
        return label;
    }

    /// <summary>A button (Image + Button); onClick is the listener the editor would have wired.</summary>
    private static Button Btn(string name, Transform parent, UnityAction onClick = null, bool active = true)
    {
        GameObject go = Obj(name, parent, active);
        // Every button also gets an Image. Without onClick, no listener is added here.
        go.AddComponent<Image>();
        Button button = go.AddComponent<Button>();
        if (onClick != null)
        {
            button.onClick.AddListener(onClick);
        }
        return button;
    }

    /// <summary>Sets a serialized field, private ones of base classes included, as the editor would.</summary>
    private static void Set(object component, string field, object value)
    {
        // DeclaredOnly, together with the walk up BaseType, finds private fields that base classes
        // declare; without DeclaredOnly, GetField would miss those.
        const BindingFlags declared = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic
                                      | BindingFlags.DeclaredOnly;
        // The search starts at the most derived type, so when two classes declare the same field
        // name, the most derived one is written.
        for (Type t = component.GetType(); t != null; t = t.BaseType)
        {
            FieldInfo info = t.GetField(field, declared);
            if (info != null)
            {
                info.SetValue(component, value);
                return;
            }
        }
        // Reached only when no type in the chain declares the field, so a misspelled name fails
        // the scene build.
        throw new MissingFieldException(component.GetType().Name, field);
    }
}
