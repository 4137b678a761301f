/// <summary>
/// Level outcome enums that number the same outcomes differently: LevelResult has Failed 2 and Quit
/// 3, while LevelLogResult has Failed 0 and QuitLevel 2, so casting between them by value gives the
/// wrong outcome.
/// </summary>
public enum LevelFailReason{
None=0,
OutOfMoves=1,
ClockTimeUp=2,
}
public enum LevelLogResult{
Failed=0,
Succ=1,
QuitLevel=2,
QuitApp=3,
QuitLevelWithoutSwap=4,
}
public enum LevelPlayStep{
None,
Start,
Playing,
JammingTime,
Ended,
}
public enum LevelResult{
None=0,
Win=1,
Failed=2,
Quit=3,
}
public enum LevelModeType{
CollectItems=0,
ExitMusicNote=1,
SprawlJam=2,
ReachLollipop=3,
FindTreasure=4,
FindMice=5,
FindAntique=6,
FindEnvelope=7,
DoorAndKey=8,
CollectCuckooClock=9,
RedCarpet=10,
ToyTrain=11,
}
