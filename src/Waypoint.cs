/*
 * Empty marker component; GameMission collects every Waypoint among its children in Awake.
 */
using UnityEngine;

public class Waypoint : MonoBehaviour
{

}
