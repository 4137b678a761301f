/*
 * Spawns a footprint each time a left or right foot lifts off the ground relative to
 * footReference, and destroys each print after footPrintStandTimeLength seconds of unscaled time.
 * Awake records each foot's resting height above the reference; Step expires old prints, then
 * checks every foot.
 */
using System.Collections.Generic;
using UnityEngine;

public class MapFootPrint : MapObject
{
    public Transform footReference;
    public Transform[] lFoots;
    public Transform[] rFoots;
    public GameObject lFootPrint;
    /// <summary>
    /// Indexed by skin index minus minActiveIndex; with minActiveIndex -1, index -1 reads
    /// actives[0] and index 2 reads actives[3].
    /// </summary>
    public bool[] actives;
    public int minActiveIndex = -1;
    bool _active;

    Dictionary<Transform, float> _footHDistances = new Dictionary<Transform, float>();
    Dictionary<Transform, bool> _lastFootAtGround = new Dictionary<Transform, bool>();
    public float footPrintStandTimeLength;
    Dictionary<GameObject, float> _footPrints = new Dictionary<GameObject, float>();
    HashSet<GameObject> _temp = new HashSet<GameObject>();
    public override void SetSkin(int index)
    {
        _active = actives[index - minActiveIndex];
        base.SetSkin(index);
    }

    public override void Step()
    {
        float now = Time.unscaledTime;
        // Expired prints are gathered first and removed afterwards, because the dictionary cannot
        // change while it is being enumerated.
        _temp.Clear();
        foreach (KeyValuePair<GameObject, float> sp in _footPrints)
        {
            if (now - sp.Value >= footPrintStandTimeLength)
            {
                _temp.Add(sp.Key);
            }
        }

        foreach (GameObject sp in _temp)
        {
            _footPrints.Remove(sp);
            GameObject.Destroy(sp);
        }

        float referenceY = footReference.position.y;
        foreach (Transform foot in lFoots)
        {
            CheckGenerateFootPrint(foot, true, referenceY);
        }

        foreach (Transform foot in rFoots)
        {
            CheckGenerateFootPrint(foot, false, referenceY);
        }
    }

    private void CheckGenerateFootPrint(Transform foot, bool isLeft, float referenceY)
    {
        // While inactive the grounded state is not updated either.
        if (!_active)
        {
            return;
        }

        Vector3 position = foot.position;
        // Grounded when within 0.0005 above the foot's resting height; a print spawns only on the
        // grounded-to-lifted change.
        bool atGround = (position.y - referenceY - _footHDistances[foot]) < 0.0005f;
        if (atGround != _lastFootAtGround[foot] && !atGround)
        {
            // The print is placed in the foot's local frame, then reparented to this object
            // keeping its world pose so it stays behind; right prints are mirrored by negating x
            // scale.
            GameObject fp = GameObject.Instantiate(lFootPrint);
            fp.transform.SetParent(foot, true);
            fp.transform.localPosition = lFootPrint.transform.localPosition;
            fp.transform.localRotation = lFootPrint.transform.localRotation;
            Vector3 size = lFootPrint.transform.localScale;
            if (!isLeft) size.x *= -1;
            fp.transform.localScale = size;
            fp.transform.SetParent(transform, true);
            _footPrints.Add(fp, UnityEngine.Time.unscaledTime);
        }
        _lastFootAtGround[foot] = atGround;
    }

    /// <summary>
    /// Every foot starts as grounded, so the first lift after Awake produces a print.
    /// </summary>
    protected override void Awake()
    {
        float referenceY = footReference.position.y;
        foreach (Transform sp in lFoots)
        {
            _footHDistances.Add(sp, sp.position.y - referenceY);
            _lastFootAtGround.Add(sp, true);
        }
        foreach (Transform sp in rFoots)
        {
            _footHDistances.Add(sp, sp.position.y - referenceY);
            _lastFootAtGround.Add(sp, true);
        }
        base.Awake();
    }
}
