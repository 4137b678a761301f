using System;

public class ElementMarkedJelly : Element
{
    public void TryCollectOriginal()
    {
        throw new NotImplementedException();
    }
}
