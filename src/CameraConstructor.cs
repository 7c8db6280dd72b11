/*
 * Orbit camera that Init adds to the main camera, placing it on a sphere around a target point.
 * Each LateUpdate changes distance from the mouse wheel or the Vertical axis and clamps it to
 * distanceMin..distanceMax. While the left button is held, mouse motion is added to the x and y
 * angles. The pose is then rebuilt from x, y, distance, height and target, so SetPosition and
 * SetTarget last only through those shared fields. Start resets the target to the origin.
 */
using System;using System.Collections.Generic;using UnityEngine;using UnityEngine.UI;public class CameraConstructor : MonoBehaviour
{
    public float distance;

    public float x, y;

    private Transform thisTransform;
    private bool positionSeted,// изменена ли позиция камеры
        onGameView,// позиция внутри приложения
        canRotate,// можно ли вращать камерой (пока зажата левая кнопка мыши)
        activeMove;

    private Vector3 target;

    private void Awake()
    {
        thisTransform = transform;
    }

    public void SetPosition(float _x, float _y, float dist)
    {
        distance = dist;

        Quaternion rotation = Quaternion.Euler(-_y, _x, 0);
        // Rotates the offset (0, height, -distance) about target; with angles 0,0, height 2,
        // distance 10 and target at the origin the camera sits at (0,2,-10).
        Vector3 position = rotation * new Vector3(0.0f, height, -distance) + target;

        thisTransform.rotation = rotation;
        thisTransform.position = position;
        positionSeted = true;

        x = _x;
        y = _y;
    }
    public static CameraConstructor Init()
    {
        return Camera.main.gameObject.AddComponent<CameraConstructor>();
    }

    void Start()
    {
        onGameView = true;
        canRotate = false;

        SetTarget(0, 0, 0);
        SetActive(false);

        positionSeted = false;
    }

    public void SetRect(Rect newRect)
    {
        GetComponent<Camera>().rect = newRect;
    }

    // перематывание
    public float perspectiveZoomSpeed = 0.05f;
    public float orthoZoomSpeed = 0.05f;
    //камера

    // На сколько приближать\удалять
    public float distanceMin = 1f;
    public float distanceMax = 50f;
    public float height = 2f;

    public void SetDistanceMinAndMax(int min, int max)
    {
        distanceMin = min;
        distanceMax = max;
    }

    public void SetTarget(float x, float y, float z)
    {
        // Arguments are reordered: SetTarget(1,2,3) gives target (2,3,1).
        target = new Vector3(y, z, x);
        // Next LateUpdate overwrites this rotation with the angle-based one.
        thisTransform.LookAt(target);
    }
    public void SetTarget(Vector3 pos)
    {
        target = pos;
        thisTransform.LookAt(target);
    }

    public void SetActive(bool active)
    {
        activeMove = active;
    }

    void LateUpdate()
    {
        if (Input.GetMouseButtonDown(0)) { canRotate = true; }

        if (canRotate)
        {
            if (Input.GetMouseButtonUp(0)) { canRotate = false; }
        }

        if (canRotate)
        {
            // Clears rotation if the button is up even when no release event was seen this frame.
            if (!Input.GetMouseButton(0))
            {
                canRotate = !canRotate;//если кнопка с мышки пропала, то прекращаем вращение
            }
        }

        {
            // Scrolling forward lowers distance, moving the camera closer.
            distance -= Input.GetAxis("Mouse ScrollWheel") * 2;
        }

        // The Vertical axis zooms only while the wheel is still.
        if (Input.GetAxis("Mouse ScrollWheel") == 0)
        {
            distance -= Input.GetAxis("Vertical") * 0.05f;
        }


        //обработка приближения и отдаления
        if (distance < distanceMin) { distance = distanceMin; }
        // Clamping follows both inputs, so an out-of-range SetPosition distance is pulled back on
        // the next frame.
        if (distance > distanceMax) { distance = distanceMax; }

        if (canRotate && Input.GetMouseButton(0))//вращение
        {
            // 0.05 times 50 gives 2.5 degrees per unit of mouse axis.
            float horizontalSpeed = Input.GetAxis("Mouse X") * 0.05f * 50;
            float verticalSpeed = Input.GetAxis("Mouse Y") * 0.05f * 50;
            x += horizontalSpeed;
            y += verticalSpeed;
            Quaternion rotation = Quaternion.Euler(-y, x, 0);
            Vector3 position = rotation * new Vector3(0.0f, height, -distance) + target;
            thisTransform.rotation = rotation;
            thisTransform.position = position;
        }
        else if (!canRotate)//если не вращается - поддерживаем основную позицию и удаление
        {
            Quaternion rotation = Quaternion.Euler(-y, x, 0);
            Vector3 position = rotation * new Vector3(0.0f, height, -distance) + target;
            thisTransform.rotation = rotation;
            thisTransform.position = position;
        }
    }
}
