/// <summary>
/// Eighteen language-code keys numbered 0 to 17 in declared order.
/// </summary>
public enum KeySwearWordsEnum{
FR=0,
DE=1,
IT=2,
ES=3,
PT=4,
NL=5,
TH=6,
TR=7,
PL=8,
RU=9,
AR=10,
IN=11,
NB=12,
TW=13,
KR=14,
EN=15,
JP=16,
SV=17,
}
