/*
 * Rolls the toy train once. Start ends the command at once if the train model is inactive;
 * otherwise the command ends from the completion callback passed to BeginRoll.
 */
using QuabeRex.Actions;

public class TrainRollingCmd : BaseCommand
{
    public TrainRollingCmd()
    {
        _toyTrainModel = LevelController.Current.currGridView.model.trainModel;
        _toyTrainView = LevelController.Current.currGridView.toyTrain;
    }

    public override void Start()
    {
        base.Start();

        if (!_toyTrainModel.IsActive())
        {
            this.Done();
            return;
        }
            

        _toyTrainView.BeginRoll(()=> 
        {
            this.Done();
        });

    }

    public override void Update(float deltaTime)
    {
        base.Update(deltaTime);
        if (_isDone == true)
            return;
        
    }

    private ToyTrainModel _toyTrainModel;
    private GridToyTrain _toyTrainView;
}
