using System;

/// <summary>
/// Tracks the mice let loose on the board during a level.
/// </summary>
public class MiceHelper
{
    public void MouseTouched(MouseModel mouse, bool isBySpoon)
    {
        throw new NotImplementedException();
    }

    public void ClearWildMouse()
    {
        throw new NotImplementedException();
    }

    public void Update()
    {
        throw new NotImplementedException();
    }
}
