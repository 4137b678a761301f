/*
 * Two control points and an end position for MTBezierTo, in local space.
 */
using UnityEngine;

namespace QuabeRex.Actions
{
    public class MTBezierConfig
    {
        public Vector3 ControlPoint1;
        public Vector3 ControlPoint2;
        public Vector3 EndPosition;
    }
}
