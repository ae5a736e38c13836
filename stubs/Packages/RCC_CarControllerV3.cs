// Stand-in for Realistic Car Controller (RCC): RCC_CarControllerV3, the vehicle controller on
// every car. It holds the tuning and input values the scripts read and write; there is no vehicle
// physics, so nothing here moves the car.
using UnityEngine;

/// <summary>
/// The car's controller: engine and brake tuning, driver inputs, and its wheels. Every member is
/// a public field so Instantiate copies it.
/// </summary>
public class RCC_CarControllerV3 : MonoBehaviour
{
    /// <summary>Engine torque (Nm).</summary>
    public float engineTorque = 2000f;

    /// <summary>Brake torque (Nm).</summary>
    public float brakeTorque = 2000f;

    /// <summary>Top speed (km/h).</summary>
    public float maxspeed = 220f;

    /// <summary>Current speed (km/h). No physics runs here, so the host or a test sets it.</summary>
    public float speed;

    /// <summary>Throttle input, 0..1.</summary>
    public float gasInput;

    /// <summary>Brake input, 0..1.</summary>
    public float brakeInput;

    /// <summary>Handbrake input, 0..1.</summary>
    public float handbrakeInput;

    /// <summary>Whether the driver's inputs reach the car.</summary>
    public bool canControl = true;

    /// <summary>Whether the differential is locked.</summary>
    public bool diffLock;

    /// <summary>Every wheel of the car.</summary>
    public RCC_WheelCollider[] allWheelColliders;

    /// <summary>Front left wheel.</summary>
    public RCC_WheelCollider FrontLeftWheelCollider;

    /// <summary>Front right wheel.</summary>
    public RCC_WheelCollider FrontRightWheelCollider;

    /// <summary>Rear left wheel.</summary>
    public RCC_WheelCollider RearLeftWheelCollider;

    /// <summary>Rear right wheel.</summary>
    public RCC_WheelCollider RearRightWheelCollider;
}
