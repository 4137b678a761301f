/*
 * Plain data holder for one friend-related message: an id, a FriendActionType, a type string and
 * an integer time, with an optional FriendModel.
 */
using QuabeRex;
using QuabeRex.Utils;
using UnityEngine;

public class MessageInfo
{
    public FriendModel friendModel;
    public string id;
    public FriendActionType actionType;
    public string type;
    public int time;

    /// <summary>
    /// This overload leaves friendModel null.
    /// </summary>
    public MessageInfo(string id_, FriendActionType actionType_, string type_, int time_)
    {
        id = id_;
        actionType = actionType_;
        type = type_;
        time = time_;
    }
    public MessageInfo(FriendModel friendModel_, string id_, FriendActionType actionType_, string type_, int time_)
    {
        friendModel = friendModel_;
        id = id_;
        actionType = actionType_;
        type = type_;
        time = time_;
    }
}
