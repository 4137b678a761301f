/*
 * Runs one tutorial step on the shared tutorial canvas. Create builds the component, and Init
 * reads the step's JSON config, sets up the mask, panels, NPC and input handlers, and flags the
 * level as showing a tutorial. After its delays, IAddTutoObject either cuts highlight holes for
 * grid cells or lifts named scene objects onto the active layer with an arrow, then places the
 * bottom panel and the continue hint. Touches, bottom-panel clicks or over-box clicks lead through
 * TutorManager to TutoDone, which puts lifted objects back, advances the saved tutorial index, may
 * chain the next step and destroys this layer.
 */
using QuabeRex;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using QuabeRex.Utils;

public class TutorLayer : MonoBehaviour
{
    #region tuto type

    /// <summary>
    /// Step types read from the tutoType key; they choose which highlight path IAddTutoObject takes
    /// and how input ends the step.
    /// </summary>
    private const int SWAP_TYPE = 0;
    private const int SHOW_TYPE = 1;
    private const int BTN_TYPE = 2;
    private const int CLICKBOARD_TYPE = 3;
    private const int USE_PROP = 4;
    public  const int DISPLAY_TYPE = 5;
    #endregion

    GameObject _maskLayer;
    TutorObj _tutoObj;
    Dictionary<string, MTJSONObject> _tutoJson;//string json
    float _showDelay;
    /// <summary>
    /// Original parent and local position of each object lifted by IShowTutoLayer, keyed by the
    /// object, so TutoDone can put it back.
    /// </summary>
    Dictionary<GameObject, GameObject> _originParentDict;
    Dictionary<GameObject, Vector3> _originLocalPosDict;

    /// <summary>
    /// Vertical span covered by highlighted cells and lifted objects; because of the starting
    /// values, MaxY stays at float.MinValue and MinY at float.MaxValue until UpdateMaxMinY runs.
    /// </summary>
    private float _maxY = float.MinValue;
    public float MaxY
    {
        get
        {
            return _maxY;
        }
    }

    private float _minY = float.MaxValue;
    public float MinY
    {
        get
        {
            return _minY;
        }
    }

    private void UpdateMaxMinY(float y)
    {
        if (y > MaxY) _maxY = y;
        if (y < MinY) _minY = y;
    }

    int _arrow_type;
    int _arrow_dir;
    int _intro_pos;
    float _intro_offset;
    int _show_centerBox;
    int _tutoType;
    tutoBtn _curTutoBtn;
    int _isContinueVis;
    int _continuePos;

    int _tutoId;
    int _tutoIndex;
    int _nextIndex;
    int _actLv;


    /// <summary>
    /// Set by OnButoBtnShow; until then SHOW_TYPE touches and over-box clicks are ignored.
    /// </summary>
    bool _btnShowed = false;
    EventTriggerListener _overBoxlistener;

