using UnityEngine;

/// <summary>
/// A lawnmower: it fills up as jellies of its colour are collected and is ready to run once
/// full (its fill animation done); then it drives along its row and is gone.
/// </summary>
public class ElementLawnmower : Element
{
    public const float FILL_TIME = 0.5f;

    public AnimationCurve moveSpeedCurve = AnimationCurve.Linear(0f, 0f, 1f, 1f);

    public bool ReadToRun { get; private set; }

    public bool IsFull { get; private set; }

    protected override void InitView()
    {
        base.InitView();
        ReadToRun = false;
        IsFull = false;
    }

    /// <summary>
    /// Shows the full state at once (the flying copy of a collected mower).
    /// </summary>
    public void FullProgress()
    {
        IsFull = true;
        ShowAnim("full", true);
    }

    /// <summary>
    /// Fills up: the mower is ready to run when the fill animation has played.
    /// </summary>
    public void FullProgressValue()
    {
        if (IsFull)
            return;
        IsFull = true;
        ShowAnim("fill");
        Invoke("OnFilled", FILL_TIME);
    }

    private void OnFilled()
    {
        ReadToRun = true;
    }

    public void ShowRunAnim()
    {
        ShowAnim("run_start");
    }

    public void ShowRunEffect()
    {
        ShowAnim("run", true);
    }

    public void Over()
    {
        ReadToRun = false;
        gameObject.SetActive(false);
    }
}
