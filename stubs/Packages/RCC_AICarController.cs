// Stand-in for Realistic Car Controller (RCC): RCC_AICarController, the AI driver that follows a
// route of waypoints. It holds the route only; no vehicle physics, so it does not drive.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The AI driver: the waypoints it follows, in order, and how close counts as passing one.
/// </summary>
public class RCC_AICarController : MonoBehaviour
{
    /// <summary>The route, in the order the car drives it.</summary>
    public List<Transform> waypoints = new List<Transform>();

    /// <summary>Distance at which a waypoint counts as passed.</summary>
    public float nextWaypointPassRadius = 40f;
}
