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

    public bool isStarted
    {
        get { return _isStarted; }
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

    public override string ToString()
    {
        return GetType().Name;
    }
}
