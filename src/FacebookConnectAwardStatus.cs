/// <summary>
/// Award-check states numbered 0 to 3; the default is None.
/// </summary>
public enum FacebookConnectAwardStatus{
None=0,
Check=1,
Succ=2,
Failed=3,
}
