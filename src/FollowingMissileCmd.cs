/*
 * Moves a missile toward an element view each Update with constant acceleration. When it would
 * overshoot, it snaps onto the target, runs the optional callback and finishes. Inside a
 * squared-distance threshold it shrinks the target once. The two-argument constructor flies the
 * clover itself at velocity 2, acceleration 5 and threshold 0.8; the other leaves the threshold at
 * 0, so no shrink occurs.
 */
using QuabeRex.Actions;
using UnityEngine;

public class FollowingMissileCmd:BaseCommand
{
    public delegate void OnMissileArrived();

    private OnMissileArrived missileArrivedCallback;
    private float acceleration;
    private float velocity;
    private GameObject missile;
    private Element cloverView;
    private Element elementView;
    private float distanceToScaleTarget;

    // 不传回调时用这个构造函数
    public FollowingMissileCmd(Element clover, Element elemView)
        : this(clover.gameObject, elemView, null, 0, 0)
    {
        cloverView = clover;
        velocity = 2;
        acceleration = 5;
        distanceToScaleTarget = 0.8f;
    }

    public FollowingMissileCmd(GameObject missile, Element elemView, OnMissileArrived callback, 
        float velocity, float acceleration)
    {
        this.missile = missile;
        this.elementView = elemView;
        this.missileArrivedCallback = callback;
        this.acceleration = acceleration;
        this.velocity = velocity;
    }

    public override void Start()
    {
        base.Start();
        if (cloverView != null)
        {
            cloverView.ShowAnim("cloverA_flying", true);
        } 
    }

    public override void Update( float deltaTime )
    {
        if (elementView == null)
        {
            UnityEngine.Debug.LogErrorFormat("target{0} was destroyed at {1}", elementView, Time.frameCount);
            Done();
            return;
        }
        base.Update(deltaTime);
        
        float newVelocity = velocity + acceleration * deltaTime;
        // The distance is old and new velocity averaged, times dt. Example: v 2, a 5, dt 0.1 gives
        // a new velocity of 2.5 and a step of 0.225.
        float deltaS = (velocity + newVelocity) * 0.5f * deltaTime;
        velocity = newVelocity;

        float distanceSqrMissileToTarget = vecBetweenMissileAndTarget.sqrMagnitude;

        // The threshold is compared with a squared distance, so 0.8 means about 0.89 units.
        if (distanceSqrMissileToTarget < distanceToScaleTarget)
        {
            ScaleDownTarget();
            distanceToScaleTarget = -1;  // 缩小目标一次
        }

        // 运动的过程可能反复，这里要精确控制正好运动到目标位置
        if (distanceSqrMissileToTarget < deltaS * deltaS)
        {
            missile.transform.localPosition = elementView.transform.localPosition;  // missile移动到目标位置
            Done();
        }
        else
        {
            Vector2 missileMove = deltaS * vecBetweenMissileAndTarget.normalized;
            missile.transform.localPosition += new Vector3(missileMove.x, missileMove.y);
        }
    }

    protected override void Done()
    {
        // The callback also runs when Update ends early because the target view is null.
        if (missileArrivedCallback != null)
            missileArrivedCallback();
        base.Done();
    }

    /// <summary>
    /// 缩小目标，给出草到达目标位置时的感觉
    /// </summary>
    private void ScaleDownTarget()
    {
        float currScale = elementView.transform.localScale.x;
        var scaleDown = new MTScaleTo(0.15f, currScale * 0.5f);
        elementView.RunActions(scaleDown);
    }

    private void RotateToTarget()
    {
        Vector2 tempV2 = vecBetweenMissileAndTarget;
        missile.transform.localRotation = Quaternion.Euler(0, 0, Mathf.Atan2(tempV2.y, tempV2.x) * Mathf.Rad2Deg);
    }

    private Vector3 vecBetweenMissileAndTarget
    {
        get { return elementView.transform.localPosition - missile.transform.localPosition; }
    }
}
