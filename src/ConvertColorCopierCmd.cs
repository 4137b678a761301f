/// <summary>
/// A colour copier takes the colour of the piece that was eliminated beside it.
/// </summary>
public class ConvertColorCopierCmd : BaseCommand
{
    /// <summary>
    /// Start recolours the copier in the given cell and refreshes its view, and the first Update
    /// ends the command, so it lasts one step.
    /// </summary>
    private CellModel _cell;
    private ElementColor _color;

    public ConvertColorCopierCmd(CellModel cell, ElementColor color)
        : base()
    {
        _cell = cell;
        _color = color;
    }

    public override void Start()
    {
        base.Start();
        ElementModel copier = _cell.element;
        // Nothing changes when the cell is empty, holds another element type, or the copier
        // already has this colour.
        if (copier == null || copier.type != ElementType.ColorCopier || copier.color == _color)
        {
            return;
        }
        copier.color = _color;
        // The model changes even when no view is found for it.
        Element view = LevelController.Current.currGridView.GetElement(copier);
        if (view != null)
        {
            view.UpdateView();
        }
    }

    public override void Update(float deltaTime)
    {
        base.Update(deltaTime);
        Done();
    }
}
