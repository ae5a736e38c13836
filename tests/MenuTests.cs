/*
 * Tests the main menu across starts: first-start defaults, map locks and names, car categories,
 * level buttons opened by progress, and the save cycle, including clearing and a corrupt file.
 * Progress reads Map1's progress entry for one car category. StartAndRead collects what a start
 * prints by redirecting Console.Out.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class MenuTests : GameTest
{
    private static string SavePath
    {
        // The save path is built with "/" rather than Path.Combine.
        get { return Application.persistentDataPath + "/OffroadRally.dat"; }
    }

    private static MapProgress Progress(CarType car)
    {
        return Data.mapsData.maps[0].mapProgress.First(p => p.carType == car);
    }

    /// <summary>Starts the game and returns what it printed meanwhile.</summary>
    private static string StartAndRead()
    {
        TextWriter console = Console.Out;
        var output = new StringWriter();
        Console.SetOut(output);
        try
        {
            Start();
        }
        finally
        {
            // Restored in finally so a failing start does not leave later output captured.
            Console.SetOut(console);
        }
        return output.ToString();
    }

    [Fact]
    public void FirstStartLoadsTheDefaultSave()
    {
        // Non-default static values show that a first start replaces them with the default save.
        StaticData.Gold = 500;
        StaticData.currentCarCategory = CarType.Truck;
        Start();
        Assert.Equal(0f, Data.Gold);
        Assert.Equal("0", Label("Gold"));
        Assert.Equal(Data.mapsData.maps.Select((m, i) => i == 0), Data.mapsData.maps.Select(m => m.Unlock));
        Assert.All(Data.mapsData.maps, m => Assert.All(m.bestTimeStorage, t => Assert.Equal(9999f, t)));
        Assert.All(Data.carsData.cars, c => Assert.Equal(c.cars.Select((x, i) => i == 0), c.cars.Select(x => x.Unlock)));
        Assert.Equal(CarType.MonsterTruck, Data.CurrentCarCategory);
        Assert.Equal("MonsterTruck1", Data.CurrentCar.CarKey);
    }

    [Fact]
    public void LockedMapIgnoresTheTapAndUnlockedMapOpensTheGameModeScreen()
    {
        Start();
        // Presetting Map3 shows that the tap on locked Map2 changes nothing: the lock stays lit
        // and no game mode screen opens.
        Data.CurrentMap = MapType.Map3;
        Run("tap Map2");
        Assert.True(Engine.FindByName("Map2Lock").GetComponent<Image>().enabled);
        Assert.False(Shows("Map2Play"));
        Assert.False(Shows("MapName"));
        Assert.Equal(MapType.Map3, Data.CurrentMap);
        Run("tap Map1");
        Assert.Equal(MapType.Map1, Data.CurrentMap);
        Assert.Equal("Green Valley", Label("MapName"));
    }

    [Theory]
    [InlineData(MapType.Map2, "Mountain Pass")]
    [InlineData(MapType.Map3, "Desert Dunes")]
    [InlineData(MapType.Map4, "Pine Forest")]
    [InlineData(MapType.Map5, "Desert Dunes")]
    [InlineData(MapType.Map6, "Mountain Pass")]
    public void GameModeScreenShowsTheMapsLocalizedName(MapType map, string name)
    {
        Start();
        // The map is unlocked in data, and the map screen is reopened through OpenScreen before
        // the tap.
        Data.mapsData.maps[(int)map].Unlock = true;
        MenuManager.Instance.OpenScreen(MenuManager.Instance.chooseMapScreen);
        Run("tap " + map);
        Assert.Equal(name, Label("MapName"));
    }

    [Theory]
    [InlineData("Offroad", "Offroad1")]
    [InlineData("Truck", "Truck1")]
    [InlineData("MonsterTruck", "MonsterTruck1")]
    public void CarCategorySetsItsDefaultCarAndBackReturnsToTheMaps(string category, string car)
    {
        Start();
        Run("tap CarCategory", "tap " + category + "Category");
        // Choosing a category also selects its first car and moves on to the game mode screen.
        Assert.Equal(Enum.Parse<CarType>(category), Data.CurrentCarCategory);
        Assert.Equal(car, Data.CurrentCar.CarKey);
        Assert.True(Shows("MapName"));
        // Back from game mode, then from the category screen, returns to the map list with the
        // category screen gone.
        Run("tap GameModeBack", "tap CarCategory", "tap CategoryBack");
        Assert.True(Shows("Map1Play"));
        Assert.False(Shows("CategoryBack"));
    }

    [Fact]
    public void OpenTimeLevelLoadsTheMapWithThatMission()
    {
        Start();
        // With time progress 2, level 3 is open. It loads scene Map1 as mission 2, since missions
        // count from 0.
        Progress(CarType.MonsterTruck).TimeModeProgress = 2;
        Run("tap Map1", "tap TimeMode", "tap Map1Level3");
        Assert.Equal("Map1", SceneManager.GetActiveScene().name);
        Assert.Equal(GameMode.Time, Data.CurrentGameMode);
        Assert.Equal(2, Data.CurrentMission);
    }

    [Fact]
    public void RivalPagesShowNamesAndRewardsAndStartTheShownLevel()
    {
        Start();
        Progress(CarType.MonsterTruck).RivalModeProgress = 4;
        Run("tap Map1", "tap RivalsMode");
        Assert.Equal("Pedal to Metal", Label("RivalLevel1Name"));
        Assert.Contains("[RivalsLeft] disabled", Screen());
        // Six right taps reach the page with level 20 and disable the right arrow. Five left taps
        // then land on the page with level 5, whose reward is 4500.
        Run(Enumerable.Repeat("tap RivalsRight", 6).ToArray());
        Assert.Equal("Race of the Titans", Label("RivalLevel20Name"));
        Assert.Equal("7500", Label("RivalLevel20Reward"));
        Assert.Contains("[RivalsRight] disabled", Screen());
        Run(Enumerable.Repeat("tap RivalsLeft", 5).ToArray());
        Assert.Equal("Crash Course", Label("RivalLevel5Name"));
        Assert.Equal("4500", Label("RivalLevel5Reward"));
        // Rival level 5 starts mission 4, within rival progress 4.
        Run("tap RivalLevel5");
        Assert.Equal("Map1", SceneManager.GetActiveScene().name);
        Assert.Equal(GameMode.Rivals, Data.CurrentGameMode);
        Assert.Equal(4, Data.CurrentMission);
    }

    /// <summary>Level 1 is always open, others up to the mode's progress of the current category.</summary>
    [Theory]
    [InlineData("TimeMode", "Map1Level", 1, 9)]
    [InlineData("RivalsMode", "RivalLevel", 9, 1)]
    public void LevelsOpenByTheCurrentCategorysProgressInThatMode(string mode, string level, int time, int rivals)
    {
        Start();
        // Progress 1 opens levels 1 and 2 but not 3. The other mode's 9 and Offroad's 9 must not
        // open anything for MonsterTruck.
        Progress(CarType.MonsterTruck).TimeModeProgress = time;
        Progress(CarType.MonsterTruck).RivalModeProgress = rivals;
        Progress(CarType.Offroad).TimeModeProgress = 9;
        Progress(CarType.Offroad).RivalModeProgress = 9;
        Run("tap Map1", "tap " + mode);
        string[] screen = Screen();
        Assert.Contains("[" + level + "1] interactable", screen);
        Assert.Contains("[" + level + "2] interactable", screen);
        Assert.Contains("[" + level + "3] disabled", screen);
    }

    /// <summary>Quit saves; the next start reads it back and schedules the notification; clear undoes both.</summary>
    [Fact]
    public void ProgressIsSavedAndLoadedOnTheNextStartUntilCleared()
    {
        // A first start schedules no notification.
        Assert.DoesNotContain("Notification", StartAndRead());
        Data.Gold = 1234;
        Data.mapsData.maps[1].Unlock = true;
        Data.carsData.cars[0].cars[1].Unlock = true;
        Progress(CarType.MonsterTruck).TimeModeProgress = 3;
        // Quit writes the save. Resetting StaticData.Gold to 0 makes the next start show 1234 only
        // if it was read from the file. The 86400 s delay is one day.
        Host.Quit();
        StaticData.Gold = 0;
        Assert.Contains("Notification scheduled in 86400 s", StartAndRead());
        Assert.Equal("1234", Label("Gold"));
        Assert.True(Shows("Map2Play"));
        Assert.True(Data.carsData.cars[0].cars[1].Unlock);
        Assert.Equal(3, Progress(CarType.MonsterTruck).TimeModeProgress);

        // ClearData deletes the file and the firstStart key, so the third start is again a first
        // start with defaults and no notification.
        DataContainer.instance.SaveData.ClearData();
        Assert.False(File.Exists(SavePath));
        Assert.False(PlayerPrefs.HasKey("firstStart"));
        Assert.DoesNotContain("Notification", StartAndRead());
        Assert.Equal(0f, Data.Gold);
        Assert.False(Shows("Map2Play"));
    }

    /// <summary>A save file that does not deserialize falls back to the defaults.</summary>
    [Fact]
    public void UnreadableSaveFallsBackToTheDefaults()
    {
        Start();
        Data.Gold = 500;
        DataContainer.instance.SaveData.Save();
        // Keeps at most the first 200 bytes of the saved file, cutting it short.
        File.WriteAllBytes(SavePath, File.ReadAllBytes(SavePath).Take(200).ToArray());
        Start();
        Assert.Equal(0f, Data.Gold);
        Assert.Equal("0", Label("Gold"));
    }
}
