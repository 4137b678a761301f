/*
 * Thirty-two tutorial keys numbered 0 to 31 in declared order, plus a separate three-key enum
 * numbered 0 to 2.
 */
using QuabeRex.Utils;
public enum KeytutoConfEnum{
id=0,
actLv=1,
actScene=2,
tutoIndex=3,
nextIndex=4,
actNext=5,
delayActive=6,
isBlock=7,
trigger=8,
tiggermove=9,
resetIndex=10,
isMask=11,
touchDelay=12,
tutoType=13,
delayShow=14,
hightCells=15,
ctrlCells=16,
gameObjNames=17,
introPos=18,
introOffest=19,
showContinue=20,
continuePos=21,
arrowDir=22,
showCenterBox=23,
title=24,
desc=25,
img=26,
npc=27,
npcPos=28,
showContinuebtn=29,
isShowOnce=30,
useProp=31,
}
public enum KeytutoinswitchscenconfEnum{
actLv=0,
img=1,
title=2,
}
