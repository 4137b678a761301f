using UnityEngine;
using QuabeRex;
using QuabeRex.Utils;

/// <summary>
/// View of an addition (ice layer, honey, tiles, red carpet) on a cell.
/// </summary>
public class Addition : ItemView
{
    public AdditionModel addition
    {
        get { return _model as AdditionModel; }
    }

    // On the grid's additions layer, at its cell.
    public override void UpdateHolder(Grid grid)
    {
        TransformUtil.AddChild(grid.GetHolder(GridHolderType.Addition), transform, false);
        AdjustZOrder(grid);
    }

    /// <summary>
    /// The skin comes from type and hp, e.g. an ice layer with hp 2 uses "IceLayer_2". A dead
    /// addition hides (base).
    /// </summary>
    protected override void UpdateAnimSkin(string animName = null, bool loop = false, float startTime = 0.0f)
    {
        base.UpdateAnimSkin(animName, loop, startTime);
        if (!addition.isDead)
            SetAnimSkin(addition.type + "_" + addition.hp, animName, loop, startTime);
    }

    /// <summary>
    /// A crushed layer flies to its target slot, and the slot counts it down when it lands. A type
    /// with no flying icon counts down at once.
    /// </summary>
    public override bool ShowCollectAnim(int index)
    {
        if (!base.ShowCollectAnim(index))
            return false;
        TargetModel targetModel = LevelController.Current.level.targets[index];
        GameObject obj = AssetUtility.CreateFlyingTargetByTargetModel(targetModel, null);
        if (obj == null)
        {
            ModelBinder.OnPropChanged(ModelPropKey.LevelTargets.ToString(), new TargetModelChangeInfo(targetModel));
            return false;
        }
        obj.transform.position = transform.position;
        EffectController ec = EffectController.Current;
        ec.ItemFlyToTarget(obj, index, ec.uiEffectsHolder);
        return true;
    }

    public static class Factory
    {
        public static Addition Create(GameObject go, AdditionType type)
        {
            return go.AddComponent<Addition>();
        }
    }
}
