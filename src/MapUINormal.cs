using System;

public class MapUINormal : MapUIBase
{
    public static int GetPlayLevelID()
    {
        throw new NotImplementedException();
    }
}
