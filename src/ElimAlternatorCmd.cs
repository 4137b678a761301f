/// <summary>
/// 换色替身
/// </summary>
public class ElimAlternatorCmd : ElimElementCmd
{
    public ElimAlternatorCmd(ElementModel elem, int index)
        : base(elem, index)
    {
    }

    public override void Start()
    {
        // An invincible element only plays its "nothing" animation and skips the base start. In
        // both branches the command ends on the first Update.
        if(_element.isInvincible)
        {
            _view.ShowAnim(_view.AnimPrefix + "nothing", false, 0, true);
        }
        else
        {
            base.Start();
        }
    }

    public override void Update(float deltaTime)
    {
        base.Update(deltaTime);
        // Done is called right after the base update, so the command never lasts more than one
        // frame.
        Done();
    }
}
