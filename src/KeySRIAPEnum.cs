/*
 * Eight keys, 0 to 7; the two store id keys are in the opposite order from KeyIAPEnum.
 */
using QuabeRex.Utils;
public enum KeySRIAPEnum{
GooglePlayIapId=0,
AppleStoreIapId=1,
IapKey=2,
type=3,
value=4,
icon=5,
Contents=6,
IntervalTime=7,
}
