/// <summary>
/// The fairy's ship: it sails its road once the road to its destination is clear, one leg at
/// the end of each swap round.
/// </summary>
public class ElementFairy : Element
{
    public bool IsRoadCleaned { get; private set; }

    protected override void InitView()
    {
        base.InitView();
        IsRoadCleaned = false;
    }

    public void OnRoadCleaned()
    {
        if (IsRoadCleaned)
            return;
        IsRoadCleaned = true;
        ShowAnim("happy");
    }

    public void OnRoundEnded()
    {
        ShowAnim(IsRoadCleaned ? "sail" : "still", true);
    }
}
