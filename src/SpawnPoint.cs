/*
 * Marker component with empty hooks; Tool parents prefab copies under these.
 */
using UnityEngine;

public class SpawnPoint : MonoBehaviour
{
    void Start()
    {

    }

    void Update()
    {

    }
}
