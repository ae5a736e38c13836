using UnityEngine;

/// <summary>
/// Follow camera: stays distance behind the target and height above it, looking at the target
/// raised by heightOffset.
/// </summary>
public class RCC_Camera : GameCamera
{
    public Transform playerCar;
    public float distance = 6f;
    public float height = 2f;
    public float heightOffset = 1f;

    public override void SetTarget(GameObject target)
    {
        playerCar = target.transform;
    }

    private void LateUpdate()
    {
        if (playerCar)
        {
            transform.position = playerCar.position - playerCar.forward * distance + Vector3.up * height;
            transform.LookAt(playerCar.position + Vector3.up * heightOffset);
        }
    }
}
