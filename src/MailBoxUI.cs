using System;
using UnityEngine;

public class MailBoxUI : MonoBehaviour
{
    public static MailBoxUI current { get; private set; }

    void Awake()
    {
        current = this;
    }

    public void OnClose()
    {
        throw new NotImplementedException();
    }
}
