/*
 * Popup that fills one character's details from the CharacterInfoBoxData in its anim info: full
 * name, relationship, biography and large portrait from config, then one line per fun fact the
 * user has unlocked. The fun fact template object is used for the first fact and cloned under the
 * same parent for each later one. Escape closes it when the base class allows.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using QuabeRex;

/// <summary>
/// Carries the character id and badge state from the head icon to this panel.
/// </summary>
public class CharacterInfoBoxData
{
    public string cid;
    public bool highLight;
    
    public CharacterInfoBoxData(string cid, bool highLight)
    {
        this.cid = cid;
        this.highLight = highLight;
    }
}
public class CharacterInfoPanel : PopupPanel 
{
    [SerializeField]
    UITextLanguage fullName;

    [SerializeField]
    Text relation;

    [SerializeField]
    Text biography;

    [SerializeField]
    Image headIcon;

    [SerializeField]
    GameObject funFact;

    protected override void OnShowEffectStart()
    {
        base.OnShowEffectStart();

        CharacterInfoBoxData datas = _popupPanelAnimInfo.data as CharacterInfoBoxData;
        var lang = LangConfig.Current;

        CharacterInfoItem item;
        var configs = CharacterInfoConfig.Current;
        // An id with no config entry leaves name, texts and portrait as they were, but fun facts
        // are still listed.
        if (configs.characterInfos.TryGetValue(datas.cid, out item))
        {
            fullName.langKey = item.fullName;
            fullName.Refresh();
            relation.text = lang.GetLangByKey(item.relationship);
            biography.text = lang.GetLangByKey(item.biography);
            // The path is built from the id: cid "x" loads .../Character/x/LargeHeadIcon.png.
            headIcon.sprite = Singleton<AssetBundleManager>.Instance.LoadAsset<Sprite>(string.Format("Assets/Art/AbResources/HopUI/Character/{0}/LargeHeadIcon.png", datas.cid));
        }

        //Display Fun Fact
        CharacterInfoUserModel.CharacterItemModel characterDatas;
        var characters = QuabeRex.Singleton<GameManager>.Instance.User.GetDataModel<CharacterInfoUserModel>().unlockedCharacters;

        if (characters.TryGetValue(datas.cid, out characterDatas))
        {
            if (characterDatas.unlockedFunFacts.Count > 0)
            {
                for (int i = 0; i < characterDatas.unlockedFunFacts.Count; i++)
                {
                    FunFactItem funFactItem = null;
                    // A fact id with no config entry is logged and skipped, yet i still counts it,
                    // so when the first entry is missing the template keeps its old text.
                    configs.funfacts.TryGetValue(characterDatas.unlockedFunFacts[i], out funFactItem);
                    if (funFactItem == null)
                    {
                        MTDebug.LogError("Can't get fun fact config:" + characterDatas.unlockedFunFacts[i]);
                    }
                    else
                    {
                        string langKey = funFactItem.text;
                        string langLocalization = lang.GetLangByKey(langKey);
                        GameObject io = funFact;
                        // Index 0 writes into the template itself; later ones clone it, and after
                        // SetParent (which keeps world placement by default) z is zeroed and
                        // rotation and scale reset.
                        if (i > 0)
                        {
                            GameObject go = UnityEngine.Object.Instantiate<GameObject>(funFact);
                            go.transform.SetParent(funFact.transform.parent);
                            go.transform.localPosition = new Vector3(go.transform.localPosition.x, go.transform.localPosition.y, 0f);
                            go.transform.localRotation = Quaternion.Euler(Vector3.zero);
                            go.transform.localScale = Vector3.one;
                            io = go;
                        }
                        io.GetComponentInChildren<Text>().text = langLocalization;
                    }

                }

            }
            else
            {
                // With no unlocked facts the template is hidden; a character not in the unlocked
                // data leaves it as is.
                funFact.SetActive(false);
            }

        }

    }

    public void OnClose()
    {
        PopupPanelManager.Current.HideCharacterInfoBox(this);
    }

    public override bool CanEscape()
    {
        if (!base.CanEscape())
            return false;

        this.OnClose();
        return true;
    }
}
