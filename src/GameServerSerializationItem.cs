/*
 * Wraps a server command and its JSON message text, then builds the outgoing request body by
 * adding the command name, a UTC timestamp, the app build version and a store name to that JSON.
 */
using QuabeRex;
using QuabeRex.Utils;
using System;
using UnityEngine;

[System.Serializable]
public class GameServerRequestBaseItem
{
    public GameServerRequestCmd cmd;
    public string message;
    public GameServerRequestBaseItem(GameServerRequestCmd cmd_, string message_)
    {
        cmd = cmd_;
        message = message_;
    }
}

public class GameServerRequestItem {
    public delegate void ItemRequestResult(int ret, GameServerRequestItem requstItem, MTJSONObject res);
    public ItemRequestResult callBack;
    public GameServerRequestBaseItem baseItem;

    public GameServerRequestItem(GameServerRequestBaseItem item) {
        baseItem = item;
    }

    public string GetMessage()
    {
        // The message text is parsed so that the extra keys below can be added to it.
        MTJSONObject obj = MTJSON.Deserialize(baseItem.message, true);
        obj.Add("cmd", baseItem.cmd.ToString());
        obj.Add("time", TimeUtil.GetUTCTimestamp().ToString());
        obj.Add("buildVersion", Application.version);
        obj.Add("store", Store());
        return obj.ToString();
    }

    public string Store(){
        // Returns the same store name on every call.
        return "GooglePlay";
    }
}
