/*
 * Recolors the element that sits on a dye rug in two timed steps. Start plays the old view's
 * explode animation and spawns a rug particle in the rug's color. After EXPLODE_TIME, the old view
 * is destroyed and the model gets the rug color. A new view is then built from that model and
 * plays its bomb animation. After a further DONE_DELAY the command finishes and the new view goes
 * back to its still animation.
 */
using UnityEngine;
using QuabeRex;
using QuabeRex.Utils;
using QuabeRex.Actions;

/// <summary>
/// 染颜色的地毯生效
/// </summary>
public class DyeRugTakeEffectCmd : BaseCommand
{
    const float PARTICLE_EFFECT_TIME = 1.30f;       // 特效持续时长
    const float EXPLODE_TIME = 0.167f;                     // 爆炸时长

    CellModel _targetCell;
    Grid _grid;
    Element _oldView;
    Element _newView;
    ElementColor _colorToDye;
    ElementModel _element;

    //coutner for actions
    float timeCount;
    const float DONE_DELAY = 0.4f;
    /// <summary>
    /// Phase counter for Update: 1 waits for the explosion, and 2 waits for the final delay.
    /// </summary>
    int step;

    public DyeRugTakeEffectCmd(CellModel cellWithDyeRug)
    {
        _targetCell = cellWithDyeRug;
        _grid = LevelController.Current.currGridView;
        _colorToDye = _targetCell.dyeRug.color;
        _element = _targetCell.element;
        timeCount = 0;
        step = 1;
    }

    public override void Start()
    {
        base.Start();

        // 原来的棋子爆炸
        _oldView = _grid.GetElement(_element);
        _oldView.ShowAnim("explode", false, 0, true);

        // 地毯特效
        var name = "dye_rug_" + (int)_colorToDye;
        // The prefab name ends in the numeric value of the color, so each rug color has its own
        // particle.
        var par = AssetUtility.InstantiatePrefab("Effects/Particle/dye_rug/"+name, true, true, true);
        // The particle lasts 1.3s, which is longer than the 0.167s + 0.4s the command takes, so it
        // keeps playing after the command is done.
        AddParAndDestroy(par, PARTICLE_EFFECT_TIME);
    }

    public override void Update(float deltaTime)
    {
        base.Update(deltaTime);
        timeCount += deltaTime;
        switch (step)
        {
            case 1:
                if (timeCount > EXPLODE_TIME)
                {
                    ElimAnimFinished();
                    step++;
                    // The timer is reset here, so DONE_DELAY is measured from the moment the view
                    // is swapped, not from Start.
                    timeCount = 0;
                }
                break;

            case 2:
                if (timeCount > DONE_DELAY) Done();
                break;
        }
    }
    
    void ElimAnimFinished()
    {
        _grid.DestroyItem(_oldView, true);

        // The model is recolored before CreateElement, so the new view is built with the dye
        // color.
        _element.color = _colorToDye;
        _newView = AssetUtility.CreateElement(_element, false);
        _grid.AddItem(_newView);
        _newView.ShowBombAnim();
    }

    void AddParAndDestroy(GameObject par, float duration)
    {
        var holder = EffectController.Current.gridEffectsHolder;
        var parTrans = par.transform;
        // Grid columns map to x and rows map to y.
        parTrans.localPosition = new Vector3(_element.col, _element.row, 0);
        parTrans.gameObject.RunActions(new MTDelayTime(duration), new MTDestroy(0f));
        holder.AddChild(parTrans, false);
    }

    protected override void Done()
    {
        _newView.ShowStillAnim();
        base.Done();
    }
}
