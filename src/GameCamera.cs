using UnityEngine;

/// <summary>
/// Камера в игре
/// </summary>
public abstract class GameCamera : MonoBehaviour
{
    /// <summary>
    /// Задать цель слежения
    /// </summary>
    public abstract void SetTarget(GameObject target);
}
