/*
 * Each frame, as long as trail is assigned, a left mouse click is converted to a world point with
 * z set to 0 and passed to ShowTrail together with the trail's local position.
 */
using QuabeRex.Actions;
using QuabeRex.Utils;
using UnityEngine;
using Spine.Unity;

public class TrailTest2 : MonoBehaviour
{
    [SerializeField]
    Transform trail;
    [SerializeField]
    Transform controllerPoint;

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
            ShowTrail(trail.localPosition, new Vector3(p.x, p.y, 0));
        }
    }

    void ShowTrail(Vector3 startPos, Vector3 endPos)
    {

        return;
    }

}
