/*
 * Contract for a camera that can be pointed at a target GameObject through SetTarget.
 */
using UnityEngine;

public interface ICamera
{
    void SetTarget(GameObject target);
}
