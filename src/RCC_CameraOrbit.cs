/*
 * Orbits a camera around a target: each LateUpdate, a one-finger drag read through CnInputManager
 * axes changes yaw x and pitch y. A two-finger pinch changes distance, and the camera pose is
 * rebuilt from those values. Init seeds the angles from playerTransform's rotation. Idle axes
 * re-arm isFirstTap, so the first pressed frame after idling does not rotate.
 */
using UnityEngine;
using CnControls;

public class RCC_CameraOrbit : GameCamera
{
    public Transform target;
    public float distance = 10.0f;
    public float xSpeed = 250.0f;
    public float ySpeed = 120f;
    public float yMinLimit = -5f;
    public float yMaxLimit = 80f;
    public float heightKoef = 2f;
    public float minDist = 10f;
    public float maxDist = 50f;
    private float x = 0.0f;
    private float y = 0.0f;
    private Transform transform;
    private Transform playerTransform;
    private Vector3 angles;
    bool isCanSetPosition = true;
    bool isSetPositionNow = true;
    Transform startPosition;
    public float k = 1f;
    public void Init()
    {
        transform = GetComponent<Transform>();
        angles = playerTransform.rotation.eulerAngles;
        x = angles.y;
        // With heightKoef 2 the start pitch sits 16 degrees above the player's pitch.
        y = angles.x + heightKoef*8f;

        if (GetComponent<Rigidbody>())
            GetComponent<Rigidbody>().freezeRotation = true;

        Invoke("SaveStartPosition", 1f);
    }

    public override void SetTarget(GameObject target)
    {
        this.target = target.transform;
    }

    void Awake()
    {
    }

    Quaternion rotation;
    Vector3 position;

    private bool isFirstTap;

    void LateUpdate()
    {
        if (target)
        {
            rotation = GetComponent<Transform>().rotation;
            position = GetComponent<Transform>().position;

            if (Input.GetMouseButton(0))
            {
                Debug.Log("!");
                // The first pressed frame after idle axes only clears the flag; rotation starts on
                // the next frame.
                if (isFirstTap)
                    isFirstTap = false;
                else
                {
                    Debug.Log("3");
                    if (Input.touchCount < 2)
                    {
                        Debug.Log("4");
                        xAxis = Mathf.Clamp(CnInputManager.GetAxis("HorizontalTouch"), -1, 1);
                        yAxis = Mathf.Clamp(CnInputManager.GetAxis("VerticalTouch"), -1, 1);

                        // At a full axis value of 1, yaw moves 250 × 0.02 = 5 degrees per frame
                        // and pitch moves 120 × 0.02 = 2.4 degrees.
                        x += xAxis * xSpeed * 0.02f;
                        y -= yAxis * ySpeed * 0.02f;

                        // Only pitch is limited; yaw grows without wrapping.
                        y = ClampAngle(y, yMinLimit, yMaxLimit);
                    }
                    else if (Input.touchCount == 2)
                    {
                        // Store both touches.
                        touchZero = CnInputManager.GetTouch(0);
                        touchOne = CnInputManager.GetTouch(1);

                        // Find the position in the previous frame of each touch.
                        touchZeroPrevPos = (touchZero.position - touchZero.deltaPosition);
                        touchOnePrevPos = (touchOne.position - touchOne.deltaPosition);

                        // Find the magnitude of the vector (the distance) between the touches in each frame.
                        prevTouchDeltaMag = (touchZeroPrevPos - touchOnePrevPos).magnitude;
                        touchDeltaMag = (touchZero.position - touchOne.position).magnitude;

                        // Find the difference in the distances between each frame.
                        deltaMagnitudeDiff = (prevTouchDeltaMag - touchDeltaMag);

                        // Spreading fingers makes the difference negative and pulls the camera in,
                        // e.g. a gap growing from 200 to 220 pixels gives -20 and cuts distance by
                        // 10.
                        distance += deltaMagnitudeDiff*0.5f;
                    }
                }
            }
            else
            {
            }

            if (Input.GetMouseButtonUp(0))
            {
            }

            // Clamped every frame, even without input, so any distance ends up in [minDist,
            // maxDist], by default [10, 50].
            distance = Mathf.Clamp(distance, minDist, maxDist);

            Debug.Log("HorizontalTouch " + Mathf.Abs(CnInputManager.GetAxis("HorizontalTouch")));
            Debug.Log("VerticalTouch " + Mathf.Abs(CnInputManager.GetAxis("VerticalTouch")));

            // Both axes at or below 0.1 count as idle.
            if (Mathf.Abs(CnInputManager.GetAxis("HorizontalTouch")) <= 0.1f
                && Mathf.Abs(CnInputManager.GetAxis("VerticalTouch")) <= 0.1f)
            {
                Debug.Log("5");
                isFirstTap = true;
                if (isCanSetPosition)
                {
                    isCanSetPosition = false;
                }
            }
            else
            {
                isSetPositionNow = false;
                isCanSetPosition = true;
            }

            // The pose is rebuilt from x and y every frame, discarding the rotation and position
            // read above.
            rotation = Quaternion.Euler(y, x, 0);
            // Backs off distance along the rotated forward axis, then lifts by heightKoef; with
            // angles 0, distance 10 and the target at the origin this gives (0, 2, -10).
            position = rotation * new Vector3(0.0f, 0.0f, -distance) + target.position + Vector3.up * heightKoef;

            GetComponent<Transform>().rotation = rotation;
            GetComponent<Transform>().position = position;
        }
    }


    void StartSetPosition() {
        isSetPositionNow = true;
    }


    void SetPosition() {

        if (isSetPositionNow)
        {

            // Blends toward startPosition at rate k, then copies the blended angles back into x
            // and y so LateUpdate continues from them instead of snapping back.
            transform.rotation = Quaternion.Lerp(transform.rotation, startPosition.rotation, Time.deltaTime * k);
            x = transform.rotation.eulerAngles.y;
            y = transform.rotation.eulerAngles.x;

        }



    }

    /// <summary>
    /// Wraps at most one turn before clamping, e.g. -370 becomes -10, then -5 under the default
    /// limits.
    /// </summary>
    static float ClampAngle(float angle, float min, float max)
    {
        if (angle < -360F)
            angle += 360F;
        if (angle > 360F)
            angle -= 360F;
        return Mathf.Clamp(angle, min, max);
    }
    /// <summary>
    /// Per-frame input scratch values written by LateUpdate.
    /// </summary>
    float xAxis;
    float yAxis;
    Touch touchZero;
    Touch touchOne;
    Vector2 touchZeroPrevPos;
    Vector2 touchOnePrevPos;
    float prevTouchDeltaMag;
    float touchDeltaMag;
    float deltaMagnitudeDiff;
    int xK;
    int yK;
}
