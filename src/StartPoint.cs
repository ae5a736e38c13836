/*
 * Marker component with empty hooks; GameMission references one as startPoint.
 */
using UnityEngine;

public class StartPoint : MonoBehaviour
{
    void Start()
    {

    }

    void Update()
    {

    }
}
