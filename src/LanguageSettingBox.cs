using QuabeRex;

/// <summary>
/// Lists the languages (LangConfig.ActiveLang); confirming a choice switches the texts, has every
/// UITextLanguage label re-read its text, and sends LanguageSettingComfirmBox_SURE, which closes the
/// setting box too; the map then reloads, so the texts that the scripts set are read again too.
/// </summary>
public class LanguageSettingBox : PopupPanel
{
    public const string SureEvent = "LanguageSettingComfirmBox_SURE";

    public string SelectedLangCode { get; private set; }

    protected override void OnShowEffectStart()
    {
        base.OnShowEffectStart();
        SelectedLangCode = LangConfig.Current.CurLangCode;
    }

    public void OnSelect(string langCode)
    {
        if (System.Array.IndexOf(LangConfig.ActiveLang, langCode) >= 0)
            SelectedLangCode = langCode;
    }

    public void OnConfirm()
    {
        bool changed = SelectedLangCode != LangConfig.Current.CurLangCode;
        PopupPanelManager.Current.HideBox(this);
        if (changed)
        {
            LangConfig.Current.CurLangCode = SelectedLangCode;
            EventManager.ExecuteEvent(UITextLanguage.CHANGE_UI_LANG_CONTENT_EVENT);
            EventManager.ExecuteEvent(SureEvent);
            GameManager.Instance.GotoMapScene();
        }
    }

    public void OnClose()
    {
        PopupPanelManager.Current.HideBox(this);
    }

    public override bool CanEscape()
    {
        if (!base.CanEscape())
            return false;
        OnClose();
        return true;
    }
}
