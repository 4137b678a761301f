public class BaseCommand
{
    protected bool _isDone = false;
    protected bool _isStarted = false;

    public BaseCommand()
    {
    }

    public bool isDone
    {
        get { return _isDone; }
    }

    public virtual void Start()
    {
        _isStarted = true;
    }

    public virtual void Update(float deltaTime)
    {
    }

    protected virtual void Done()
    {
        _isDone = true;
    }

    /// <summary>
    /// A piece spent before its command runs (a bomb gone off, the pieces of a combo) is no longer
    /// in any cell: its view shows the hit and, the piece being dead, leaves the grid view. A piece
    /// still alive keeps its view.
    /// </summary>
    protected static void RemoveSpentView(ElementModel element)
    {
        if (element == null || !element.isDead)
        {
            return;
        }
        Element view = LevelController.Current.currGridView.GetElement(element);
        if (view != null)
        {
            view.OnHPChange();
        }
    }

    public override string ToString()
    {
        return GetType().Name;
    }
}
