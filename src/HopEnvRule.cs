/*
 * Several small types: environment states, a fitter pattern visible only within the assembly,
 * behaviour and downloader interfaces, and an ordered action list.
 */
using System;
[Serializable]
public enum HopEnvStatus{
None=0,
Normal=1,
Task=2,
Editer=3,
Cutscene=4,
Visit=5,
CharacterInfo=6,
Social=7,
}
internal enum FitterPattern{
Default=0,
Full=1,
Width=2,
Height=3,
Min=4,
Max=5,
}
public interface IBehaviour{
void Execute();
void Interrupt();
bool IsDone();
}
public interface IGooglePlayObbDownloader{
string PublicKey{ get; set; }
string GetExpansionFilePath();
string GetMainOBBPath();
string GetPatchOBBPath();
void FetchOBB();
void MountOBB(string path);
float GetDownloadProgress();
}
/// <summary>
/// Start is -1 and End is 11, so the actual actions span 0 to 10; None and Max are aliases of Start
/// and End.
/// </summary>
public enum IOrderActionType{
Start=-1,
Purchase,
FacebookConnectAward,
VersionUpdateMail,
TaskUpdatePanel,
UnlockProp,
EvaluationBox,
BonusLevel,
Activity,
DailyBonus,
FeatureGiftPanel,
GiftPanel,
End,
None=Start,
Max=End,
}
