using System;

public class UserSyncChooseBox : PopupPanel
{
    public void OnLocal()
    {
        throw new NotImplementedException();
    }
}
