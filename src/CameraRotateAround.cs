using UnityEngine;

/// <summary>
/// Circles its camera around Target while enabled (countdown and race end), looking at Target.
/// </summary>
public class CameraRotateAround : MonoBehaviour
{
    public Transform Target;
    public float speed = 20f;
    public float distance = 10f;
    public float height = 4f;

    private float _angle;

    /// <summary>
    /// Unscaled time keeps it turning behind the end-of-race popups, which stop game time.
    /// </summary>
    private void LateUpdate()
    {
        if (Target)
        {
            _angle += speed * Time.unscaledDeltaTime;
            transform.position = Target.position + Quaternion.Euler(0f, _angle, 0f) * new Vector3(0f, height, -distance);
            transform.LookAt(Target);
        }
    }
}
