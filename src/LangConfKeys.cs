/*
 * One table name and twelve language keys numbered 0 to 11.
 */
using QuabeRex.Utils;
public enum LangConfEnumsFileEnum{
langConf=0,
}
public enum KeylangConfEnum{
en=0,
fr=1,
es=2,
ja=3,
ko=4,
pt=5,
ru=6,
de=7,
it=8,
zh=9,
ar=10,
tr=11,
}
