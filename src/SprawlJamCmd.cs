/*
 * Adds a jam view to one cell after a delay. Update accumulates time and calls Done once the delay
 * is reached, so a zero delay spreads on the first Update. Done creates the view, picks a skin
 * (Jam_2 or Jam_3 with equal chance on a cell with a dye rug, otherwise Jam_1) and plays the
 * appear animation and spread effect.
 */
using UnityEngine;

public class SprawlJamCmd : BaseCommand
{
	public SprawlJamCmd(CellModel cell, float delay)
	{
		_cell = cell;
        _delay = delay;
	}

	public override void Start()
	{
		base.Start();
	}

	public override void Update(float deltaTime)
	{
        base.Update(deltaTime);
        _timeCount += deltaTime;
        if (_timeCount >= _delay)
        {
            Done();
        }
	}

	protected override void Done()
	{
		Grid grid = LevelController.Current.currGridView;
		JamView jam = AssetUtility.CreateJamView(_cell, true);
		grid.AddJamView(_cell, jam);

        if (_cell.HasDyeRug())
        {
            jam.UpdateSkin(Random.value > 0.5 ? "Jam_2" : "Jam_3");
        }
        else
        {
            jam.UpdateSkin("Jam_1");
        }

		jam.ShowAnim("jam_appear", false);
		EffectController.Current.ShowJamSpreadEffect(_cell.row, _cell.col);

		base.Done();
	}

	public override string ToString()
	{
		return "SprawlJamCmd";
	}

	private CellModel _cell;
    private float _delay;
    private float _timeCount;
}
