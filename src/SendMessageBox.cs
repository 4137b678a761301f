using System;

public class SendMessageBox : PopupPanel
{
    public void OnItemSelectedChanged()
    {
        throw new NotImplementedException();
    }
}
