/*
 * One table name and nine keys numbered 0 to 8.
 */
using QuabeRex.Utils;
public enum IAPEnumsFileEnum{
IAP=0,
}
public enum KeyIAPEnum{
AppleStoreIapId=0,
GooglePlayIapId=1,
AmazonIapId=2,
SamsungIapId=3,
type=4,
value=5,
icon=6,
desKey=7,
awards=8,
}
