/// <summary>
/// What has already happened in the current round. End clears every flag; Start clears only the
/// cascade count, so flags set just before a round starts (swap made, prop used, clocks counted
/// up) count for that round.
/// </summary>
public class RoundInfo
{
    public RoundInfo()
    {
        // A new object starts in the same cleared state that End leaves behind.
        Reset();
    }

    public int collapseTimes { get; set; }
    public ShuffleType shuffleType { get; set; }
    public bool isAlternaterChanged { get; set; }
    public bool isAnyBombExploded { get; set; }
    public bool isBubbleMoved { get; set; }
    public bool isCameraMoved { get; set; }
    public bool isClimberGenerated { get; set; }
    public bool isClimberMoved { get; set; }
    public bool isClockChecked { get; set; }
    public bool isConveyorMoved { get; set; }
    public bool isCottonEliminated { get; set; }
    public bool isCottonSprawled { get; set; }
    public bool isCuckooClockCountDown { get; set; }
    public bool isCurtainSwitched { get; set; }
    public bool isDyeRugsTakEffect { get; set; }
    public bool isFlyMobActioned { get; set; }
    public bool isHoneyJarCreate { get; set; }
    public bool isLittleMushroomGrowuped { get; set; }
    public bool isSwapDoneThisRound { get; set; }
    public bool isTelephoneRinged { get; set; }
    public bool isUsedPropThisRound { get; set; }

    /// <summary>
    /// Every flag keeps its value, so a mark set before Start survives it; a call to End between
    /// the mark and Start would erase it.
    /// </summary>
    public void Start()
    {
        collapseTimes = 0;
    }

    public void End()
    {
        Reset();
    }

    /// <summary>
    /// Every property must be listed here, or it carries its value from one round into the next.
    /// shuffleType goes back to Normal.
    /// </summary>
    private void Reset()
    {
        // Also cleared by Start, so the count covers only the cascades after the round's Start.
        collapseTimes = 0;
        shuffleType = ShuffleType.Normal;
        isAlternaterChanged = false;
        isAnyBombExploded = false;
        isBubbleMoved = false;
        isCameraMoved = false;
        isClimberGenerated = false;
        isClimberMoved = false;
        isClockChecked = false;
        isConveyorMoved = false;
        isCottonEliminated = false;
        isCottonSprawled = false;
        isCuckooClockCountDown = false;
        isCurtainSwitched = false;
        isDyeRugsTakEffect = false;
        isFlyMobActioned = false;
        isHoneyJarCreate = false;
        isLittleMushroomGrowuped = false;
        isSwapDoneThisRound = false;
        isTelephoneRinged = false;
        isUsedPropThisRound = false;
    }
}
