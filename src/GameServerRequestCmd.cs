/// <summary>
/// Server command names numbered implicitly from userSyncCheck at zero, so inserting or reordering
/// members changes the value of every later command.
/// </summary>
public enum GameServerRequestCmd{
userSyncCheck,
user,
save,
fbSync,
levelScores,
sendGift,
acceptGift,
getInboxMessages,
getVisits,
tapTree,
uploadFeedback,
visit,
getWishingTreeTaps,
getFrequentlyUpdateData,
getVaildActivityIDs,
getActivityInfo,
getEventCRobotsInfo,
getMailList,
acceptMail,
refuseMail,
getFriendList,
requestFriend,
syncFbFriends,
askGift,
getUserGiftRecord,
getUserFirstFacebookReward,
setUserFirstFacebookReward,
getIfSrUsesr,
}
