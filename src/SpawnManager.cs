/*
 * Instantiates cars at spawn points and sets each one up as the player's car or an AI rival. The
 * three CarSpawn overloads differ in how the prefab is chosen: by category, by key, or passed in
 * directly. The key overload also retunes physics on maps other than Map1. Each overload then
 * calls Init and either InitPlayerGameObjects or InitRival, and both of those leave the car
 * braked, uncontrollable and scaled for the map. Awake sets the singleton, and the getter falls
 * back to FindObjectOfType when it is used before Awake.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class SpawnManager : MonoBehaviour
{
    public List<GameCar> carsList;
    private static SpawnManager _instance;
    public static SpawnManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<SpawnManager>();
            }

            return _instance;
        }
    }

    private void Awake()
    {
        // If several instances exist, the last one to run Awake becomes the instance.
        _instance = this;
    }

    public void CarSpawn(CarType carType, SpawnPoint whereSpawn, bool isAi)
    {
        GameObject spawnedObject =
            Instantiate(GetRandomCar(carType), whereSpawn.transform.position, whereSpawn.transform.rotation);

        GameCar car = spawnedObject.GetComponent<GameCar>();

        car.Init(isAi);

        if (!isAi)
        {
            InitPlayerGameObjects(car);
        }
        else
        {
            InitRival(car);
        }
    }

    public void CarSpawn(string carKey, SpawnPoint whereSpawn, bool isAi)
    {
        GameObject spawnedObject =
            Instantiate(GetCar(carKey), whereSpawn.transform.position, whereSpawn.transform.rotation);

        GameCar car = spawnedObject.GetComponent<GameCar>();

        Debug.Log("Current map: " + DataContainer.instance.playerData.CurrentMap);

        // Example: engineTorque 1000 becomes 1500, maxspeed 100 becomes 160, mass 1000 becomes
        // 200, drag 0.1 becomes 0.03, and each wheel mass is halved. This runs before Init and
        // before SetScale.
        if (DataContainer.instance.playerData.CurrentMap != MapType.Map1)
        {
            car.GetComponent<RCC_CarControllerV3>().engineTorque *= 1.5f;
            car.GetComponent<RCC_CarControllerV3>().brakeTorque *= 1.5f;
            car.GetComponent<RCC_CarControllerV3>().maxspeed *= 1.6f;
            car.GetComponent<Rigidbody>().mass *= 0.2f;
            car.GetComponent<Rigidbody>().drag *= 0.3f;
            foreach (RCC_WheelCollider collider in car.GetComponent<RCC_CarControllerV3>().allWheelColliders)
            {
                collider.wheelCollider.mass *= 0.5f;
            }
        }

        car.Init(isAi);

        if (!isAi)
        {
            InitPlayerGameObjects(car);
        }
        else
        {
            InitRival(car);
        }
    }


    public void CarSpawn(GameObject carPrefab, SpawnPoint whereSpawn, bool isAi)
    {
        GameObject spawnedObject =
            Instantiate(carPrefab, whereSpawn.transform.position, whereSpawn.transform.rotation);

        GameCar car = spawnedObject.GetComponent<GameCar>();

        car.Init(isAi);

        if (!isAi)
        {
            InitPlayerGameObjects(car);
        }
        else
        {
            InitRival(car);
        }
    }


    private void InitPlayerGameObjects(GameCar car)
    {
        // Registers the car with GameManager and points the camera at it.
        GameManager.Instance.currentPlayerCar = car;

        car.playerType = PlayerType.Player;
        CameraManager.Instance.SetCamera(car.gameObject);

        // The dashboard is optional; when no RCC_DashboardInputs exists this step is skipped.
        if (FindObjectOfType<RCC_DashboardInputs>())
        {
            FindObjectOfType<RCC_DashboardInputs>().currentCarController =
                car.GetComponent<RCC_CarControllerV3>();
            FindObjectOfType<RCC_DashboardInputs>().GetVehicle(car.GetComponent<RCC_CarControllerV3>());
        }

        // The car starts with full handbrake and brake and control off, and this method does not
        // release them.
        car.GetComponent<RCC_CarControllerV3>().canControl = false;
        car.GetComponent<RCC_CarControllerV3>().handbrakeInput = 1;
        car.GetComponent<RCC_CarControllerV3>().brakeInput = 1;
        SetScale(car);
    }

    private void InitRival(GameCar car)
    {
        // The AI controller is added at runtime and disabled at the end, so the rival stays idle
        // until something enables it.
        RCC_AICarController carController = car.gameObject.AddComponent<RCC_AICarController>();

        car.playerType = PlayerType.Rival;
        carController.nextWaypointPassRadius = 15;
        // The current mission's waypoints are copied in order; a waypoint counts as passed within
        // radius 15.
        foreach (Waypoint waypoint in MissionManager.Instance.currentMission.waypoints)
        {
            carController.waypoints.Add(waypoint.transform);
        }

        car.gameObject.tag = "Rival";

        RivalsModeManager.Instance.rivals.Add(car);
        // The rival prefab must carry an OffroadCarController. Its dirt particles are hidden, then
        // the component is removed, and Unity performs the Destroy at the end of the frame.
        foreach (ParticleSystem part in car.GetComponent<OffroadCarController>().dirtParaicles)
        {
            part.gameObject.SetActive(false);
        }

        Destroy(car.GetComponent<OffroadCarController>());
        car.GetComponent<RCC_CarControllerV3>().canControl = false;
        car.GetComponent<RCC_CarControllerV3>().handbrakeInput = 1;
        car.GetComponent<RCC_CarControllerV3>().brakeInput = 1;
        
        SetScale(car);
        carController.enabled = false;
    }

    /// <summary>
    /// Map2 to Map4 double localScale, and the other listed maps leave it unchanged. An unlisted
    /// map throws. Each spawn calls this once, since a second call would double the scale again.
    /// </summary>
    private void SetScale(GameCar car)
    {
        switch (DataContainer.instance.playerData.CurrentMap)
        {
            case MapType.Map1:
                break;
            case MapType.Map2:
                car.transform.localScale *= 2;
                break;
            case MapType.Map3:
                car.transform.localScale *= 2;
                break;
            case MapType.Map4:
                car.transform.localScale *= 2;
                break;
            case MapType.Map5:
                break;
            case MapType.Map6:
                break;
            default:
                throw new System.ArgumentOutOfRangeException();
        }
    }

    private GameObject GetRandomCar(CarType carType)
    {
        // Despite the method name, this returns the first car in carsList with that category;
        // First throws if there is none.
        return carsList.First(x => x.carType == carType).gameObject;
    }

    private GameObject GetCar(string carKey)
    {
        Debug.Log(carKey);
        // First throws InvalidOperationException when no car has this key.
        return carsList.First(x => x.carKey == carKey).gameObject;
    }
}
