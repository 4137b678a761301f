using System;
using QuabeRex.Utils;
using UnityEngine;

public class MailManager : MonoBehaviour
{
    public static MailManager current { get; private set; }

    public string GameVersion { get; set; }

    public int MailCount
    {
        get { throw new NotImplementedException(); }
    }

    void Awake()
    {
        current = this;
    }

    public static void CheatMail(string args)
    {
        throw new NotImplementedException();
    }

    public void AddLocalMail(string mailId)
    {
        throw new NotImplementedException();
    }

    public bool CheckVersionUpdate()
    {
        throw new NotImplementedException();
    }

    public MailData GetMailData(string mailId)
    {
        throw new NotImplementedException();
    }

    public void ShowMailLetterPaper(MailData data)
    {
        throw new NotImplementedException();
    }

    public void ShowMailBoxUI()
    {
        throw new NotImplementedException();
    }

    public void SetActiveItem(string mailId)
    {
        throw new NotImplementedException();
    }

    public void RequestMailList(bool force)
    {
        throw new NotImplementedException();
    }

    public bool IsUnLock()
    {
        throw new NotImplementedException();
    }

    public bool IsNewDay()
    {
        throw new NotImplementedException();
    }

    public void Clear()
    {
        throw new NotImplementedException();
    }

    public void ClearServerMails()
    {
        throw new NotImplementedException();
    }

    public void DeserializeFromJson(MTJSONObject json)
    {
        throw new NotImplementedException();
    }

    public MTJSONObject SerializeToJson()
    {
        throw new NotImplementedException();
    }
}
