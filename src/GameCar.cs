/*
 * Tracks a car's race progress and applies its upgrades. OnTriggerEnter reports reaching a
 * FinishPoint through OnFinished, first stopping control on AI cars. It counts each distinct
 * CheckPoint once and raises OnEnterCheckpoint with the car's PlayerType; for the player it also
 * advances the mission's checkpoint counter. Init scales the RCC controller's engine torque, brake
 * torque and wheel friction stiffness by each upgrade's multiplier times a level. That level comes
 * from the player's saved upgrades, or from the current mission number for AI. Awake must run
 * before any trigger so the checkpoint list exists.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Класс юнита, управляемого игроком или ботом
/// </summary>
public class GameCar : MonoBehaviour
{
	public string carKey;
	
	public Action<PlayerType> OnFinished;
	public Action<CheckPoint, PlayerType> OnEnterCheckpoint;
	
	[HideInInspector]
	public PlayerType playerType;
    
    [HideInInspector] public CarType carType;

    /// <summary>
    /// Remembers every checkpoint already entered, so driving back through one, or a second
    /// collider touching it, does not count twice.
    /// </summary>
    private List<CheckPoint> checkPoints; 
    
    private int _checkPointsAmount;
    public int CheckPointsAmount
    {
	    get => _checkPointsAmount;
	    set => _checkPointsAmount = value;
    }

    private OffroadCarController _offroadCarController;

    public OffroadCarController OffroadController
    {
	    get => _offroadCarController;
	    set => _offroadCarController = value;
    }

    private void Awake()
    {
	    checkPoints = new List<CheckPoint>();
    }
    
    private void OnTriggerEnter(Collider coll)
    {
	    if (coll.GetComponent<FinishPoint>() != null)
	    {
		    // Only cars with an AI controller lose control at the finish; the player's car keeps
		    // it.
		    if (GetComponent<RCC_AICarController>() != null)
		    {
			    GetComponent<RCC_CarControllerV3>().canControl = false;
		    }

		    // Finish entries have no such guard as checkpoints do, so each entry into a finish
		    // trigger raises OnFinished again.
		    OnFinished?.Invoke(playerType);
	    }

	    if (coll.GetComponent<CheckPoint>() != null)
	    {
		    if (checkPoints.Contains(coll.GetComponent<CheckPoint>()))
			    return;
		    
			checkPoints.Add(coll.GetComponent<CheckPoint>());
			CheckPointsAmount ++;

            if (playerType == PlayerType.Player)
            {
	            MissionManager.Instance.currentCheckpoint ++;
            }

            OnEnterCheckpoint?.Invoke(coll.GetComponent<CheckPoint>(), playerType);
        }

    }
    
    public void Init(bool isAi)
    {
	    var carController = GetComponent<RCC_CarControllerV3>();

	    var upgradeSettings = DataContainer.instance.playerData.upgradeData.upgradeSettings;

	    // These properties always come from the player's current category and car, even when isAi
	    // is true; for AI, GetUpgradeLevel ignores them. First throws if the category or car key
	    // is missing.
	    var curCarProps = DataContainer.instance.playerData.carsData.cars.First(x => x.carType == DataContainer.instance.playerData.CurrentCarCategory)
		    .cars.First(x => x.CarKey == DataContainer.instance.playerData.CurrentCar.CarKey).carProperties;

	    // Worked example: torque 400, multiplier 0.1 and level 3 give 400 + 400*0.1*3 = 520, while
	    // level 0 leaves the value unchanged. Calling Init twice compounds the increase.
	    carController.engineTorque += carController.engineTorque * upgradeSettings.First(x=>x.upgradeType == CarPropertyType.Engine).Multiplier 
	                            * GetUpgradeLevel(isAi, curCarProps, CarPropertyType.Engine);
	    carController.brakeTorque += carController.brakeTorque * upgradeSettings.First(x=>x.upgradeType == CarPropertyType.Brakes).Multiplier 
	                           * GetUpgradeLevel(isAi, curCarProps, CarPropertyType.Brakes);

	    for (int i = 0; i < GetComponent<RCC_CarControllerV3>().allWheelColliders.Length; i++)
	    {
		    var wheel = GetComponent<RCC_CarControllerV3>().allWheelColliders[i];
		    wheel.forwardFrictionCurve.stiffness += wheel.forwardFrictionCurve.stiffness *
		                                      upgradeSettings.First(x => x.upgradeType == CarPropertyType.Tires).Multiplier *
		                                      GetUpgradeLevel(isAi, curCarProps,CarPropertyType.Tires);
		    // Sideways stiffness is raised from its own value, the same way as the forward one
		    // above.
		    wheel.sidewaysFrictionCurve.stiffness += wheel.sidewaysFrictionCurve.stiffness *
		                                            upgradeSettings.First(x => x.upgradeType == CarPropertyType.Tires).Multiplier *
		                                            GetUpgradeLevel(isAi, curCarProps,CarPropertyType.Tires);
	    }
    }

    private int GetUpgradeLevel(bool isAi, CarProperty[] curCarProps,CarPropertyType carProperty)
    {
	    if (isAi)
	    {
		    return GetAiUpgradeLevel();
	    }
	    return GetPlayerUpgradeLevel(curCarProps,carProperty);
    }
    
    private int GetPlayerUpgradeLevel(CarProperty[] curCarProps, CarPropertyType carProperty)
    {
	    return curCarProps.First(x => x.propertyType == carProperty).UpgradeProgress;
    }

    /// <summary>
    /// Missions 0–2 give 0, 3–6 give 3, 7–10 give 6, 11–15 give 10 and 16–19 give 12. Any mission
    /// outside 0–19 falls through to 0; mission 8, for example, gives level 6.
    /// </summary>
    private int GetAiUpgradeLevel()
    {
	    int modifier = 0;
	    if (DataContainer.instance.playerData.CurrentMission >= 0 && DataContainer.instance.playerData.CurrentMission < 3)
	    {
		    modifier = 0;
	    }
	    else if(DataContainer.instance.playerData.CurrentMission >= 3 && DataContainer.instance.playerData.CurrentMission < 7)
	    {
		    modifier = 3;
	    }
	    else if(DataContainer.instance.playerData.CurrentMission >= 7 && DataContainer.instance.playerData.CurrentMission < 11)
	    {
		    modifier = 6;
	    }
	    else if(DataContainer.instance.playerData.CurrentMission >= 11 && DataContainer.instance.playerData.CurrentMission < 16)
	    {
		    modifier = 10;
	    }
	    else if(DataContainer.instance.playerData.CurrentMission >= 16 && DataContainer.instance.playerData.CurrentMission < 20)
	    {
		    modifier = 12;
	    }

	    return modifier;
    }
}
