/*
 * On Awake, picks a Spine skin named after the active language and applies it to an attached
 * SkeletonAnimation, SkeletonGraphic or both. Serialized references are used first, and components
 * on the same object fill in any that are empty.
 */
using Spine.Unity;
using UnityEngine;

public class MultiLaunguageSpine : MonoBehaviour
{
    [SerializeField]
    private SkeletonAnimation _anim;
    [SerializeField]
    private SkeletonGraphic _graphic;
    [SerializeField]
    private bool _isSpecil;

    void Awake()
    {
        if (_anim == null)
        {
            _anim = GetComponent<SkeletonAnimation>();
        }
        if (_graphic == null)
        {
            _graphic = GetComponent<SkeletonGraphic>();
        }

        ChangeSkin();
    }

    void ChangeSkin()
    {
        if(_anim == null && _graphic == null)
        {
            return;
        }

        string skinName = string.Empty;
        if (LangConfig.Current != null)
        {
            // The flag makes the skin name come from the special localization language instead of
            // the regular language code.
            if (_isSpecil)
            {
                skinName = LangConfig.Current.CurrSpecialLocalizationActiveLang;
            }
            else
            {
                skinName = LangConfig.Current.CurLangCode;
            }
        }

        if (!string.IsNullOrEmpty(skinName))
        {
            if (_anim != null)
            {
                // Before the skeleton is initialized, only the initial skin name is set so it is
                // used when the skeleton is built; once it is valid, the skin is switched on the
                // live skeleton.
                if (_anim.valid == false)
                {
                    _anim.initialSkinName = skinName;
                }
                else
                {
                    _anim.Skeleton.SetSkin(skinName);
                }
            }

            if (_graphic != null)
            {
                if (_graphic.IsValid == false)
                {
                    _graphic.initialSkinName = skinName;
                }
                else
                {
                    _graphic.Skeleton.SetSkin(skinName);
                }
            }
        }
    }
}