    /// <summary>
    /// Must run once, right after the component is added, as Create does; every later method reads
    /// the fields it fills. Config values are read by KeytutoConfEnum key name, and the dictionary
    /// indexer throws if a key is missing.
    /// </summary>
    public void Init(TutorObj obj, Dictionary<string, MTJSONObject> tutoJson, float showDelay)
    {
        _maskLayer = TutorManager.Instance.GetTutoCanvas();
        _maskLayer.SetActive(true);
        _tutoId = tutoJson[KeytutoConfEnum.id.ToString()].i;
        _tutoIndex = tutoJson[KeytutoConfEnum.tutoIndex.ToString()].i;
        _nextIndex = tutoJson[KeytutoConfEnum.nextIndex.ToString()].i;
        // Stored one higher than the config value; this is what TutoDone passes to SetTutorPassed.
        _actLv = tutoJson[KeytutoConfEnum.actLv.ToString()].i + 1;
        // TutoDone reports the same id with 1 instead of 0 as the second value.
        Tracker.Instance.TrackTutor(_tutoId, 0, 0);

        _tutoObj = obj;
        _tutoJson = tutoJson;
        _originParentDict = new Dictionary<GameObject, GameObject>();
        _originLocalPosDict = new Dictionary<GameObject, Vector3>();
        _curTutoBtn = _maskLayer.GetComponent<tutoBtn>();
        _curTutoBtn.InitLayer(this);
        string _title = _tutoJson[KeytutoConfEnum.title.ToString()].s;
        _curTutoBtn.SetTitle(_title);

        _arrow_dir = _tutoJson[KeytutoConfEnum.arrowDir.ToString()].i;
        _tutoType = _tutoJson[KeytutoConfEnum.tutoType.ToString()].i;
        _isContinueVis = _tutoJson[KeytutoConfEnum.showContinue.ToString()].i;
        _continuePos = _tutoJson[KeytutoConfEnum.continuePos.ToString()].i;
        _curTutoBtn.SetContinueVis(false);
        int _ismask = _tutoJson[KeytutoConfEnum.isMask.ToString()].i;
        // Any non-zero isMask shows the mask, and the raw value is also handed on as the mask
        // size.
        _curTutoBtn.SetMakeVis(_ismask == 0 ? false : true);
        _curTutoBtn.SetMaskSize(_ismask);

        // 屏蔽触摸事件
        BoxCollider2D boxCollider = _maskLayer.GetComponent<BoxCollider2D>();
        // isBlock 0 turns off the canvas collider so touches reach the game; any other value keeps
        // it on.
        int _isBlock = _tutoJson[KeytutoConfEnum.isBlock.ToString()].i;
        if (_isBlock == 0)
        {
            boxCollider.enabled = false;
        }
        else
        {
            boxCollider.enabled = true;
        }
        _curTutoBtn.Arrow.SetActive(false);
        _curTutoBtn.ShowBottomPanel(false);
        _curTutoBtn.OverBox.SetActive(false);
        if (GameManager.Instance.IsCheat)
        {
            _curTutoBtn.DebugSetCurrentMaxLv();
        }
        _show_centerBox = _tutoJson[KeytutoConfEnum.showCenterBox.ToString()].i;

        if (_show_centerBox == 0)
        {
            _curTutoBtn.ShowCenterPanel(false);
        }
        else
        {
            _curTutoBtn.ShowCenterPanel(true);
            string _img = _tutoJson[KeytutoConfEnum.img.ToString()].s;
            if (_img != string.Empty)
            {
                _curTutoBtn.SetTutorImage(_img);
            }
        }

        _intro_pos = _tutoJson[KeytutoConfEnum.introPos.ToString()].i;
        _intro_offset = _tutoJson[KeytutoConfEnum.introOffest.ToString()].f;
        int npcId = _tutoJson[KeytutoConfEnum.npc.ToString()].i;
        _curTutoBtn.SetNpcWithId(npcId);
        string _desc = _tutoJson[KeytutoConfEnum.desc.ToString()].s;
        _curTutoBtn.SetContent(_desc);
        // _createTime and _touchDelayTime together gate TouchDown and the continue hint.
        _createTime = Time.time;
        _touchDelayTime = _tutoJson[KeytutoConfEnum.touchDelay.ToString()].f;

        // On a fresh component this is null; if it is already set, the earlier subscription is
        // removed first so OnOverBoxClick is not attached twice.
        if (_overBoxlistener != null)
        {
            MTDebug.LogError("this should not happen.." + (_overBoxlistener.onClick == null));
            if (_overBoxlistener.onClick != null) _overBoxlistener.onClick -= OnOverBoxClick;
            _overBoxlistener = null;
        }
        // Display steps end through the over box, but OnOverBoxClick ignores clicks until
        // OnButoBtnShow has run.
        if (_tutoType == DISPLAY_TYPE)
        {
            _curTutoBtn.OverBox.SetActive(true);
            _overBoxlistener = _curTutoBtn.OverBox.GetComponent<EventTriggerListener>();
            _overBoxlistener.onClick += OnOverBoxClick;
        }
        // Only button and show steps finish on a screen touch.
        if (_tutoType == BTN_TYPE || _tutoType == SHOW_TYPE)
        {
            _curTutoBtn.touchDown = TouchDown;
        }

        _showDelay = showDelay;
        // Starts the delayed highlighting before the level flags below are set; IAddTutoObject
        // does its work only after waiting.
        ShowTutoLayer();
        _curTutoBtn.SetHandVis(false);
        // Swap, button, show and display steps mark the level as showing a tutorial and take prop
        // permission from the useProp key, where 1 allows props. A USE_PROP step instead forces
        // prop use and clears IsShowTutor, and clickboard steps change neither flag.
        if (_tutoType == BTN_TYPE || _tutoType == SHOW_TYPE || _tutoType == SWAP_TYPE || _tutoType == DISPLAY_TYPE)
        {
            if(LevelController.Current != null)
            {
                LevelController.Current.IsShowTutor = true;
                LevelController.Current.CanUsePropWhenShowTutor = _tutoJson[KeytutoConfEnum.useProp.ToString()].i == 1;
            }
        }
        else if (_tutoType == USE_PROP)
        {
            LevelController.Current.MustUsePropWhenShowTutor = true;
            LevelController.Current.IsShowTutor = false;
        }

        // Clickboard steps finish when the bottom panel is clicked.
        if (_tutoType == CLICKBOARD_TYPE)
        {
            _curTutoBtn.onBottomPanelClick = OnBtnClick;
        }

        // Balanced by the decrement in TutoDone.
        if ( LevelController.Current != null )
        {
	        LevelController.Current.TutorReferenceCount++;
        }
    }

