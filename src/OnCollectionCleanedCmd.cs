using System;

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
        throw new NotImplementedException();
    }

    public override void Update(float deltaTime)
    {
        base.Update(deltaTime);
    }
}
