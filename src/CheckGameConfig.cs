using System;

public static class CheckGameConfig
{
    public static void CheckAreaId()
    {
        throw new NotImplementedException();
    }
}