    void OnOverBoxClick(GameObject go)
    {
        // this == null catches a layer Unity has already destroyed while the listener still holds
        // the delegate.
        if (this == null || !_btnShowed)
            return;
        TutorManager.Instance.TutoDone();
    }

    /// <summary>
    /// The over box belongs to the shared canvas, which is not destroyed with this layer, so the
    /// handler is removed here.
    /// </summary>
    void OnDestroy()
    {
        if (_overBoxlistener != null && _overBoxlistener.onClick != null)
            _overBoxlistener.onClick -= OnOverBoxClick; ;
    }

    public List<GridPosition> highlightPoses = new List<GridPosition>();
    private float _createTime = 0.0f;
    private float _touchDelayTime = -1.0f;
    /// <summary>
    /// Only swap steps show the hand. It moves from the element at the first ctrlCells pair to the
    /// element at the second when there are exactly two pairs; with one pair, start and end are the
    /// same. An empty list hides the hand, and a missing start element leaves it shown without
    /// starting the move.
    /// </summary>
    void ShowHandMove()
    {
        if (_tutoType == SWAP_TYPE)
        {
            _curTutoBtn.SetHandVis(true);//手
            List<MTJSONObject> ctrListJson = _tutoJson[KeytutoConfEnum.ctrlCells.ToString()].list;
            if (ctrListJson == null || ctrListJson.Count < 1)
            {
                _curTutoBtn.SetHandVis(false);
            }
            else
            {
                List<MTJSONObject> list = ctrListJson[0].list;
                int x = list[0].i;
                int y = list[1].i;
                Element fromElement = LevelController.Current.GetElementView(x, y);
                if (fromElement == null) return;
                Vector3 startPos = fromElement.gameObject.transform.position;
                Vector3 toPos = startPos;
                if (ctrListJson.Count == 2)
                {
                    List<MTJSONObject> list2 = ctrListJson[1].list;
                    int x2 = list2[1].i;
                    int y2 = list2[0].i;
                    Element toElement = LevelController.Current.GetElementView(y2, x2);
                    toPos = toElement.gameObject.transform.position;
                }
                _curTutoBtn.StartHandMove(startPos, toPos);
            }
        }
        else
        {
            _curTutoBtn.SetHandVis(false);//手
        }
    }

    /// <summary>
    /// Finishes the step only once touchDelay seconds have passed since Init. Example: created at
    /// 10.0 with touchDelay 2.0, a touch at 11.5 gives delay 0.5 and is ignored, while a touch at
    /// 12.5 gives -0.5 and finishes. A touchDelay of 0 finishes on the first touch, and a negative
    /// one never finishes through touches. Clearing touchDown stops later touches from finishing
    /// twice.
    /// </summary>
    void TouchDown()
    {
        if (!_btnShowed && _tutoType == SHOW_TYPE) return;
        if (_touchDelayTime > 0)
        {
            float delay = _createTime + _touchDelayTime - Time.time;
            if (delay < 0)
            {
                StartCoroutine(delayDone(delay));
                _curTutoBtn.touchDown = null;
            }
        }
        else if(_touchDelayTime==0)
        {
            TutorManager.Instance.TutoDone();
            _curTutoBtn.touchDown = null;
        }

    }

    void OnBtnClick()
    {
        TutorManager.Instance.TutoDone();
    }

    IEnumerator delayDone(float delay)
    {
        yield return new WaitForSeconds(delay);
        TutorManager.Instance.TutoDone();
    }

