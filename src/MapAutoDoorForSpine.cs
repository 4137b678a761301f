/*
 * Drives one or more Spine skeleton doors from the number of Player-tagged colliders in the
 * trigger. It plays a transition animation when the zone becomes occupied or empty, then a still
 * pose once doors[0] reports that the transition is complete.
 */
using UnityEngine;
using System.Collections.Generic;
using QuabeRex;
using Spine.Unity;
using Spine;

public class MapAutoDoorForSpine : MonoBehaviour {

    public SkeletonAnimation[] doors;

    private int _lastCharactorsCount = 0;

    private HashSet<Collider> _charactors = new HashSet<Collider>();

    private HashSet<Collider> _temp = new HashSet<Collider>();

    public string closeAnimName = "still_1";
    public string openAnimName = "still_2";
    public string closeToOpenAnimName = "strike_3";
    public string openToCloseAnimName = "strike_2";

    void FixedUpdate()
    {
        if (!QuabeRex.Singleton<GameManager>.Instance.IsActiveMapScene())
        {
            return;
        }
        int count = 0;
        _temp.Clear();
        foreach (Collider col in _charactors)
        {
            if (col != null && col.gameObject != null && col.gameObject.activeSelf)
            {
                ++count;
            }
            else
            {
                _temp.Add(col);
            }
        }
        foreach (Collider col in _temp)
        {
            _charactors.Remove(col);
        }
        // Reacts only when occupancy flips between empty and non-empty. A count going from 2 to 1
        // changes nothing, and _lastCharactorsCount then keeps its old non-zero value.
        if ((_lastCharactorsCount == 0) != (count == 0))
        {
            _lastCharactorsCount = count;
            if (doors != null && doors.Length > 0)
            {
                // The completion handler is attached for each transition and removes itself in
                // OnAnimComplete. Only the completion on doors[0] is used to switch every door to
                // its still pose.
                doors[0].AnimationState.Complete += OnAnimComplete;
            }
            if (count == 0)
            {
                PlayAnim(openToCloseAnimName);
            }
            else
            {
                PlayAnim(closeToOpenAnimName);
            }
        }
    }

    public void OnAnimComplete(TrackEntry trackEntry)
    {
        if (trackEntry.animation.Name == closeToOpenAnimName)
        {
            PlayAnim(openAnimName);
        }
        else if (trackEntry.animation.Name == openToCloseAnimName)
        {
            PlayAnim(closeAnimName);
        }
        doors[0].AnimationState.Complete -= OnAnimComplete;
    }

    private void PlayAnim(string name)
    {
        if (doors != null && doors.Length > 0)
        {
            for (int i = 0; i < doors.Length; i++)
            {
                // Clearing the name first makes the next assignment restart the animation even
                // when it matches the current one.
                doors[i].AnimationName = null;
                doors[i].AnimationName = name;
            }
        }
    }

    void OnTriggerEnter(Collider other)
    {
        if (other.tag.CompareTo("Player") == 0)
        {
            if (!_charactors.Contains(other))
            {
                _charactors.Add(other);
            }
        }
    }

    void OnTriggerExit(Collider other)
    {
        _charactors.Remove(other);
    }
}
