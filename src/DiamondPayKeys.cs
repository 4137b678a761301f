/*
 * One table name and eleven keys numbered 0 to 10.
 */
using QuabeRex.Utils;
public enum DiamondPayEnumsFileEnum{
DiamondPay=0,
}
public enum KeyDiamondPayEnum{
num=0,
order=1,
SaleType=2,
PriceLevel=3,
ComeOutCoins=4,
DurationTime=5,
IntervalTime=6,
DiscountRate=7,
icon=8,
special=9,
iapKey=10,
}