    /// <summary>
    /// Builds a fresh GameObject holding the layer, initialises it and then stops the level's hint.
    /// </summary>
    public static TutorLayer Create(TutorObj obj, Dictionary<string, MTJSONObject> tutoJson, float showDelay)
    {
        GameObject gm = new GameObject("tutoLayer");
        TutorLayer layer = gm.AddComponent<TutorLayer>();
        layer.Init(obj, tutoJson, showDelay);
        LevelController.StopHint();
        return layer;
    }

    public void ShowTutoLayer()
    {
       // The wait before highlighting comes from the delayShow key; the showDelay passed to Init,
       // kept in _showDelay, instead times lifting objects and placing the bottom panel.
       float _showDelay = _tutoJson[KeytutoConfEnum.delayShow.ToString()].f;
       StartCoroutine(IAddTutoObject(_showDelay));
    }

    /// <summary>
    /// Chooses a highlight path by step type after the wait; isResetCam records whether anything
    /// was highlighted or lifted, and so whether the camera is reset through TutorManager.
    /// </summary>
    IEnumerator IAddTutoObject(float showDelay)
    {
        yield return new WaitForSeconds(showDelay);
        bool isResetCam = false;
        if (_tutoType == SWAP_TYPE)//换色区域的
        {
            // Each ctrlCells entry is an [x, y] pair, and its cell model is registered in
            // TutorManager.CtrlList.
            List<MTJSONObject> ctrListJson = _tutoJson[KeytutoConfEnum.ctrlCells.ToString()].list;//{list:[[2,3],[3,2]]}
            for (int i = 0; i < ctrListJson.Count; i++)
            {
                List<MTJSONObject> list = ctrListJson[i].list;
                int x = list[0].i;
                int y = list[1].i;
                CellModel cellModel = LevelController.Current.currGridView.model.GetCellAt(x, y);
                TutorManager.Instance.CtrlList.Add(cellModel);
            }

            //红色手来交换
            ShowHandMove();

            //显示高亮区域
            List<MTJSONObject> highlightJson = _tutoJson[KeytutoConfEnum.hightCells.ToString()].list;
            if (highlightJson.Count > 0)
            {
                isResetCam = true;
                highlightPoses.Clear();
                for (int i = 0; i < highlightJson.Count; i++)
                {
                    List<MTJSONObject> list = highlightJson[i].list;
                    highlightPoses.Add(new GridPosition(list[0].i, list[1].i));
                    // The tracked y is the cell's first coordinate added to the grid mask's world
                    // y.
                    UpdateMaxMinY(list[0].i + LevelController.Current.gridMask.transform.position.y);
                }
                TutorMaskHelper maskHelper = _curTutoBtn.MaskLayer.GetComponent<TutorMaskHelper>();
                maskHelper.CreateMaskHoles(highlightPoses);
            }
        }
        else if (_tutoType == BTN_TYPE || _tutoType == USE_PROP)
        {
            if (HighLightCells())
            {
                isResetCam = true;
            }
        }
        else
        {
            // Show, clickboard and display steps lift each named object found in
            // TutorObj.tutorDict; only the entry at index 0 gets the arrow. The names target and
            // moves also get an ellipse hole in the mask.
            List<MTJSONObject> gameObjList = _tutoJson[KeytutoConfEnum.gameObjNames.ToString()].list;
            for (int i = 0; i < gameObjList.Count; i++)
            {
                string s = gameObjList[i].s;
                GameObject g;
                if (_tutoObj.tutorDict.TryGetValue(s, out g))
                {
                    isResetCam = true;
                    StartCoroutine(IShowTutoLayer(g, _showDelay, i == 0));
                }
                TutorMaskHelper maskHelper = _curTutoBtn.MaskLayer.GetComponent<TutorMaskHelper>();
                if (s.Equals("target"))
                    maskHelper.CreateMaskEllipseHole(g, TOTUR_UNMASKED_OBJECT.Targets);
                else if (s.Equals("moves"))
                    maskHelper.CreateMaskEllipseHole(g, TOTUR_UNMASKED_OBJECT.Moves);
            }
            // Display steps may highlight cells as well as objects.
            if (_tutoType == DISPLAY_TYPE)
            {
                if (HighLightCells())
                {
                    isResetCam = true;
                }
            }
        }

        //设置底框位置
        StartCoroutine(setBottomPanel(_showDelay));
        if (isResetCam) ResetCam();

        // For swap steps, IsShowTutor is cleared and props are allowed again once the highlight is
        // in place, undoing what Init set.
        if (_tutoType == 0 && LevelController.Current.IsShowTutor)
        {
            LevelController.Current.IsShowTutor = false;
            LevelController.Current.CanUsePropWhenShowTutor = true;
        }
    }

