// Stand-in for Realistic Car Controller (RCC): RCC_DashboardInputs, the dashboard UI's link to
// the car it shows.
using UnityEngine;

/// <summary>
/// The dashboard: which car it shows.
/// </summary>
public class RCC_DashboardInputs : MonoBehaviour
{
    /// <summary>The car the dashboard shows.</summary>
    public RCC_CarControllerV3 currentCarController;

    /// <summary>Makes the dashboard show the given car.</summary>
    public void GetVehicle(RCC_CarControllerV3 rcc)
    {
        currentCarController = rcc;
    }
}
