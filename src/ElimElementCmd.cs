using System;

public class ElimElementCmd : BaseCommand
{
    protected ElementModel _element;
    protected Element _view;
    protected int _targetIndex;

    public ElimElementCmd(ElementModel element, int targetIndex)
        : base()
    {
        _element = element;
        _targetIndex = targetIndex;
        _view = LevelController.Current.currGridView.GetElement(element);
    }

    public override void Start()
    {
        base.Start();
        throw new NotImplementedException();
    }

    public override void Update(float deltaTime)
    {
        base.Update(deltaTime);
    }

    public override string ToString()
    {
        return "ElimElementCmd";
    }
}
