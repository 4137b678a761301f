/// <summary>
/// A jelly with a mark: besides its own target it counts once for the plain jelly of its colour.
/// </summary>
public class ElementMarkedJelly : Element
{
    public bool IsOriginalCollected { get; private set; }

    protected override void InitView()
    {
        base.InitView();
        IsOriginalCollected = false;
    }

    /// <summary>
    /// Counts the plain jelly under the mark once, if the level still needs it.
    /// </summary>
    public void TryCollectOriginal()
    {
        if (IsOriginalCollected)
            return;
        LevelModel level = LevelController.Current.level;
        if (level.CheckThenGetRemainNumOfTarget(ItemType.Element, (int)ElementType.Jelly, element.color) <= 0)
            return;
        IsOriginalCollected = true;
        int index = level.TryAddElimItemToTargets(ItemType.Element, (int)ElementType.Jelly, element.color);
        ShowCollectAnim(index);
    }
}
