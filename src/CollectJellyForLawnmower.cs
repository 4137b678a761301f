/// <summary>
/// Collects a jelly into the lawnmower of the same colour. The lawnmower's hp is its capacity:
/// each jelly takes one, and the last one it needs makes it ready to run (invincible, as the
/// spoon's fill does).
/// </summary>
public class CollectJellyForLawnmower : BaseCommand
{
    private ElementModel _jelly;
    private ElementModel _lawnmower;

    public CollectJellyForLawnmower(ElementModel jelly, ElementModel lawnmower)
        : base()
    {
        _jelly = jelly;
        _lawnmower = lawnmower;
    }

    public override void Start()
    {
        base.Start();
        if (_lawnmower.isDead || _lawnmower.isInvincible)
        {
            return;
        }
        if (_lawnmower.hp > 1)
        {
            _lawnmower.hp--;
        }
        else
        {
            _lawnmower.isInvincible = true;
        }
        Element view = LevelController.Current.currGridView.GetElement(_jelly);
        if (view != null)
        {
            view.ShowMoveToLawnmowerAnim(_lawnmower.direction);
        }
    }

    public override void Update(float deltaTime)
    {
        base.Update(deltaTime);
        Done();
    }
}
