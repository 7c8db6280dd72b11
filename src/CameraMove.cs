/*
 * Orbits a camera around a target transform using yaw x, pitch y and a distance. The target is
 * either a created "CameraTarget" object placed by coordinates or any transform passed in.
 * LateUpdate zooms with a two-finger pinch, or with the scroll wheel or Vertical axis. While
 * activeMove is on and the mouse button is held, it also turns yaw and pitch. Rotate then rebuilds
 * the pose from these values. The mouse and scroll path waits until SetPosition has run, but the
 * pinch path does not.
 */
using UnityEngine;

public class CameraMove : MonoBehaviour
{
    /// <summary>
    /// Offset behind the target, kept between distanceMin and distanceMax by LateUpdate.
    /// </summary>
    public float distance;
    public float x;
    public float y;
    public bool onGameView;
    public bool canRotate;
    public bool activeMove;
    /// <summary>
    /// Cleared in Start and set only by SetPosition. Until then, LateUpdate's mouse and scroll path
    /// does nothing.
    /// </summary>
    private bool positionSeted;
    /// <summary>
    /// Remembered by the coordinate SetTarget, so the parameterless SetTarget can restore it.
    /// </summary>
    public Vector3 staticPosition;
    private Transform target;
    private Transform staticTarget;
    private Transform thisTransform;
    public Camera _camera;
    private bool collided;
    public float distanceMin = 1f;
    public float distanceMax = 100f;
    public float height = 2f;
    public float orthoZoomSpeed = 0.05f;
    public float perspectiveZoomSpeed = 0.05f;
    public float zoomStep = 0.1f;

    private void Awake()
    {
        thisTransform = transform;
        _camera = GetComponent<Camera>();
    }

    public void SetPosition(float _x, float _y, float dist)
    {
        // Stores 1.5 times the given distance. SetPosition(45, 30, 10) gives distance 15 and y
        // -30.
        distance = dist * 1.5f;
        var rot = Quaternion.Euler(-_y, _x, 0);
        var pos = rot * new Vector3(0.0f, height, -distance) + target.position;

        thisTransform.rotation = rot;
        thisTransform.position = pos;
        positionSeted = true;
        // The pitch is stored with a negative sign, matching the pitch range that Rotate allows.
        x = _x;
        y = _y > 0 ? -_y : _y;
    }

    /// <summary>
    /// Needs a camera tagged MainCamera, since Camera.main is null otherwise.
    /// </summary>
    public static CameraMove Init()
    {
        return Camera.main.gameObject.AddComponent<CameraMove>();
    }

    private void Start()
    {
        onGameView = true;
        canRotate = false;
        SetTarget(0, 0, 0);
        SetActive(false);
        positionSeted = false;
        InitialTarget();
    }

    public void SetRect(Rect newRect)
    {
        GetComponent<Camera>().rect = newRect;
    }

    public void SetDistanceMinAndMax(int min, int max)
    {
        // Minimum is doubled and maximum tripled: (5, 10) gives 10 and 30.
        distanceMin = min * 2f;
        distanceMax = max * 3f;
    }

    /// <summary>
    /// Creates the helper object only when no target exists and records it as staticTarget.
    /// </summary>
    private void InitialTarget()
    {
        if (target == null)
        {
            target = new GameObject().transform;
            target.name = "CameraTarget";
            staticTarget = target;
        }
    }

    public void SetTarget(float x, float y, float z)
    {
        // If the helper was destroyed, clearing target lets InitialTarget build a new one, even
        // while an external transform is followed.
        if (staticTarget == null) target = null;
        InitialTarget();
        target = staticTarget;
        // The axes are rotated: SetTarget(1, 2, 3) places the target at (2, 3, 1).
        target.position = new Vector3(y, z, x);
        staticPosition = target.position;

        thisTransform.LookAt(target.position);
    }

    public void SetTarget()
    {
        if (staticTarget == null) target = null;
        InitialTarget();
        target = staticTarget;
        target.position = staticPosition;
        thisTransform.LookAt(target.position);
    }


