// Stand-in for Realistic Car Controller (RCC): RCC_WheelCollider, the wheel component that sits
// beside a WheelCollider and holds its friction curves. No wheel physics.
using UnityEngine;

/// <summary>
/// One wheel: its WheelCollider and its forward and sideways friction curves.
/// </summary>
[RequireComponent(typeof(WheelCollider))]
public class RCC_WheelCollider : MonoBehaviour
{
    /// <summary>Forward (longitudinal) friction curve; a field, so its stiffness can be changed in place.</summary>
    public WheelFrictionCurve forwardFrictionCurve = NewCurve();

    /// <summary>Sideways (lateral) friction curve; a field, so its stiffness can be changed in place.</summary>
    public WheelFrictionCurve sidewaysFrictionCurve = NewCurve();

    /// <summary>The WheelCollider on the same object.</summary>
    public WheelCollider wheelCollider
    {
        get { return GetComponent<WheelCollider>(); }
    }

    /// <summary>A curve with stiffness 1, the neutral grip.</summary>
    private static WheelFrictionCurve NewCurve()
    {
        WheelFrictionCurve curve = new WheelFrictionCurve();
        curve.stiffness = 1f;
        return curve;
    }
}
