/// <summary>
/// None is zero; FestivalA is implicitly 1.
/// </summary>
public enum GameEventType{
None=0,
FestivalA,
}