    /// <summary>
    /// Reads hightCells as pairs, resets highlightPoses to them, widens the Y span and cuts one
    /// mask hole per cell. Returns false and leaves the mask untouched when the list is empty.
    /// </summary>
    private bool HighLightCells()
    {
        bool result = false;
        //显示高亮区域
        {
            List<MTJSONObject> highlightJson = _tutoJson[KeytutoConfEnum.hightCells.ToString()].list;
            if (highlightJson.Count > 0)
            {
                result = true;
                highlightPoses.Clear();
                for (int i = 0; i < highlightJson.Count; i++)
                {
                    List<MTJSONObject> list = highlightJson[i].list;
                    highlightPoses.Add(new GridPosition(list[0].i, list[1].i));
                    UpdateMaxMinY(list[0].i + LevelController.Current.gridMask.transform.position.y);
                }
                TutorMaskHelper maskHelper = _curTutoBtn.MaskLayer.GetComponent<TutorMaskHelper>();
                maskHelper.CreateMaskHoles(highlightPoses);
            }
        }
        return result;
    }

    IEnumerator setBottomPanel(float delay)
    {
        yield return new WaitForSeconds(delay);
        _curTutoBtn.SetBottomPanelPos(_intro_pos, _intro_offset);
        // The continue hint waits another touchDelay seconds after the panel is placed and is
        // shown only if touchDelay is positive.
        StartCoroutine(delayShowContinue(_touchDelayTime));
    }

    IEnumerator delayShowContinue(float delay)
    {
        yield return new WaitForSeconds(delay);
        _curTutoBtn.SetContinueVis(_touchDelayTime > 0);
    }

    void ResetCam()
    {
        TutorManager.Instance.ResetCam();
    }


    IEnumerator IShowTutoLayer(GameObject activeObject, float delay, bool setArr = true)
    {
        yield return new WaitForSeconds(delay);


        UpdateMaxMinY(activeObject.transform.position.y);
        // Dictionary.Add throws on a repeated key, so an object can be lifted only once per layer.
        _originParentDict.Add(activeObject, activeObject.transform.parent.gameObject);
        _originLocalPosDict.Add(activeObject, activeObject.transform.localPosition);

        // Passing true keeps the world position while moving the object under the active layer.
        activeObject.transform.SetParent(_curTutoBtn.ActiveLayer.transform, true);

        // For daojupao1, the child named Image stays under the original parent while the rest is
        // lifted.
        if (activeObject.name == "daojupao1")
        {
            Transform _bgImg = activeObject.transform.Find("Image");
            if (_bgImg != null)
                _bgImg.SetParent(_originParentDict[activeObject].transform);
        }
        else if (activeObject.name == "bushucao")
        {
            activeObject.SetActive(true);
        }

        Vector3 curPos = activeObject.transform.localPosition;
        // Local z is forced to -1; TutoDone restores the saved local position, including z.
        activeObject.transform.localPosition = new Vector3(curPos.x, curPos.y, -1);
        Vector3 actPos = activeObject.transform.position;
        Vector3 oldArrowPos = _curTutoBtn.Arrow.transform.position;
        if (setArr)
        {
            _curTutoBtn.Arrow.transform.position = new Vector3(actPos.x, actPos.y, oldArrowPos.z);
            if (activeObject.transform is RectTransform)
            {
                RectTransform rtf = (RectTransform)activeObject.transform;
                float _worldScale = Camera.main.GetComponent<QuabeRex.CameraAdapter>().pixelsPerUnit;
                // Moves the arrow to the rect's centre. Example: pivot (0, 0), sizeDelta (200,
                // 100) and 100 pixels per unit shift it by (200/100 * 0.5, 100/100 * 0.5) = (1,
                // 0.5) world units.
                if (rtf.pivot.x != 0.5 || rtf.pivot.y != 0.5)
                {
                    float _x = 0.5f - rtf.pivot.x;
                    float _y = 0.5f - rtf.pivot.y;
                    _curTutoBtn.Arrow.transform.position += new Vector3(rtf.sizeDelta.x / _worldScale * _x, rtf.sizeDelta.y / _worldScale * _y, 0);
                }
            }
        }
        _curTutoBtn.SetArrowDir(_arrow_dir, _arrow_type);
    }

