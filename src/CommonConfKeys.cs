/// <summary>
/// Numbers thirty-two settings contiguously from 0 to 31 in declared order, so a member added at
/// the end leaves every existing value unchanged.
/// </summary>
public enum CommonConfEnum{
ConfVersions=0,
diamondPriceOfFullEnergy=1,
energyMax=2,
recoverInterval=3,
costEnergy=4,
initCash=5,
facebookConnectBoxDiamondAward=6,
facebookConnectBoxAutoInterval=7,
facebookConnectBoxAutoLevel=8,
mapAutoBoxesOrder=9,
cameraWaitTime=10,
dailyBonuesEnableLevel=11,
dailyBonusTimeFirstDayMinutes=12,
dailybonusTimeIntervalMinutes=13,
buildTimeCost=14,
buildTimeLength=15,
VisitingGeneratedRandomNameCount=16,
VisitingGeneratedRandomLockSkinMaxCount=17,
levelEndBonusGold=18,
Appstore=19,
GooglePlay=20,
AmazonMarket=21,
SamsungMarket=22,
FirstPromotionComeOutLevel=23,
FirstPromotionComeOutDay=24,
FirstPromotionComeOutCoins=25,
OtherPromotionComeOutLevel=26,
OtherPromotionComeOutDay=27,
OtherPromotionComeOutCoins=28,
VideoAdsNewPlayerGroups=29,
SRVersion_Appstore=30,
SRVersion_GooglePlay=31,
}
public enum CommonConfEnumsFileEnum{
CommonConf=0,
}
/// <summary>
/// A single key, value, at zero, alongside the one table name above.
/// </summary>
public enum KeyCommonConfEnum{
value=0,
}
