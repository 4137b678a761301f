using System;

/// <summary>
/// Data of an alert box: its text and the handlers of its buttons.
/// </summary>
public class AlertInfo
{
    public string content;
    public Action onEnsure;
    public Action onCancel;
    public Action onClose;
    public Action escapeEvent;
}
