/*
 * Groups one mission's route markers and time limit; Awake gathers every Waypoint and CheckPoint
 * on this object or its active children in hierarchy order, while the start, finish and spawn
 * points are not filled here.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class GameMission : MonoBehaviour
{
    public StartPoint startPoint;
    public FinishPoint finishPoint;
    public List<SpawnPoint> spawnPoints;
    public List<Waypoint> waypoints;
    public List<CheckPoint> checkPoints;
    public float timeLimit = 300;

    private void Awake()
    {
        waypoints = new List<Waypoint>();
        waypoints = GetComponentsInChildren<Waypoint>().ToList();

        checkPoints = new List<CheckPoint>();
        checkPoints = GetComponentsInChildren<CheckPoint>().ToList();
    }
}
