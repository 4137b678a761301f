using System;

public class SkinCustomizePanel : ContentUIBase<SkinCustomizePanel>
{
    public static string UpdateEditerSkinEvent = "SkinCustomizePanelUpdateEditerSkin";

    public void Show(string id, bool isEdit, SkinCustomizePanelEntry entry)
    {
        throw new NotImplementedException();
    }

    public void MoveToSkin(int skinIndex)
    {
        throw new NotImplementedException();
    }

    public void OnClickConfirm()
    {
        throw new NotImplementedException();
    }
}
