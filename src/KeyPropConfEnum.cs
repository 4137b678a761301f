/// <summary>
/// Seven prop keys numbered 0 to 6 in declared order.
/// </summary>
public enum KeyPropConfEnum{
key=0,
id=1,
type=2,
num=3,
price=4,
unlockLv=5,
initNum=6,
}
