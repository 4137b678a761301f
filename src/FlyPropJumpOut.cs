/*
 * A reward that jumps out to an intermediate point before flying. Fly clones the object into a
 * holder under FlyPropsManager, and the clone's Update drives a three-step state machine. The
 * clone moves and scales the holder along two curves, holds still, then calls the base Fly with
 * the callbacks handed over from the original. The original keeps state None, so its Update does
 * nothing.
 */
using System;
using QuabeRex;
using UnityEngine;
using UnityEngine.UI;

public class FlyPropJumpOut : FlyProp
{
    public Transform jumpOutTarget;
    public Vector3 jumpOutTargetScale;
    public float jumpOutTime = 0.6f;
    public float stillTimeBeforeFly = 1.0f;
    /// <summary>
    /// Set only between the two-argument Fly and Fly(), where they are moved to the clone.
    /// </summary>
    private System.Action _flyItemGenerateOver;
    private System.Action _flyOver;

    private Vector3 _posBeforeJump;
    public AnimationCurve _jumpCurve;
    public AnimationCurve _scaleCurve;

    public enum State
    {
        None,
        JumpOut,
        StillBeforeFly,
        Flying
    }
    private State _state;
    private float _stateTime;

    public override void Fly(Action flyItemGenerateOver, Action flyOver)
    {
        _flyItemGenerateOver = flyItemGenerateOver;
        _flyOver = flyOver;
        Fly();
    }

    public override void Fly()
    {
        // The holder is parented under the manager, so its localPosition is in the same space as
        // the InverseTransformPoint used in Update.
        Transform holder = new GameObject("propHolder").transform; 
        holder.SetParent(FlyPropsManager.current.transform, true);
        holder.localScale = Vector3.one;
        holder.localPosition = Vector3.zero;
        holder.localRotation = Quaternion.identity;

        FlyPropJumpOut prop = UnityEngine.GameObject.Instantiate(this) as FlyPropJumpOut;
        Transform transForOriginal = this.transform;
        Transform transForProp = prop.transform;
        prop.gameObject.SetActive(true);
        transForProp.SetParent(transForOriginal.parent);
        transForProp.position = transForOriginal.position;
        transForProp.localPosition = transForOriginal.localPosition;
        transForProp.localScale = transForOriginal.localScale;
        transForProp.localRotation = transForOriginal.localRotation;
        // Reparenting with worldPositionStays keeps the clone where the original is on screen. The
        // holder then takes over that position and the clone sits at its origin, so moving or
        // scaling the holder moves the clone.
        transForProp.SetParent(holder, true);

        holder.localPosition = transForProp.localPosition;
        transForProp.localPosition = Vector3.zero;

        prop._flyItemGenerateOver = _flyItemGenerateOver;
        prop._flyOver = _flyOver;
        // Cleared on the original so a later Fly() without callbacks does not reuse them.
        _flyItemGenerateOver = null;
        _flyOver = null;

        prop.SetState(State.JumpOut);
    }

    void Update()
    {
        _stateTime += Time.deltaTime;
        switch (_state)
        {
            case State.JumpOut:
                // Clamping makes the last step read both curves at exactly 1 and lets the equality
                // test below fire. With jumpOutTime 0.6, at 0.3 s both curves are read at 0.5.
                if (_stateTime > jumpOutTime) _stateTime = jumpOutTime;
                float factor = _jumpCurve.Evaluate(_stateTime / jumpOutTime);
                // The target is converted every frame, so a moving jumpOutTarget is followed.
                transform.parent.localPosition = _posBeforeJump + (FlyPropsManager.current.transform.InverseTransformPoint(jumpOutTarget.position) - _posBeforeJump) * factor;
                factor = _scaleCurve.Evaluate(_stateTime / jumpOutTime);
                transform.parent.localScale = Vector3.one + (jumpOutTargetScale - Vector3.one) * factor;
                if (_stateTime == jumpOutTime) SetState(State.StillBeforeFly);
                break;
            case State.StillBeforeFly:
                if (_stateTime > stillTimeBeforeFly) SetState(State.Flying);
                break;
        }
    }

    private void SetState(State s)
    {
        _state = s;
        _stateTime = 0f;
        switch (_state)
        {
            case State.JumpOut:
                _posBeforeJump = transform.parent.localPosition;
                break;
            case State.Flying:
                // FlyInner does not clone a FlyPropJumpOut again; its current parent, the holder
                // made in Fly(), becomes the flight holder.
                base.Fly(_flyItemGenerateOver, _flyOver);
                break;
        }

    }
}
