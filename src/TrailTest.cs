/*
 * Moves a trail object along a randomly bowed Bezier path toward each mouse click and turns it to
 * face its direction of travel every frame.
 */
using System;
using QuabeRex.Actions;
using QuabeRex.Utils;
using QuabeRex.Effects;
using UnityEngine;
using Spine.Unity;

public class TrailTest : MonoBehaviour
{
    [SerializeField]
    Transform trail;
    [SerializeField]
    Transform controllerPoint;

    Vector3 lastPos;
    Vector3 curPos;

    // Use this for initialization
    void Start()
    {
        lastPos = Vector3.zero;
        curPos = Vector3.zero;
    }

    // Update is called once per frame
    void Update()
    {
        if (trail == null)
        {
            return;
        }
        if (Input.GetMouseButtonDown(0))
        {
            Vector3 p = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            // The click is converted to world space and its z is flattened to 0. The trail's local
            // position is used as the start point.
            RunTo(trail.localPosition, new Vector3(p.x, p.y, 0), 0.6f, new TrailConfig(30, 100, 0.3f, 1.0f));
        }

        curPos = trail.localPosition;
        if (curPos != lastPos)
        {
            Vector3 dir =  new Vector3(curPos.x - lastPos.x, curPos.y - lastPos.y, 0);
            // Scaling both components by 100 leaves the Atan2 angle unchanged. The next line
            // converts it from radians to degrees.
            float angle = Mathf.Atan2(dir.y*100, dir.x*100);
            angle = angle * 180 / 3.1415926f;
            trail.localRotation = Quaternion.Euler(new Vector3(0,0, angle));
        }
        // lastPos is updated every frame, so the heading follows only the most recent movement.
        lastPos = curPos;
    }

    /// <summary>
    /// 根据配置文件跑轨迹
    /// </summary>
    /// <param name="startPos"></param>
    /// <param name="endPos"></param>
    /// <param name="config"></param>
    void RunTo(Vector3 startPos, Vector3 endPos, float showTime, TrailConfig config)
    {
        int minAngle = config.MinAngle;
        int maxAngle = config.MaxAngle;
        float minDistRatio = config.MinDistRatio;
        float maxDistRatio = config.MaxDistRatio;

        // The integer Range excludes maxAngle. The sign is then flipped at random to bow the path
        // to either side.
        int angle = UnityEngine.Random.Range(minAngle, maxAngle);

        int t = MTRandom.GetRandomInt(1, 2);
        if (t > 1)
        {
            angle  = -angle;
        }

        Vector3 vBA = new Vector3(endPos.x - startPos.x, endPos.y - startPos.y, 0);
        //计算旋转方向
        float posAngle = Mathf.Atan2(vBA.y,vBA.x);
        posAngle = posAngle*180/3.1415926f;
        Debug.Log(string.Format("angle:   {0},  posAngle:  {1}",angle,posAngle));
        // The random offset is added to the start-to-end heading, so the control point sits that
        // many degrees off the straight line.
        angle += (int)posAngle;

        float dist = UnityEngine.Random.Range(minDistRatio, maxDistRatio);
        Vector3 v = Vector3.Lerp(startPos,endPos,dist);
        // dist becomes a random fraction of the start-to-end length. For example, with start
        // (0,0), end (10,0), ratio 0.5 and angle 45, dist is 5 and the control point lands near
        // (3.54, 3.54).
        dist = Vector3.Distance(startPos, v);

        float pointX = Mathf.Cos(angle * Mathf.Deg2Rad) * dist;
        float pointY = Mathf.Sin(angle * Mathf.Deg2Rad) * dist;
        Vector3 pos = new Vector3(pointX + startPos.x,pointY + startPos.y, 0);
        controllerPoint.localPosition = pos;

        MTBezierConfig config1 = new MTBezierConfig();
        // Both Bezier control points share the same position, so the curve bends toward that
        // single point.
        config1.ControlPoint1 = pos;
        config1.ControlPoint2 = pos;
        config1.EndPosition = endPos;
        MTBezierTo to = new MTBezierTo(showTime, config1);
        trail.gameObject.RunAction(to);
    }
}
