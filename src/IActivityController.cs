/*
 * Activity controller contract: config and user data arrive as MTJSONObject, and user data comes
 * with a server time. Status is read separately for the map and for levels, and lifecycle events
 * have their own methods.
 */
using QuabeRex.Utils;
public interface IActivityController{
bool IsResReady{ get; }
void Init();
ActivityStatus GetActivityStatus();
ActivityStatus GetActivityStatusInLevel();
bool GetIsShowAwardsInLevel();
ActivityConfig GetConfig();
ActivityUserModel GetUserModel();
T GetUserModel<T>() where T : ActivityUserModel;
void SetConfigData(MTJSONObject data);
void SetUserModelData(MTJSONObject data, long serverTime);
void OnEnterMapScene();
void OnEnterLevelScene();
bool Refresh(float delta);
bool CheckMapSceneAutoShow();
void OnLevelWin();
void OnLevelComplete();
bool ShowLevelReward();
void Close(bool byServer);
void Kill();
void OnUserChanged();
void Pause();
void Resume();
bool IsPaused();
void CheckUnlockCharacters();
}
