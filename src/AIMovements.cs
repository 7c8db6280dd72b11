/*
 * Moves a Rigidbody object along a list of waypoints in physics steps and reports back to its
 * AnimationsController when it passes the last one. Initial links the controller once. Before each
 * run, the controller may call RefreshStartPosition, then must call SetTargets and then Play,
 * because SetTargets halts movement and Play restarts it. While moving, FixedUpdate pushes the
 * object along its own forward axis, and LookAt re-aims it at each new waypoint. The step speed is
 * shaped by a curve of the time since the last waypoint. Reset puts the object back at its start
 * point and clears its rotations.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

[RequireComponent(typeof(Rigidbody))]
public class AIMovements : MonoBehaviour
{
    private AnimationsController animationsController;

    /// <summary>
    /// Index into targets of the waypoint being approached; Play and Reset set it back to 0.
    /// </summary>
    private int curTarget;

    // The sequence this group plays, handed back to the controller when it ends.
    private int idAnimation;

    [SerializeField] private AnimationCurve curve;

    [SerializeField] private bool drawGizmos;

    /// <summary>
    /// Seconds since the last waypoint switch, used as the input to curve, so the speed profile
    /// restarts at every waypoint.
    /// </summary>
    private float moveTime;

    [SerializeField] private float movementSpeed = 5f;

    private Rigidbody rigid;

    public Vector3 startEuler;

    private Vector3 startPosition;

    /// <summary>
    /// While true, FixedUpdate does nothing.
    /// </summary>
    private bool stopMoving;

    [SerializeField] private float stopDistance = 0.1f;

    [SerializeField] private Vector3[] targets;

    private Transform thisTransform;

    private Transform transformTarget;

    private void Awake()
    {
        thisTransform = GetComponent<Transform>();
        rigid = GetComponent<Rigidbody>();

        // Play and Reset write to this child's rotation, so the object needs a child named
        // "target".
        transformTarget = thisTransform.Find("target");
        // Set here, not in Start: Play can activate a group whose Start has not run yet, and
        // Start would then stop it again.
        stopMoving = true;
    }

    private void Start()
    {
        // With gravity off, only MovePosition changes the position.
        rigid.useGravity = false;
    }

    public void Initial(AnimationsController animationsController)
    {
        this.animationsController = animationsController;
    }

    /// <summary>
    /// Also sets the point that Reset returns to.
    /// </summary>
    public void RefreshStartPosition(Vector3 pos)
    {
        startPosition = pos;
        thisTransform.position = startPosition;
    }

    private void Update()
    {
    }

    private void FixedUpdate()
    {
        if (!stopMoving)
        {
            // Inside FixedUpdate, Unity reports the fixed step here.
            moveTime += Time.deltaTime;
            // A waypoint counts as reached within stopDistance; the controller passes 0.2.
            // Movement is forward-only, so the object must actually pass near each point.
            if (Vector3.Distance(thisTransform.position, targets[curTarget]) <= stopDistance)
            {
                NextTarget();
                thisTransform.LookAt(targets[curTarget]);
            }

            Move();
        }
    }

    private void NextTarget()
    {
        // True when curTarget is the last index. With 3 targets and curTarget 2, 3 > 2 ends the
        // run, and the id is handed back so the controller can apply that option's follow-up.
        if (curTarget + 1 > targets.Length - 1)
        {
            stopMoving = true;
            animationsController.StopPlayCurrentAnimantion(idAnimation);
        }
        else
        {
            ++curTarget;
        }
        moveTime = 0;
    }

    private void Move()
    {
        // Divided by the same parameter plus one that the controller uses to set Time.timeScale.
        // For example, movementSpeed 3 with parameter 0 gives 3, and with 1 gives 1.5.
        var speed = movementSpeed / (Configs.GetParametr<int>("speedAnimation") + 1);
        // Each physics step moves forward * fixedDeltaTime * curve(moveTime) * speed. A curve
        // value of 0 stalls the object.
        rigid.MovePosition(rigid.position + thisTransform.forward * Time.fixedDeltaTime * curve.Evaluate(moveTime) * speed);
    }

    private void OnDrawGizmos()
    {
        if (drawGizmos)
        {
            Gizmos.color = Color.blue;
            for (var i = 0; i < targets.Length; i++)
            {
                var p1 = i;
                var p2 = i + 1;

                // Wraps the last point to the first, so the gizmo draws a closed loop even though
                // movement stops at the last point.
                if (p2 > targets.Length - 1)
                    p2 = 0;

                Gizmos.DrawLine(targets[p1], targets[p2]);
            }
        }
    }

    private List<Vector3> Interpol(List<Vector3> points)
    {
        var result = new List<Vector3>();
        return result;
    }

    /// <summary>
    /// With IsInterpol, the given points are treated as Bezier control points and replaced by dense
    /// samples on the curve.
    /// </summary>
    public void SetTargets(List<Vector3> newTargets, bool IsInterpol = false)
    {
        if(IsInterpol)
        {
            newTargets = bezierGoGo(newTargets);
        }
        stopMoving = true;
        targets = newTargets.ToArray();
    }

    public void Play(float speed, float stopDistance, int idAnimation)
    {
        this.idAnimation = idAnimation;
        gameObject.SetActive(true);

        // startEuler keeps the rotation from before the object turns to face the first waypoint.
        var rotationStaticY = thisTransform.eulerAngles;
        startEuler = rotationStaticY;

        thisTransform.LookAt(targets[0]);
        rotationStaticY = thisTransform.eulerAngles + rotationStaticY;
        // The child's local angles are reduced by the sum of the old and new euler angles of this
        // object.
        transformTarget.localEulerAngles -= rotationStaticY;
        stopMoving = false;
        movementSpeed = speed;
        this.stopDistance = stopDistance;
        curTarget = 0;
    }

    /// <summary>
    /// Stops movement and zeroes the world rotation of both this object and its child.
    /// </summary>
    public void Reset()
    {
        stopMoving = true;
        thisTransform.position = startPosition;
        thisTransform.eulerAngles = Vector3.zero;
        transformTarget.eulerAngles = Vector3.zero;
        curTarget = 0;
    }

    public void OnGUI()
    {
    }

    private List<Vector3> bezierGoGo(List<Vector3> sourceVector3s)
    {
        var result = new List<Vector3>();
        // The step of 0.0025 yields about 400 samples. Because float steps build up on a double,
        // the exact end point t = 1 may be left out.
        for (double t = 0.0d; t <= 1.0d; t += 0.0025f)
        {
            result.Add(calculateBezierFunction(t, sourceVector3s));
        }
        return result;
    }

    /// <summary>
    /// Bernstein form: the sum over i of C(n,i) t^i (1-t)^(n-i) P_i. With two points and t = 0.5,
    /// this gives their midpoint. The x, y and z components come out in that order, despite the
    /// local names.
    /// </summary>
    private Vector3 calculateBezierFunction(double t, List<Vector3> srcVector3s)
    {
        double xOut = 0;
        double yOut = 0;
        double zOut = 0;
        var n = srcVector3s.Count - 1;

        for (int i = 0; i <= n; i++)
        {
            xOut += fact(n) / (fact(i) * fact(n - i)) * srcVector3s[i].x * Math.Pow(t, i) * Math.Pow(1 - t, n - i);
            zOut += fact(n) / (fact(i) * fact(n - i)) * srcVector3s[i].y * Math.Pow(t, i) * Math.Pow(1 - t, n - i);
            yOut += fact(n) / (fact(i) * fact(n - i)) * srcVector3s[i].z * Math.Pow(t, i) * Math.Pow(1 - t, n - i);
        }

        return new Vector3((float)xOut, (float)zOut, (float)yOut);
    }

    /// <summary>
    /// The product 1·2·…·arg in double. Past 170 it exceeds double range, so the Bezier
    /// coefficients stay finite only for up to 171 control points.
    /// </summary>
    private double fact(double arg)
    {
        if (arg == 0)
        {
            return 1;
        }
        double res = 1;
        for (int i = 1; i <= arg; i++)
        {
            res = res * i;
        }
        return res;
    }
}
