/// <summary>
/// A collection whose cells are all uncovered is collected: it counts toward its target and its
/// view leaves the board.
/// </summary>
public class OnCollectionCleanedCmd : BaseCommand
{
    private CollectionModel _collection;

    public OnCollectionCleanedCmd(CollectionModel collection)
        : base()
    {
        _collection = collection;
    }

    public override void Start()
    {
        base.Start();
        LevelModel level = LevelController.Current.level;
        if (level.CheckThenGetRemainNumOfTarget(ItemType.Collection, (int)_collection.type) > 0)
        {
            level.TryAddElimItemToTargets(ItemType.Collection, (int)_collection.type);
        }
        LevelController.Current.currGridView.RemoveCollection(_collection.row + "_" + _collection.col);
    }

    public override void Update(float deltaTime)
    {
        base.Update(deltaTime);
        Done();
    }
}
