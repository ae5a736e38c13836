// Stand-in for Realistic Car Controller (RCC): RCC_Settings, the package's shared settings asset.
using UnityEngine;

/// <summary>
/// The controller settings shared by every car; one instance, created on first use.
/// </summary>
public class RCC_Settings : ScriptableObject
{
    private static RCC_Settings _instance;

    /// <summary>The shared settings, created on first use (and again if destroyed).</summary>
    public static RCC_Settings instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = CreateInstance<RCC_Settings>();
            }
            return _instance;
        }
    }

    /// <summary>Steer with the on-screen steering wheel instead of buttons.</summary>
    public bool useSteeringWheelForSteering;
}
