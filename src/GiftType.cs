/// <summary>
/// Gift kinds numbered 0 to 3; None is the default.
/// </summary>
public enum GiftType{
None=0,
Item=1,
Bobm=2,
Fish=3,
}
