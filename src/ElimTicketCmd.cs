/// <summary>
/// A train ticket that is collected gives the toy train one more cell to roll.
/// </summary>
public class ElimTicketCmd : ElimElementCmd
{
    public ElimTicketCmd(ElementModel element)
        : base(element, -1)
    {
    }

    public override void Start()
    {
        base.Start();
        if (_element.isDead)
        {
            ToyTrainModel train = LevelController.Current.currGridView.model.trainModel;
            if (train != null && train.IsActive())
            {
                train.ticketCount++;
            }
        }
    }

    public override string ToString()
    {
        return "ElimTicketCmd";
    }
}
