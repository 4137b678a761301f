using UnityEngine;

/// <summary>
/// A curtain over cells: switching opens or closes it.
/// </summary>
public class CurtainView : MonoBehaviour
{
    public CurtainModel model { get; set; }

    public void SwitchState()
    {
        model.Switch();
        Spine.Unity.SkeletonAnimation anim = GetComponentInChildren<Spine.Unity.SkeletonAnimation>();
        if (anim != null)
            anim.state.SetAnimation(0, model.isOpen ? "open" : "close", false);
    }
}
