/*
 * Holds the scene's two gameplay cameras and switches between them. Awake collects a follow camera
 * and an orbit camera into a fixed two-slot array and disables the orbit one. It takes the rotator
 * from the follow camera's object and sets the follow distance for the current map. Other scripts
 * then turn the slots on and off by index, and use the rotator for the shots before and after a
 * race.
 */
using UnityEngine;

/// <summary>
/// Менеджер камер
/// </summary>
public class CameraManager : MonoBehaviour
{
    private static CameraManager _instance;

    public GameCamera[] cameras;

    private CameraTypes curCam;

    [SerializeField]
    private CameraRotateAround _rotator;

    /// <summary>
    /// If this is read before Awake has assigned the instance, it searches the scene for the
    /// component instead.
    /// </summary>
    public static CameraManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<CameraManager>();
            }

            return _instance;
        }
    }

    public CameraRotateAround Rotator
    {
        get { return _rotator; }
    }

    public void SetCamera(GameObject target)
    {
        for (int i = 0; i < cameras.Length; i++)
        {
            cameras[i].SetTarget(target);
        }

        // Besides the cameras, the rotator is pointed at the same target, so the shots before and
        // after a race orbit the new car.
        Rotator.Target = target.transform;
    }

    public void SwitchCamera()
    {
        // curCam is updated only here and in Awake, so it matches the enabled slot only while all
        // switching goes through this method.
        switch (curCam)
        {
            case CameraTypes.Follow:
                cameras[0].enabled = false;
                cameras[1].enabled = true;
                curCam = CameraTypes.Orbit;
                break;
            case CameraTypes.Orbit:
                cameras[0].enabled = true;
                cameras[1].enabled = false;
                curCam = CameraTypes.Follow;
                break;
            default:
                break;
        }
    }
    private void Awake()
    {
        // Slot 0 must hold the follow camera and slot 1 the orbit camera. The cast below and every
        // caller that indexes this array depend on that order.
        cameras = new GameCamera[] {
            FindObjectOfType<RCC_Camera>(),
            FindObjectOfType<RCC_CameraOrbit>()
        };
        cameras[1].enabled = false;
        curCam = CameraTypes.Follow;
        _rotator = cameras[0].GetComponent<CameraRotateAround>();
        _instance = this;
        SetFollowCamParams((RCC_Camera) cameras[0]);
    }

    private void SetFollowCamParams(RCC_Camera cam)
    {
        Debug.Log("Current map: " + DataContainer.instance.playerData.CurrentMap);
        // Map1 gets a close view and Maps 2 to 4 a wider one. Maps 5 and 6 keep the camera's own
        // values, and any other map throws.
        switch (DataContainer.instance.playerData.CurrentMap)
        {
            case MapType.Map1:
                cam.distance = 4.63f;
                cam.height = 4.07f;
                cam.heightOffset = 1.58f;
                break;
            case MapType.Map2:
            case MapType.Map3:
            case MapType.Map4:
                cam.distance = 9.55f;
                cam.height = 8.95f;
                cam.heightOffset = 3.13f;
                break;
            case MapType.Map5:
                break;
            case MapType.Map6:
                break;
            default:
                throw new System.ArgumentOutOfRangeException();
        }
    }

	private enum CameraTypes
    {
        Follow,
        Orbit,
    }
}
