/*
 * On Start, loads a localized sprite into this object's Image, trying the current language code
 * first and then English. It logs an error and stops if the sprite name is empty or no Image
 * component is found.
 */
using UnityEngine;
using UnityEngine.UI;
public class MultiLaunguageImage : MonoBehaviour
{

    [SerializeField]
    string _spriteName = string.Empty;
	
	// Use this for initialization
	void Start()	
	{
        if (string.IsNullOrEmpty(_spriteName))
        {
            MTDebug.LogError("多语言UI图片配置name为空...."+ "GameObject:" + this.name);
            return;
        }

        Image img = GetComponent<Image>();
        if(img==null)
        {
            MTDebug.LogError("多语言UI图片找不到图片组件...." + "GameObject:" + this.name);
            return;
            
        }

        // If neither the current language nor English yields a sprite, the Image keeps its
        // existing sprite.
        if (TrySetSprite(img, LangConfig.Current.CurLangCode))
        {
            return;
        }

        //尝试英文资源
        if (TrySetSprite(img, "en"))
        {
            return;
        }


    }


    bool TrySetSprite(Image image, string lang)
    {

        // For lang "en" and name "btn", the path is MultiLanguage/en/ui/btn_en.
        string spriteName = string.Format("MultiLanguage/{0}/ui/{1}_{2}", lang ,_spriteName, lang);
        Sprite sp = AssetUtility.CreateMultiLangSprite(spriteName);

        if (sp != null)
        {
            QuabeRex.Utils.ImageUtil.SetImageWithSpriteNativeSize(image, sp);
            return true;
        }

        return false;
    }
}
