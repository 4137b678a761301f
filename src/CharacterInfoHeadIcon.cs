/*
 * Head icon cell for one character: Display sets the badge, the name (or "???" when hidden) and
 * the portrait, falling back to a Resources sprite when none is given. OnClick on a shown
 * character clears its new-info flag in the user's unlocked data and opens the info box.
 */
using UnityEngine;
using UnityEngine.UI;
using QuabeRex;

public class CharacterInfoHeadIcon : MonoBehaviour 
{
    [SerializeField]
    Image head;

    [SerializeField]
    UITextLanguage name;

    [SerializeField]
    GameObject notiIcon;

    string characterId;


    public void Display(string cid, bool highLight, bool hide, Sprite headIcon)
    {
        // Cleared first so a hidden icon keeps no id and OnClick returns early for it.
        characterId = null;

        notiIcon.SetActive(highLight);
        if (hide == true)
        {
            name.textStr = "???";
        }
        else
        {
            characterId = cid;
            CharacterInfoItem item = CharacterInfoConfig.Current.characterInfos[cid];

            name.langKey = item.name;
            name.Refresh();
        }

        Sprite _headIcon = headIcon;
        if (_headIcon == null)
        {
            _headIcon = Resources.Load<Sprite>("CharacterInfoHead/HeadIcon_Unkown");
        }
        head.sprite = _headIcon;


    }

    public void OnClick()
    {

        if (string.IsNullOrEmpty(characterId))
        {
            return;
        }

        CharacterInfoUserModel.CharacterItemModel characterDatas;
        var characters = QuabeRex.Singleton<GameManager>.Instance.User.GetDataModel<CharacterInfoUserModel>().unlockedCharacters;

        if (characters.TryGetValue(characterId, out characterDatas))
        {
            characterDatas.NewInfoToCheck = false;
            notiIcon.SetActive(false);
        }


        // notiIcon.activeSelf is sent as highLight, so it is false when the flag was just cleared
        // and otherwise keeps the state Display set.
        PopupPanelManager.Current.ShowCharacterInfoBox(new CharacterInfoBoxData(characterId, notiIcon.activeSelf));
    }

}
