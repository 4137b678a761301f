/*
 * Test scene for the Bezier move action. A right click moves the start point. A left click sets
 * the end point, builds a 0.8-second Bezier action from start to end with one or two control-point
 * configs, shows the generated control points on the middle markers and runs the action on the
 * target. startPos is shared between the two click handlers and always has z forced to 0, so the
 * path stays in one plane.
 */
using QuabeRex.Actions;
using QuabeRex.Utils;
using UnityEngine;

public class BesizePathTest : MonoBehaviour
{
    public Transform startTF;
    public Transform endTF;
    public Transform middleTF;          // 中间的控制点
    public Transform middleTF2;           // 中间的控制点
    public Transform targetTF;          // 需要做移动的物体

    private Vector3 startPos;
    private Vector3 endPos;

    public bool twoController = false;

    public int minAngle = 10;
    public int maxAngle = 40;
    public float minPosPercent = -0.3f;
    public float maxPosPercent = -0.5f;

    public int minAngle2 = 10;
    public int maxAngle2 = 40;
    public float minPosPercent2 = 0.3f;
    public float maxPosPercent2 = 0.5f;

    private bool execute = false;

    void Start()
    {
        startPos = startTF.position;
        startPos.z = 0;
    }

    void Update()
    {
        if (Input.GetMouseButtonDown(0))
        {
            // The click is converted to world space and its z is dropped, so the end point lies in
            // the same plane as startPos.
            Vector3 mousePos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            mousePos.z = 0;
            endPos = mousePos;
            endTF.position = mousePos;

            // The target is snapped back to the start before each run, so repeated left clicks
            // replay the path from the start and not from where the last run stopped.
            targetTF.position = startPos;
            float time = 0.8f;
            MTBezierTo to = null;
            if (twoController)
            {
                to = EffectUtil.CreateBesizeAction(targetTF.parent, startPos, endPos, time,
                  new BesizeControlConfig(minAngle, maxAngle, minPosPercent, maxPosPercent),
                  new BesizeControlConfig(minAngle2, maxAngle2, minPosPercent2, maxPosPercent2));
                // ControlPoint2 is only read when two controllers are used, so the second marker
                // is updated only in this branch.
                Vector3 endCtr = to.BezierConfig.ControlPoint2;
                endCtr.z = 0;
                middleTF2.transform.localPosition = endCtr;
            }
            else
            {
                to = EffectUtil.CreateBesizeAction(targetTF.parent, startPos, endPos, time,
                   new BesizeControlConfig(minAngle, maxAngle, minPosPercent, maxPosPercent));
            }

            Vector3 startCtr = to.BezierConfig.ControlPoint1;
            startCtr.z = 0;
            middleTF.transform.localPosition = startCtr;

            targetTF.gameObject.RunActions(to);
        }

        if (Input.GetMouseButtonDown(1))
        {
            Vector3 mousePos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            mousePos.z = 0;
            startTF.position = mousePos;
            startPos = startTF.position;
            startPos.z = 0;
        }
    }
}