    /// <summary>
    /// Ends the step: restores lifted objects, clears the canvas, saves progress, optionally chains
    /// the next step and destroys this layer, then returns the step type.
    /// </summary>
    public int TutoDone()
    {
        Tracker.Instance.TrackTutor(_tutoId, 1, 0);
        // Indices are grouped in hundreds, and crossing a group marks actLv passed. Example: 305
        // to 401 compares 3 with 4 and records it, while 305 to 306 does not.
        if (_tutoIndex / 100 != _nextIndex / 100)
        {
            GameManager.Instance.User.SetTutorPassed(_actLv);
        }


        Dictionary<GameObject, GameObject>.Enumerator enumerator = _originParentDict.GetEnumerator();
        while (enumerator.MoveNext())
        {
            GameObject go = enumerator.Current.Key;
            // Objects destroyed since being lifted compare equal to null and are skipped.
            if (go == null)
                continue;
            Vector3 localPos = _originLocalPosDict[enumerator.Current.Key];
            GameObject vlaue = enumerator.Current.Value;

            // If the original parent is gone, the lifted object is destroyed rather than left on
            // the tutorial layer.
            if (vlaue != null)
            {
                go.transform.SetParent(vlaue.transform, true);
                go.transform.localPosition = localPos;
                // Swap steps put the object back on the Default sorting layer at order 0.
                if (_tutoType == SWAP_TYPE)
                {
                    go.SetSortingLayer("Default");
                    go.SetSortingOrder(0);
                }
            }
            else
            {
                Destroy(go);
            }
        }
        _curTutoBtn.Arrow.SetActive(false);
        _curTutoBtn.ShowCenterPanel(false);
        _curTutoBtn.SetBottomPanelPos(0, 0);

        _maskLayer.SetActive(false);
        // The next index is copied to the user record and to the static trackers in TutorManager
        // and LevelController.
        GameManager.Instance.User.TutorIndex = _tutoJson[KeytutoConfEnum.nextIndex.ToString()].i;
        TutorManager.CurrentSceneTutor = GameManager.Instance.User.TutorIndex;
        LevelController._inLvTutorIndex = GameManager.Instance.User.TutorIndex;
        int actNext = _tutoJson[KeytutoConfEnum.actNext.ToString()].i;
        // A positive actNext asks TutorManager to start that step after delayActive seconds.
        if (actNext > 0)
        {
            float delay = _tutoJson[KeytutoConfEnum.delayActive.ToString()].f;
            TutorManager.Instance.ActiveNext(actNext, delay);
        }

        if (LevelController.Current != null && _tutoType == SWAP_TYPE)
        {
            LevelController.Current.BlockBackBtn(1.5f);
        }

        if (_tutoType == BTN_TYPE || _tutoType == SHOW_TYPE || _tutoType == DISPLAY_TYPE)
        {
            if (LevelController.Current != null)
            {
                // IsShowTutor stays on when another step is chained, so the level remains in
                // tutorial mode in between.
                if (actNext <= 0)
                    LevelController.Current.IsShowTutor = false;
                LevelController.Current.CanUsePropWhenShowTutor = true;
            }
        }
        else if (_tutoType == USE_PROP)
        {
            if (LevelController.Current != null)
            {
                LevelController.Current.MustUsePropWhenShowTutor = false;
            }
        }
        TutorMaskHelper maskHelper = _curTutoBtn.MaskLayer.GetComponent<TutorMaskHelper>();
        maskHelper.ResetUIMask();

	    if ( LevelController.Current != null )
	    {
		    LevelController.Current.TutorReferenceCount--;
	    }

        // Destroying this object triggers OnDestroy, which drops the over-box subscription.
        Destroy(gameObject);
        return _tutoType;
    }

    /// <summary>
    /// Lets show-step touches and display-step over-box clicks finish the step.
    /// </summary>
    public void OnButoBtnShow()
    {
        _btnShowed = true;
    }
}
