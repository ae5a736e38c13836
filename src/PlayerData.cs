using System;
using UnityEngine;

/// <summary>
/// Asset with the cars, the maps and the upgrade settings. The session values are kept in
/// StaticData, so they survive scene loads.
/// </summary>
[CreateAssetMenu(fileName = "PlayerData", menuName = "Data/PlayerData")]
public class PlayerData : ScriptableObject
{
    public CarsData carsData;
    public MapsData mapsData;
    public UpgradeData upgradeData;

    public float Gold
    {
        get => StaticData.Gold;
        set => StaticData.Gold = value;
    }

    public MapType CurrentMap
    {
        get => StaticData.CurrentMap;
        set => StaticData.CurrentMap = value;
    }

    public int CurrentMission
    {
        get => StaticData.CurrentMission;
        set => StaticData.CurrentMission = value;
    }

    public GameMode CurrentGameMode
    {
        get => StaticData.currentGameMode;
        set => StaticData.currentGameMode = value;
    }

    public CarType CurrentCarCategory
    {
        get => StaticData.currentCarCategory;
        set => StaticData.currentCarCategory = value;
    }

    public CarProps CurrentCar
    {
        get => StaticData.currentCar;
        set => StaticData.currentCar = value;
    }
}

[Serializable]
public class CarsData
{
    public CarCategory[] cars;
}

[Serializable]
public class MapsData
{
    public Map[] maps;
}

/// <summary>
/// The cars of one category; the first one is the category's default car.
/// </summary>
[Serializable]
public class CarCategory
{
    public CarType carType;
    public CarProps[] cars;
}

[Serializable]
public class CarProps
{
    public string CarKey;
    public bool Unlock;
    public int Price;
    public CarProperty[] carProperties;
}

/// <summary>
/// BaseValue is the stat before upgrades; UpgradeProgress is the number of stages bought.
/// </summary>
[Serializable]
public class CarProperty
{
    public CarPropertyType propertyType;
    public float BaseValue;
    public int UpgradeProgress;
}

/// <summary>
/// bestTimeStorage holds one best time per mission.
/// </summary>
[Serializable]
public class Map
{
    public MapType mapType;
    public string MapKey;
    public bool Unlock;
    public MapProgress[] mapProgress;
    public float[] bestTimeStorage;
}

/// <summary>
/// Missions passed on one map with one car category, per game mode.
/// </summary>
[Serializable]
public class MapProgress
{
    public CarType carType;
    public int TimeModeProgress;
    public int RivalModeProgress;
}
