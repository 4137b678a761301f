using System;

/// <summary>
/// Decides when the rating box pops up by itself.
/// </summary>
public class EvaluationBoxAutoShowChecker
{
    public void Register()
    {
        throw new NotImplementedException();
    }

    public bool ShouldPopupBox()
    {
        throw new NotImplementedException();
    }
}
