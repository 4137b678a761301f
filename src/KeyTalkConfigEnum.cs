/// <summary>
/// Five talk keys, delay through points, numbered 0 to 4.
/// </summary>
public enum KeyTalkConfigEnum{
delay=0,
image=1,
obj=2,
actions=3,
points=4,
}
