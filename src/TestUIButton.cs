/*
 * On click, finds a Spine SkeletonAnimation under obj and restarts it on a fixed non-looping
 * animation.
 */
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine;
using Spine.Unity;

public class TestUIButton : MonoBehaviour
{
    public GameObject obj;

    SkeletonAnimation _anim;

    public void OnClick()
    {
        Debug.Log("Button click: " + gameObject.name);

        if (_anim == null)
        {
            // The lookup is cached. If none is found, the method returns and tries again on the
            // next click.
            _anim = obj.GetComponentInChildren<SkeletonAnimation>();
            if (_anim == null)
            {
                return;
            }
        }

        {
            _anim.state.ClearTrack(0);
            _anim.loop = false;

            _anim.AnimationName = "IceLayer1_blank";
            // A zero-time update applies the newly set animation right away without advancing
            // playback.
            _anim.Update(0f);
        }
    }
}
