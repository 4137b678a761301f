/*
 * Environment map object whose look is one of several skin children under a "Skins" node, keyed by
 * the integer parsed from each child's name. Awake registers the existing children hidden and
 * attaches MapSkinAnim to the holder; SetSkin shows the chosen skin, loading and caching a prefab
 * when it is missing, and toggles the "Collider" child to match. Clicks play an animation and
 * sound and can queue a map point; a long hold shows press progress and then opens skin editing.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.Rendering;
using UnityEngine.Events;
using System;
using Spine.Unity;

public class MapEnviromentObject : MapObject
{
    private Dictionary<int, GameObject> skins = new Dictionary<int, GameObject>();
    public int CurrentSkinIndex = int.MinValue;
    public bool SuppotAnimSkin = true;
    MapSkinAnim _skinHolder;

    GameObject _currSkin;
    public GameObject CurrSkin { get { return _currSkin; } }

    Transform _collider;

    /// <summary>
    /// A new index hides the old skin and takes the new one from the cache or instantiates it under
    /// the holder, named by its index so PlayChangeSkinAnim can find it. Negative indices are
    /// always shown; others follow the config for the current user. The collider is off when no
    /// skin loaded or it is hidden.
    /// </summary>
    public override void SetSkin(int index)
    {
        int skinIndex = index;
        if (CurrentSkinIndex != index)
        {
            if (_currSkin != null)
            {
                _currSkin.SetActive(false);
            }

            if (!skins.TryGetValue(skinIndex, out _currSkin))
            {
                _currSkin = AssetUtility.InstantiatePrefab(MapObjectItem.SkinPath(index), false, true, true);
                if (_currSkin != null)
                {
                    _currSkin.name = skinIndex.ToString();
                    skins.Add(skinIndex, _currSkin);

                    _currSkin.transform.SetParent(_skinHolder.transform, false);
                }
            }
        }

        if (_currSkin != null)
        {
            _currSkin.SetActive(index < 0 || MapObjectItem.IsShow(MapManager.Current.User));
        }

        if (_currSkin == null || !_currSkin.activeSelf)
        {
            SetActive(false);
        }
        else
        {
            SetActive(true);
        }

        base.SetSkin(index);
        CurrentSkinIndex = index;
    }

    public override GameObject GetSkin(int index)
    {
        GameObject skin = null;
        skins.TryGetValue(index, out skin);
        return skin;
    }

    /// <summary>
    /// With the flag and SpineAnimOneByOne children, a copy of the current skin plays the
    /// animations while the original is hidden. Each finished animation decrements a counter; at
    /// zero the original is shown again only if it is still the current skin, and the copy is
    /// hidden and destroyed after 0.5 s. Otherwise the configured skin animation plays.
    /// </summary>
    public void PlayChangeSkinAnim(bool isZuZhuangDongHua)
    {

        if (isZuZhuangDongHua)
        {
            SpineAnimOneByOne[] spines = this.gameObject.GetComponentsInChildren<SpineAnimOneByOne>();
            if (spines.Length > 0)
            {
                if (SuppotAnimSkin)
                {

                    //播放新物件出现的动画
                    Transform SkinTran = _skinHolder.transform.Find(CurrentSkinIndex.ToString());
                    GameObject go = GameObject.Instantiate(SkinTran.gameObject, SkinTran.position, SkinTran.rotation, _skinHolder.transform);
                    go.transform.localScale = SkinTran.localScale;
                    SortingGroup sg = go.GetComponentInParent<SortingGroup>();
                    if (sg != null)
                    {
                        sg.enabled = false;
                        sg.enabled = true;
                    }
                    SkinTran.gameObject.SetActive(false);


                    //之前新装饰上的SpineAnimOneByOne会遗漏和重复，使用新的方式 找到后执行新建一个物体
                    SpineAnimOneByOne[] psAll = go.GetComponentsInChildren<SpineAnimOneByOne>();
                    int oneByoneCount = psAll.Length;
                    for (int i = 0; i < psAll.Length; i++)
                    {
                        psAll[i].PlayAnim(null, true, new Action<string>((string animName) =>
                        {
                            oneByoneCount -= 1;
                            if (oneByoneCount <= 0)
                            {
                                if (CurrSkin == SkinTran.gameObject)//这个判断是防止快速切换背景出现的锁定界面独有逻辑
                                {
                                    SkinTran.gameObject.SetActive(true);
                                }
                                go.SetActive(false);
                                GameObject.Destroy(go, 0.5f);

                            }
                        }));
                    }

                }
                else
                {
                    for (int i = 0; i < spines.Length; i++)
                    {
                        spines[i].PlayAnim(null, true, null);
                    }
                }
                return;
            }
        }

        PlayAnim(MapObjectItem.skinAnim);
    }

    public override void PlayAnim(string animName, bool loop = false, float startTime = 0f)
    {
        _skinHolder.PlayAnim(animName, loop, startTime);
    }

    /// <summary>
    /// The click animation plays only when one is configured; the map's next point is set only when
    /// clickPointId resolves.
    /// </summary>
    public override void OnClick()
    {
        MapObjectItem item = this.MapObjectItem;
        if (item.clickAnim.Length > 0)
        {
            this.PlayAnim(item.clickAnim);
        }
        SoundManager.Instance.PlaySound(item.clickSound);
        MapPoint point = MapManager.Current.GetPoint(item.clickPointId);
        if (point != null)
        {
            MapManager.Current.NextPoints = point;
        }

        base.OnClick();
    }

    bool isHold = false;
    bool isShow = false;
    /// <summary>
    /// Needs an editable skin id. Progress is (holdTime - 0.2) / 0.5, so 0.45 s gives 0.5 and 0.7 s
    /// reaches 1. The first call shows the bar at the first touch, or at zero, only if active.
    /// holdTime -1 marks release and resets; reaching 1 hides the bar once, fires the edit event
    /// and switches to editor status.
    /// </summary>
    public override void OnHoldPress(float holdTime)
    {
        base.OnHoldPress(holdTime);

        if (string.IsNullOrEmpty(MapObjectItem.skinId))
        {
            return;
        }
        if (!SkinConfig.Current.CanEdit(MapObjectItem.skinId))
        {

            return;
        }

        float prograssTime = (holdTime - 0.2f) / 0.5f;

        if (isHold == false)
        {
            if (IsActive())
            {
                Vector2 pos = Vector2.zero;
                if (Input.touchCount >= 1)
                {
                    pos = Input.GetTouch(0).position;
                }
                EditorPressProgress.Current.Show(pos);
                isShow = true;
            }
            isHold = true;
        }
        if (holdTime == -1)
        {
            EditorPressProgress.Current.Hide();
            isHold = false;
        }
        else if (prograssTime < 1 && isHold == true && isShow == true)
        {
            EditorPressProgress.Current.UpdatePrograss(prograssTime);
        }

        else if (isHold == true && isShow == true)
        {
            EditorPressProgress.Current.Hide();
            isShow = false;

            QuabeRex.EventManager.ExecuteEvent<string, SkinCustomizePanelEntry>(SkinCustomizePanel.UpdateEditerSkinEvent, this.MapObjectItem.skinId, SkinCustomizePanelEntry.LongPress);


            HopEnvController.Current.Status = HopEnvStatus.Editer;
        }
    }

    /// <summary>
    /// Toggles only the collider child, not this object.
    /// </summary>
    public void SetActive(bool _active)
    {
        if (_collider != null)
        {
            _collider.gameObject.SetActive(_active);
        }
    }

    /// <summary>
    /// A non-numeric child name is logged and registered under 0; later children with a key already
    /// taken are skipped.
    /// </summary>
    protected override void Awake()
    {
        Transform skinTransform = transform.Find("Skins");
        if (skinTransform != null)
        {
            if (_skinHolder != null)
            {
                MTDebug.LogError("[MapEnvironmentObject]Awake: too many Skins id = " + id);
            }

            _skinHolder = skinTransform.gameObject.AddComponent<MapSkinAnim>();
            _collider = transform.Find("Collider");
            for (int i = 0; i < skinTransform.childCount; ++i)
            {
                GameObject skin = skinTransform.GetChild(i).gameObject;
                int index = 0;
                if (!int.TryParse(skin.name, out index))
                {
                    MTDebug.LogError("转int失败   " + gameObject.name + "  " + skin.name);
                }
                if (skins.ContainsKey(index))
                {
                    MTDebug.LogError("[MapEnvironmentObject]Awake: same skin skin.name = " + skin.name + ", id = " + id);
                    continue;
                }
                skins.Add(index, skin);
                skin.SetActive(false);
            }
        }
        base.Awake();
    }
}
