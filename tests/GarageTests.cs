/*
 * Tests the garage on the MonsterTruck category: browsing, buying, upgrading, the reward wheel's
 * discount, and how GameCar.Init scales tuning by upgrade level. Persistence is checked by calling
 * Start again and reading the player data reloaded from the save. Truck indexes the category's
 * cars in player data, and Img fetches a named object's Image to check bar fills and knob lights.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using VALRABEX.Plugins.RewardSpin;
using Xunit;

public class GarageTests : GameTest
{
    private static CarProps Truck(int i)
    {
        // First throws if the data has no MonsterTruck category.
        return Data.carsData.cars.First(c => c.carType == CarType.MonsterTruck).cars[i];
    }

    private static Image Img(string name)
    {
        return GameObject.Find(name).GetComponent<Image>();
    }

    [Fact]
    public void BrowseStepsThroughTheTrucks()
    {
        Start();
        Run("tap Map1", "tap Garage");
        Assert.Contains("[GarageLeft] disabled", Screen());
        Assert.Equal("300", Label("EngineValue"));
        Assert.True(Shows("Upgrades"));
        Run("tap GarageRight");
        Assert.Equal("350", Label("EngineValue"));
        // The engine bar fills to value over 560; for 350 that is 0.625, compared to four
        // decimals.
        Assert.Equal(350f / 560f, Img("EngineBar").fillAmount, 4);
        Assert.Equal("5000", Label("CarPrice"));
        Assert.True(Shows("BuyCar"));
        Assert.NotNull(GameObject.Find("CarLock"));
        // Browsing onto a locked truck shows its price, lock and buy button but keeps the first
        // truck as the current car.
        Assert.Equal("MonsterTruck1", Data.CurrentCar.CarKey);
        Run("tap GarageRight");
        Assert.Contains("[GarageRight] disabled", Screen());
        Assert.Equal("12000", Label("CarPrice"));
    }

    [Fact]
    public void BuyUnlocksChargesAndSaves()
    {
        Start();
        Data.Gold = 6000;
        Run("tap Map1", "tap Garage", "tap GarageRight", "tap BuyCar");
        // 6000 gold minus the 5000 price leaves 1000. Buying also makes the bought truck current
        // and reveals Upgrades.
        Assert.Equal("1000", Label("Gold"));
        Assert.True(Shows("Upgrades"));
        Assert.Null(GameObject.Find("CarLock"));
        Assert.Equal("MonsterTruck2", Data.CurrentCar.CarKey);
        Assert.True(MenuManager.Instance.BuySnd.isPlaying);
        // A second Start reloads from the save, proving gold and the unlock were written.
        Start();
        Assert.Equal(1000f, Data.Gold);
        Assert.True(Truck(1).Unlock);
    }

    [Fact]
    public void UpgradeRaisesTheStageAndSaves()
    {
        Start();
        Data.Gold = 1500;
        Run("tap Map1", "tap Garage", "tap Upgrades");
        // Stage 0 costs 1000, so 1500 gold leaves 500. The next stage costs 2000, and the engine
        // value goes from 300 to 320.
        Assert.Equal("Stage 0/5", Label("EngineStage"));
        Assert.Equal("1000", Label("EnginePrice"));
        Run("tap UpgradeEngine");
        Assert.Equal("Stage 1/5", Label("EngineStage"));
        Assert.Equal("2000", Label("EnginePrice"));
        Assert.Equal("500", Label("Gold"));
        Assert.Equal("320", Label("EngineValue"));
        // Only the knob for each reached stage is lit, so stage 1 lights knob 1 but not knob 2.
        Assert.True(Img("EngineKnob1Light").enabled);
        Assert.False(Img("EngineKnob2Light").enabled);
        Assert.True(MenuManager.Instance.UpgradeSnd.isPlaying);
        Run("tap GarageBack");
        // Label returns null once no line starts with the name. So the first Back leaves the
        // upgrade panel, and the second returns to the game mode screen showing MapName.
        Assert.Null(Label("EngineStage"));
        Assert.True(Shows("Upgrades"));
        Run("tap GarageBack");
        Assert.True(Shows("MapName"));
        Start();
        // carProperties[0] is the engine entry and must come back from the save at 1.
        Assert.Equal(1, Truck(0).carProperties[0].UpgradeProgress);
    }

    /// <summary>The wheel's discount comes off the price while the garage stays open.</summary>
    [Theory]
    [InlineData(0, false, 4999, false)]
    [InlineData(10, false, 4500, true)]
    [InlineData(10, false, 4499, false)]
    [InlineData(10, true, 4500, false)]
    public void BuyNeedsThePriceLessTheDiscount(int discount, bool reopen, float gold, bool buys)
    {
        Start();
        Data.Gold = gold;
        Run("tap Map1", "tap Garage", "tap GarageRight");
        // The truck costs 5000, so a 10 discount needs 4500. 4499 fails, and 4500 buys and leaves
        // 0 gold, which is why a buy expects 0 here.
        RewardSpinScript.instance.rewardSpinUIHandler.AddMoney(discount);
        if (reopen)
        {
            // Leaving and reopening the garage drops the discount, so 4500 is short again.
            Run("tap GarageBack", "tap Garage", "tap GarageRight");
        }
        Run("tap BuyCar");
        Assert.Equal(buys, Truck(1).Unlock);
        Assert.Equal(buys ? 0f : gold, Data.Gold);
    }

    /// <summary>Brakes: stage n costs (n + 1) * 800, five stages at most.</summary>
    [Fact]
    public void UpgradePriceGrowsByStageUpToTheMaximum()
    {
        Start();
        Data.Gold = 11999;
        Run("tap Map1", "tap Garage", "tap Upgrades", "tap BrakesTab");
        // Stages 0 to 3 cost 800 + 1600 + 2400 + 3200 = 8000, leaving 3999. The fifth tap needs
        // 4000 and does nothing, so five taps end at stage 4.
        Run(Enumerable.Repeat("tap UpgradeBrakes", 5).ToArray());
        Assert.Equal("Stage 4/5", Label("BrakesStage"));
        Assert.Equal("4000", Label("BrakesPrice"));
        Assert.Equal(3999f, Data.Gold);
        // One more gold makes exactly 4000, so the last stage leaves 0. At the maximum the upgrade
        // button is hidden.
        Data.Gold += 1;
        Run("tap UpgradeBrakes");
        Assert.Equal("Stage 5/5", Label("BrakesStage"));
        Assert.Equal(0f, Data.Gold);
        Assert.False(Shows("UpgradeBrakes"));
        Assert.True(Img("BrakesKnob5Light").enabled);
        Assert.Equal("325", Label("BrakesValue"));
        Assert.Equal(5, Truck(0).carProperties[1].UpgradeProgress);
    }

    /// <summary>Player stages are engine 2, brakes 1, tires 3; the AI level follows the mission.</summary>
    [Theory]
    [InlineData(false, 19, 2, 1, 3)]
    [InlineData(true, 2, 0, 0, 0)]
    [InlineData(true, 3, 3, 3, 3)]
    [InlineData(true, 10, 6, 6, 6)]
    [InlineData(true, 11, 10, 10, 10)]
    [InlineData(true, 19, 12, 12, 12)]
    [InlineData(true, 20, 0, 0, 0)]
    public void CarInitScalesTuningByUpgradeLevel(bool ai, int mission, int engine, int brakes, int tires)
    {
        Start();
        CarProperty[] props = Truck(0).carProperties;
        props[0].UpgradeProgress = 2;
        props[1].UpgradeProgress = 1;
        props[2].UpgradeProgress = 3;
        // Entering a race makes SpawnManager available. The mission is set afterwards so Init
        // reads it, with the player's stages set just before.
        Run("tap Map1", "tap TimeMode", "tap Map1Level1");
        Data.CurrentMission = mission;
        // A fresh copy of the prefab gives unscaled base torque and brake values to compare with
        // after Init.
        GameCar car = Object.Instantiate(SpawnManager.Instance.carsList.First(c => c.carKey == "MonsterTruck1"));
        RCC_CarControllerV3 controller = car.GetComponent<RCC_CarControllerV3>();
        float torque = controller.engineTorque;
        float brake = controller.brakeTorque;
        foreach (RCC_WheelCollider wheel in controller.allWheelColliders)
        {
            // Presetting sideways stiffness to 2 shows Init scales the existing value instead of
            // overwriting it: tires 3 gives 2 × 1.3 = 2.6.
            wheel.sidewaysFrictionCurve.stiffness = 2f;
        }
        car.Init(ai);
        // Each level adds 10 %. An AI on mission 10 gets level 6, so torque × 1.6; missions 2 and
        // 20 get level 0 and keep the base values.
        Assert.Equal(torque * (1f + 0.1f * engine), controller.engineTorque, 2);
        Assert.Equal(brake * (1f + 0.1f * brakes), controller.brakeTorque, 2);
        Assert.All(controller.allWheelColliders, w =>
        {
            Assert.Equal(1f + 0.1f * tires, w.forwardFrictionCurve.stiffness, 4);
            Assert.Equal(2f * (1f + 0.1f * tires), w.sidewaysFrictionCurve.stiffness, 4);
        });
    }
}