    /// <summary>
    /// staticTarget is kept, so the other SetTarget overloads can return to the helper later.
    /// </summary>
    public void SetTarget(Transform objectTransfrom)
    {
        InitialTarget();
        target = objectTransfrom;
        thisTransform.LookAt(objectTransfrom.position);
        distance = 30f;
    }

    public void SetActive(bool active)
    {
        activeMove = active;
    }

    private void LateUpdate()
    {
        if (Input.touchCount == 2)
        {
            var touchZero = Input.GetTouch(0);
            var touchOne = Input.GetTouch(1);

            var touchZeroPrevPos = touchZero.position - touchZero.deltaPosition;
            var touchOnePrevPos = touchOne.position - touchOne.deltaPosition;

            var prevTouchDeltaMag = (touchZeroPrevPos - touchOnePrevPos).magnitude;
            var touchDeltaMag = (touchZero.position - touchOne.position).magnitude;

            // Positive when the fingers move closer, which raises the distance or orthographic
            // size. Going from 200 to 150 pixels adds 50 * 0.05 * deltaTime.
            var deltaMagnitudeDiff = prevTouchDeltaMag - touchDeltaMag;

            if (_camera.orthographic)
            {
                _camera.orthographicSize += deltaMagnitudeDiff * orthoZoomSpeed * Time.deltaTime;
                _camera.orthographicSize = Mathf.Clamp(_camera.orthographicSize, distanceMin, distanceMax);
                Rotate();
            }
            else
            {
                distance += deltaMagnitudeDiff*perspectiveZoomSpeed*Time.deltaTime;
                distance = Mathf.Clamp(distance, distanceMin, distanceMax);
                Rotate();
            }
        }
        else
        {
            if (positionSeted)
            {
                // Rotation latches on while the button is held and activeMove is on, and releases
                // as soon as the button is up.
                if (activeMove && !canRotate && Input.GetMouseButton(0))
                {
                    canRotate = true;
                }
                if (canRotate && !Input.GetMouseButton(0))
                {
                    canRotate = !canRotate;
                }
                distance -= UnityStandardAssets.CrossPlatformInput.CrossPlatformInputManager.GetAxis("Mouse ScrollWheel")*2f;
                // The Vertical axis zooms only in frames without scroll input.
                if (UnityStandardAssets.CrossPlatformInput.CrossPlatformInputManager.GetAxis("Mouse ScrollWheel") == 0f)
                    distance -= UnityStandardAssets.CrossPlatformInput.CrossPlatformInputManager.GetAxis("Vertical") * 0.05f;
                if (distance < distanceMin)
                {
                    distance = distanceMin;
                }
                if (distance > distanceMax)
                {
                    distance = distanceMax;
                }

                if (canRotate && Input.GetMouseButton(0) && positionSeted)
                {
                    // Mouse deltas are scaled by 2.5.
                    x += UnityStandardAssets.CrossPlatformInput.CrossPlatformInputManager.GetAxis("Mouse X")*0.05f*50f;
                    y += UnityStandardAssets.CrossPlatformInput.CrossPlatformInputManager.GetAxis("Mouse Y")*0.05f*50f;
                    Rotate();
                }
                else
                {
                    // When not dragging, Rotate still runs each frame, so a moving target and zoom
                    // changes are followed.
                    if (!canRotate)
                    {
                        Rotate();
                    }
                }
            }
        }
    }

    /// <summary>
    /// Clamps y to [-70, -10], so the pitch -y stays between 10 and 70 degrees. The position is the
    /// rotated offset (0, height, -distance) added to the target.
    /// </summary>
    private void Rotate()
    {
        if (y >= -10f) y = -10f;
        if (y <= -70f) y = -70f;
        var rot = Quaternion.Euler(-y, x, 0);
        var pos = rot * new Vector3(0.0f, height, -distance) + target.position;

        thisTransform.rotation = rot;
        thisTransform.position = pos;
    }
}
