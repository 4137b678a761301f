/*
 * Bundles four values given at construction into public fields: a Type, a data object, a
 * FriendActionType and a system id. The fields stay writable afterwards.
 */
using System;

public class SendMessageInfo
{
    public Type backType;
    public object data;
    public FriendActionType actionType;
    public string systemId;

    public SendMessageInfo(Type backType, object data, FriendActionType actionType, string systemId)
    {
        this.backType = backType;
        this.data = data;
        this.actionType = actionType;
        this.systemId = systemId;
    }
}
