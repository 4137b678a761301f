using System;

/// <summary>
/// Walks the open UI for something the back key can close (an IEscape).
/// </summary>
public static class EscapeTraverse
{
    public static bool CanEscape()
    {
        throw new NotImplementedException();
    }
}
