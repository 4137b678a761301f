/*
 * Sends a climber element off the grid: it plays the fly-away animation and sound, detaches the
 * element from its cell at once and holds that cell for 0.5 s, then after 0.95 s destroys the view
 * and finishes the command.
 */
using QuabeRex.Actions;

public class ExitClimberCmd : BaseCommand {
    private CellModel _climberCell;
    private Grid _grid;

	public ExitClimberCmd(CellModel cell) {
        _climberCell = cell;
        _grid = LevelController.Current.currGridView;
    }

    public override void Start() {
        base.Start();

        float delay = 0.5f;
        float destroyDelay = 0.95f;

        ElementModel climber = _climberCell.element;
        Element view = _grid.GetElement(climber);
        view.ShowAnim("Balloon_away", false, 0f);

        System.Action action = delegate() {
            _grid.DestroyItem(view, true);
            Done();
        };
        
		SoundManager.Instance.BalloonFlyAway();

        // The cell's element is cleared now while the view still animates, and the cell's hold of
        // 0.5 s is shorter than the 0.95 s before the view is destroyed.
        _climberCell.element = null;
		Engine.Instance.SetCellRecvDelayTime(_climberCell, delay);

        view.gameObject.RunActions(
            new MTDelayTime(destroyDelay),
            new MTCallFunc(action)
        );
    }

    protected override void Done() {
        base.Done();
    }
}
