using System;

public class ElementFairy : Element
{
    public void OnRoadCleaned()
    {
        throw new NotImplementedException();
    }

    public void OnRoundEnded()
    {
        throw new NotImplementedException();
    }
}
