/// <summary>
/// Destroyed is -1, so default(EngineState) is Created, not Destroyed.
/// </summary>
public enum EngineState{
Destroyed=-1,
Created=0,
Initialized=1,
RoundRunning=2,
RoundEnded=3,
}
public enum GameResult{
Pass=0,
Fail=1,
Quit=2,
}
