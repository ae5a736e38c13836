/*
 * Plays races through the console host. Race taps from the menu to a level, closes the settings,
 * and by default waits 7.1 s, past GO. Touch fires OnTriggerEnter between a rival and a named
 * trigger, so rivals pass checkpoints without driving. The tests cover the countdown, spawn
 * tuning, time and rival outcomes with their rewards, checkpoints and rescue, the offroad aids and
 * dirt zone, pause, cameras, the win and lose popups, reward bands and progress.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using VALRABEX.Plugins.RewardSpin;
using Xunit;

public class RaceTests : GameTest
{
    private static GameCar Car
    {
        get { return GameManager.Instance.currentPlayerCar; }
    }

    private static GameCar[] Rivals
    {
        get { return RivalsModeManager.Instance.rivals.ToArray(); }
    }

    private static MapProgress Progress
    {
        get { return Data.mapsData.maps[0].mapProgress.First(p => p.carType == CarType.MonsterTruck); }
    }

    /// <summary>Map1, the level's mode, the level, close the settings, then the commands (default: past GO).</summary>
    private static void Race(string level = "Map1Level1", params string[] then)
    {
        // Level names starting with "Rival" go through rivals mode, and all others through time
        // mode.
        Run("tap Map1", level.StartsWith("Rival") ? "tap RivalsMode" : "tap TimeMode", "tap " + level, "tap SettingsClose");
        // Any commands passed replace the default wait. Race(level, "") therefore skips waiting.
        Run(then.Length > 0 ? then : new[] { "wait 7.1" });
    }

    private static void Touch(GameCar rival, string point)
    {
        // The rival's object enters the named trigger.
        Engine.Trigger(rival.gameObject, Engine.FindByName(point), "OnTriggerEnter");
    }

    private static RCC_CarControllerV3 Rcc(GameCar car)
    {
        return car.GetComponent<RCC_CarControllerV3>();
    }

    private static bool Lit(string image)
    {
        return Engine.FindByName(image).GetComponent<Image>().enabled;
    }

    [Fact]
    public void RaceStartHoldsTheCountdownUnderSettingsThenReleasesTheCars()
    {
        Start();
        Run("tap Map1", "tap RivalsMode", "tap RivalLevel1", "wait 3");
        GameCar[] cars = new[] { Car }.Concat(Rivals).ToArray();
        // With settings open after 3 s, time scale is 0 and no countdown shows.
        Assert.True(Shows("SettingsClose") && !Shows("Countdown") && Time.timeScale == 0f);
        Assert.True(MissionManager.Instance.gameMissions[0].gameObject.activeSelf);
        // The player, then each rival, stands on Spawn1_1 to Spawn1_5 in that order.
        Assert.Equal(Enumerable.Range(1, 5).Select(i => Engine.FindByName("Spawn1_" + i).transform.position), cars.Select(c => c.transform.position));
        Assert.Equal(Car.transform, ((RCC_Camera)CameraManager.Instance.cameras[0]).playerCar);
        // After closing settings, each count from 3 to GO lasts 1 s, and no car is controllable.
        Run("tap SettingsClose", "wait 3.5");
        foreach (string count in new[] { "3", "2", "1", "GO!" })
        {
            Assert.Equal(count, Label("Countdown"));
            // The null-conditional covers the player's car, which has no AI controller.
            Assert.All(cars, c => Assert.False(Rcc(c).canControl || c.GetComponent<RCC_AICarController>()?.enabled == true));
            Run("wait 1");
        }
        // After GO, every car is controllable with brakes released, and each rival's AI is
        // enabled.
        Assert.False(Shows("Countdown"));
        Assert.All(cars, c => Assert.True(Rcc(c).canControl && Rcc(c).brakeInput == 0f && Rcc(c).handbrakeInput == 0f));
        Assert.All(Rivals, r => Assert.True(r.GetComponent<RCC_AICarController>().enabled));
    }

    [Theory]
    [InlineData("Map1", 2000f, 130f, 3000f, 1f)]
    [InlineData("Map2", 3000f, 208f, 600f, 2f)]
    public void SpawnAppliesUpgradesMapTuningAndScale(string map, float torque, float top, float mass, float scale)
    {
        Start();
        // Unlocks Map2 and saves engine stage 3, then restarts so the spawn reads them.
        Data.mapsData.maps[1].Unlock = true;
        Data.CurrentCar.carProperties.First(p => p.propertyType == CarPropertyType.Engine).UpgradeProgress = 3;
        DataContainer.instance.SaveData.Save();
        Start();
        Run("tap " + map, "tap RivalsMode", "tap RivalLevel1");
        // Stage 3 scales the player's torque by 1.3. Rivals keep the map's base torque and share
        // its scale.
        Assert.Equal(torque * 1.3f, Rcc(Car).engineTorque, 2);
        Assert.Equal((top, mass, scale), (Rcc(Car).maxspeed, Car.GetComponent<Rigidbody>().mass, Car.transform.localScale.x));
        Assert.All(Rivals, r => Assert.Equal((torque, scale), (Rcc(r).engineTorque, r.transform.localScale.x)));
    }

    [Fact]
    public void TimeRaceWinsAtTheFinishAndLosesWhenTimeRunsOut()
    {
        Start();
        Race("Map1Level1", "wait 6.5");
        // Still 01:00 at 6.5 s, since the countdown has not ended.
        Assert.Equal("01:00", Label("Timer"));
        Run("wait 10.6", "enter Finish1", "wait 1.1");
        Assert.Equal(("00:10", "00:10", "4000"), (Label("WinTime"), Label("BestTime"), Label("WinReward")));
        // A win at 00:10 on mission 0 pays 4000 and sets time progress to 1. The loss at 01:00
        // pays 2000 but leaves progress at 1, which the reload confirms as 6000 gold.
        Assert.Equal((4000f, 1), (Data.Gold, Progress.TimeModeProgress));
        Run("tap WinMenu");
        Race("Map1Level1", "wait 69");
        Assert.Equal(("01:00", "2000"), (Label("LoseTime"), Label("LoseReward")));
        Start();
        Assert.Equal((6000f, 1), (Data.Gold, Progress.TimeModeProgress));
    }

    [Fact]
    public void RivalsRacePlaceFollowsCheckpointsAndTheRewardThePlace()
    {
        Start();
        Race("RivalLevel1");
        Assert.Equal("Place 1/5", Label("Place"));
        // A rival passing checkpoint 1 moves ahead. When the player passes it too, the equal count
        // puts the player first again.
        Touch(Rivals[0], "Checkpoint1_1");
        Assert.Equal("Place 2/5", Label("Place"));
        Run("enter Checkpoint1_1");
        Assert.Equal("Place 1/5", Label("Place"));
        Touch(Rivals[0], "Checkpoint1_2");
        Touch(Rivals[0], "Finish1");
        // The rival finishing first makes the player 2nd, paying mission 0's second-place 3000.
        Run("wait 5", "enter Finish1", "wait 1.1");
        Assert.Equal(("2nd", "00:05", "3000", 3000f), (Label("WinPlace"), Label("WinRaceTime"), Label("WinReward"), Data.Gold));
    }

    /// <summary>Rivals pass a checkpoint and finish; then the player, after `passed` checkpoints.</summary>
    [Theory]
    [InlineData(2, "WinPlace", "3rd", 2000f)]
    [InlineData(3, "LosePlace", "4", 1000f)]
    public void FinishOrderDecidesWinPlaceAndReward(int ahead, string label, string place, float reward)
    {
        Start();
        Race("RivalLevel1");
        // Each rival in front passes the checkpoint and finishes before the player does.
        foreach (GameCar rival in Rivals.Take(ahead))
        {
            Touch(rival, "Checkpoint1_1");
            Touch(rival, "Finish1");
        }
        Run("wait 1", "enter Finish1", "wait 1.1");
        // Two ahead make the player 3rd, a win at 2000. Three ahead make 4th, which shows on the
        // lose popup and pays the other-place 1000.
        Assert.Equal((place, reward), (Label(label), Data.Gold));
    }

    [Fact]
    public void CheckpointsCountOnceAndRescueReturnsToTheLastOne()
    {
        Start();
        Race();
        Transform car = Car.transform;
        Transform arrow = GameManager.Instance.arrow.transform;
        arrow.position = new Vector3(0f, 0f, 150f);
        car.position = new Vector3(5f, 0f, 50f);
        // Before any checkpoint, rescue leaves the car in place, and the arrow points back toward
        // negative z.
        Run("tap Rescue");
        Assert.True(car.position == new Vector3(5f, 0f, 50f) && arrow.forward.z < 0f);
        // Entering the same checkpoint twice counts once, and the arrow then points forward.
        Run("enter Checkpoint1_1", "enter Checkpoint1_1");
        Assert.Equal((1, 1, true), (Car.CheckPointsAmount, MissionManager.Instance.currentCheckpoint, arrow.forward.z > 0f));
        car.position = new Vector3(30f, 0f, 150f);
        car.rotation = Quaternion.Euler(0f, 90f, 0f);
        Car.GetComponent<Rigidbody>().velocity = new Vector3(0f, 0f, 10f);
        // Rescue puts the car at the last checkpoint's position and rotation and clears its
        // velocity.
        Run("tap Rescue");
        Transform checkpoint = Engine.FindByName("Checkpoint1_1").transform;
        Assert.True(car.position == checkpoint.position && car.eulerAngles == checkpoint.eulerAngles);
        Assert.True(Car.GetComponent<Rigidbody>().velocity == Vector3.zero);
    }

    [Fact]
    public void OffroadAidsToggleAndDirtSplashesComeAndGo()
    {
        Start();
        Race();
        RCC_CarControllerV3 rcc = Rcc(Car);
        GuiManager gui = GuiManager.Instance;
        // Each step is the aid tapped, the expected torque, low gear on and diff lock on. Low gear
        // quadruples 2000 to 8000 and halves top speed from 130 to 65; a second tap undoes it.
        var steps = new[] { ("LowGear", 8000f, true, false), ("LowGear", 2000f, false, false), ("DiffLock", 2000f, false, true), ("DiffLock", 2000f, false, false) };
        foreach ((string aid, float torque, bool low, bool diff) in steps)
        {
            Run("tap " + aid);
            Assert.Equal((torque, low ? 65f : 130f, low, !low), (rcc.engineTorque, rcc.maxspeed, gui.lowOnButton.activeSelf, gui.lowOffButton.activeSelf));
            Assert.Equal((diff, diff, !diff), (rcc.diffLock, gui.diffLockOnButton.activeSelf, gui.diffLockOffButton.activeSelf));
        }
        Image[] splashes = GameManager.Instance.DirtSplashes.Select(s => s.GetComponent<Image>()).ToArray();
        rcc.speed = 20f;
        // At speed 20 in the dirt, one splash is fully opaque after 0.3 s. All have faded 0.3 s
        // later, and a new one shows by 0.5 s after that.
        Run("enter DirtZone", "wait 0.3");
        Assert.Single(splashes, s => s.gameObject.activeSelf && s.color.a > 0.99f);
        Run("wait 0.3");
        Assert.All(splashes, s => Assert.True(s.color.a < 0.01f));
        Run("wait 0.5");
        Assert.Contains(splashes, s => s.color.a > 0f);
        // Diff lock inside the zone restores normal torque and top speed.
        Run("tap DiffLock", "wait 0.1");
        Assert.Equal((2000f, 130f), (rcc.engineTorque, rcc.maxspeed));
        Run("exit DirtZone", "wait 2");
        Assert.Equal((2000f, 130f), (rcc.engineTorque, rcc.maxspeed));
        // After leaving the zone, particles stop emitting and splashes fade.
        Assert.True(Car.OffroadController.dirtParaicles.All(p => !p.enableEmission) && splashes.All(s => s.color.a < 0.01f));
    }

    [Theory]
    [InlineData("", 20f, 1f, 2000f / 7, 65f, 100000f, 0.3f, 25f)]
    [InlineData("tap DiffLock", 20f, 0f, 2000f, 130f, 0f, 0.7f, 5f)]
    [InlineData("tap LowGear", 10f, 1f, 8000f, 65f, 0f, 0.6f, 25f)]
    [InlineData("", 40f, 1f, 2000f / 7, 65f, 100000f, 0.3f, 0f)]
    [InlineData("", 0.05f, 1f, 2000f / 7, 65f, 100000f, 0.2f, 0f)]
    public void DirtZoneFollowsAidsSpeedAndGas(string aid, float speed, float gas, float torque, float top, float brake, float grip, float rate)
    {
        Start();
        Race();
        RCC_CarControllerV3 rcc = Rcc(Car);
        rcc.speed = speed;
        rcc.gasInput = gas;
        Run(aid, "enter DirtZone", "wait 0.1");
        Assert.Equal((torque, top), (rcc.engineTorque, rcc.maxspeed));
        Assert.Equal((brake, brake), (rcc.FrontLeftWheelCollider.wheelCollider.brakeTorque, rcc.FrontRightWheelCollider.wheelCollider.brakeTorque));
        Assert.All(rcc.allWheelColliders, w => Assert.Equal((grip, grip), (w.forwardFrictionCurve.stiffness, w.sidewaysFrictionCurve.stiffness)));
        Assert.All(Car.OffroadController.dirtParaicles, p => Assert.Equal(rate, p.enableEmission ? p.emissionRate : 0f));
    }

    [Fact]
    public void PauseStopsTimeAndItsSettingsChooseTheSteering()
    {
        Start();
        Race();
        Run("tap Pause", "wait 1");
        string timer = Label("Timer");
        // Pausing sets time scale to 0, so the timer read after 1 s must not move during the next
        // 2 s.
        Run("wait 2", "tap PauseSettings", "tap SteeringArrows");
        Assert.Equal((0f, timer), (Time.timeScale, Label("Timer")));
        Assert.True(!RCC_Settings.instance.useSteeringWheelForSteering && Lit("ArrowsOn") && !Lit("WheelOn"));
        Run("tap SteeringWheel");
        Assert.True(RCC_Settings.instance.useSteeringWheelForSteering && !Lit("ArrowsOn") && Lit("WheelOn"));
        // Closing settings from pause stays paused. Only PauseClose resumes.
        Run("tap SettingsClose", "wait 2");
        Assert.Equal((0f, timer, true), (Time.timeScale, Label("Timer"), Shows("Resume")));
        Run("tap PauseClose", "wait 2");
        Assert.True(Time.timeScale == 1f && !Shows("Resume") && Label("Timer") != timer);
        Run("tap Pause", "tap PauseMenu");
        // Going to the menu from pause resets time scale to 1.
        Assert.Equal(("Menu", 1f), (Engine.ActiveScene, Time.timeScale));
    }

    [Fact]
    public void CameraButtonSwitchesAndTheOrbitCameraFollowsTouches()
    {
        Start();
        Race("Map1Level1", "wait 3");
        CameraManager cameras = CameraManager.Instance;
        RCC_CameraOrbit orbit = (RCC_CameraOrbit)cameras.cameras[1];
        Transform rotator = cameras.Rotator.transform;
        Vector3 seen = rotator.position;
        Run("wait 0.5");
        // During the countdown the rotator camera moves while the other cameras are off.
        Assert.True(cameras.Rotator.enabled && !cameras.cameras[0].enabled && !orbit.enabled && seen != rotator.position);
        Run("wait 4.1", "tap CameraSwitch");
        Assert.True(!cameras.Rotator.enabled && !cameras.cameras[0].enabled && orbit.enabled);
        // A held mouse button with touch axes turns the orbit camera. After 2 s its angles round
        // to (80, 295).
        Input.SetMouseButton(0, true);
        Input.SetAxis("HorizontalTouch", 1f);
        Input.SetAxis("VerticalTouch", -1f);
        Run("wait 2");
        Vector3 turned = orbit.transform.eulerAngles;
        Assert.Equal((80f, 295f), (System.MathF.Round(turned.x), System.MathF.Round(turned.y)));
        foreach (float spread in new[] { 50f, -50f })
        {
            // Two touches where one moves by +50 or −50 along x drive the distance to minDist or
            // maxDist respectively.
            Input.SetTouches(new Touch { position = new Vector2(100f, 0f), deltaPosition = new Vector2(spread, 0f) }, new Touch());
            Run("wait 2");
            Assert.Equal(spread > 0f ? orbit.minDist : orbit.maxDist, orbit.distance);
        }
        // Input is cleared so later steps see no touches.
        Input.SetTouches();
        Input.SetAxis("HorizontalTouch", 0f);
        Input.SetAxis("VerticalTouch", 0f);
        Input.SetMouseButton(0, false);
        Run("tap CameraSwitch");
        Assert.True(cameras.cameras[0].enabled && !orbit.enabled);
        Run("enter Finish1", "wait 2");
        seen = rotator.position;
        Run("wait 0.5");
        // After the finish, the rotator camera takes over again.
        Assert.True(cameras.Rotator.enabled && !cameras.cameras[0].enabled && seen != rotator.position);
    }

    [Fact]
    public void WinPopupDoublesTheRewardOnceAndGoesOn()
    {
        Start();
        Race();
        Run("enter Finish1", "wait 1.1", "tap WinDoubleReward");
        // Shortly after the doubling tap, the shown reward lies between 4000 and 8000, and the
        // button is hidden.
        Assert.True(int.Parse(Label("WinReward")) is > 4000 and < 8000 && !Shows("WinDoubleReward"));
        GMHZ_Show.Instance.ShowIncentivized();
        Run("wait 4", "tap WinRateUs");
        // After 4 s the reward and gold reach 8000.
        Assert.Equal(("8000", 8000f, true), (Label("WinReward"), Data.Gold, Shows("RateUsButton")));
        Run("tap NextMission");
        // NextMission activates mission index 1, whose timer reads 01:10.
        Assert.True(MissionManager.Instance.gameMissions[1].gameObject.activeSelf && Label("Timer") == "01:10");
        Run("tap Pause", "tap PauseMenu");
        Progress.TimeModeProgress = 19;
        Race("Map1Level20", "wait 7.1", "enter Finish20", "wait 1.1", "tap NextMission");
        // Level 20 is the last, so NextMission there returns to the menu.
        Assert.Equal("Menu", Engine.ActiveScene);
    }

    [Theory]
    [InlineData("wait 8", "enter Finish1", "wait 1.1", "tap WinMenu")]
    [InlineData("wait 69", "tap LoseMenu")]
    public void LeavingTheWinOrLosePopupRestartsTimeSoTheWheelLands(params string[] end)
    {
        Start();
        Race("Map1Level1", end);
        // The lose and win menus restart time, so the 6 s wheel spin finishes and shows its
        // discount.
        Run("wait 0.5", "tap Map1", "tap Garage", "tap SpinWheelButton", "tap Spin", "wait 6");
        int won = RewardSpinScript.instance.rewardCount;
        Assert.Equal(("You won " + won + "% discount", "(-" + won + "%)"), (Label("SpinWinTitle"), Label("CarDiscount")));
    }

    [Fact]
    public void LosePopupDoublesTheLossRewardAndRestartsTheSameMission()
    {
        Start();
        Progress.TimeModeProgress = 2;
        // Mission 2 pays a 2000 loss, doubled to 4000.
        Race("Map1Level3", "wait 90", "tap LoseDoubleReward", "wait 4");
        Assert.Equal(("4000", 4000f), (Label("LoseReward"), Data.Gold));
        GMHZ_Show.IncentivizedAvailable = false;
        // With ads unavailable, Restart replays mission index 2 (timer 01:20). The second loss
        // adds 2000 for 6000, and the double button is hidden.
        Run("tap Restart");
        Assert.True(MissionManager.Instance.gameMissions[2].gameObject.activeSelf && Label("Timer") == "01:20");
        Run("wait 90");
        Assert.Equal(("2000", 6000f, false), (Label("LoseReward"), Data.Gold, Shows("LoseDoubleReward")));
        Run("tap LoseMenu");
        Assert.Equal("Menu", Engine.ActiveScene);
    }

    [Fact]
    public void TimerClampsAtZeroAndLosesOnlyOnceTheRaceIsOn()
    {
        Start();
        Race("Map1Level1", "");
        // The Timer setter clamps −5 to 0.
        TimeModeManager.Instance.Timer = -5f;
        Assert.Equal(0f, TimeModeManager.Instance.Timer);
        // No loss during the countdown even at 0. The race loses 2 s later and reports 01:00.
        Run("wait 6.5");
        Assert.False(Shows("LoseReward"));
        Run("wait 2");
        Assert.Equal("01:00", Label("LoseTime"));
    }

    [Theory]
    [InlineData(-1, 0f, 0f, 0f, 0f, 0f, 0f)]
    [InlineData(0, 4000f, 2000f, 4000f, 3000f, 2000f, 1000f)]
    [InlineData(3, 6000f, 3500f, 4500f, 3500f, 2500f, 1500f)]
    [InlineData(7, 8000f, 4500f, 5500f, 4500f, 3500f, 2000f)]
    [InlineData(11, 10000f, 6000f, 6500f, 5000f, 4500f, 2500f)]
    [InlineData(16, 13000f, 8000f, 7500f, 6000f, 5500f, 3000f)]
    [InlineData(20, 0f, 0f, 0f, 0f, 0f, 0f)]
    public void RewardsFollowTheMissionBands(int mission, float win, float loss, float first, float second, float third, float other)
    {
        // Missions −1 and 20 pay nothing. Mission 3, for example, pays 6000 for a win and 3500 for
        // a loss.
        Assert.Equal((win, loss), (StaticData.GetTimeModeReward(mission, true), StaticData.GetTimeModeReward(mission, false)));
        float[] byPlace = new[] { 0, 1, 2, 3, 4, 5 }.Select(p => StaticData.GetRivalModeReward(mission, p)).ToArray();
        // Places 1 to 3 get their own rewards. Places 0, 4 and 5 all get the other-place reward.
        Assert.Equal(new[] { other, first, second, third, other, other }, byPlace);
    }

    [Theory]
    [InlineData("Map1Level4", 3, 4)]
    [InlineData("Map1Level2", 3, 3)]
    [InlineData("RivalLevel3", 2, 3)]
    [InlineData("RivalLevel1", 2, 2)]
    public void WinningAdvancesProgressOnlyAtTheFrontier(string level, int progress, int expected)
    {
        Start();
        Progress.TimeModeProgress = progress;
        Progress.RivalModeProgress = progress;
        Race(level);
        // Mission n finishes at trigger Finish(n+1).
        Run("enter Finish" + (Data.CurrentMission + 1), "wait 1.1");
        Assert.True(Shows("WinReward"));
        (int, int) both = level.StartsWith("Map") ? (expected, progress) : (progress, expected);
        // Only the mode played changes. Map1Level4 on progress 3 is the frontier and advances it
        // to 4, while Map1Level2 leaves it at 3.
        Assert.Equal(both, (Progress.TimeModeProgress, Progress.RivalModeProgress));
    }
}
