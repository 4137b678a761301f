/*
 * Shows the balloon leaderboard as a pooled list that only builds nearby rows. The player's own
 * row is a separate item floating over the list, pinned to the top or bottom edge when its row is
 * out of view. Show refreshes the ranks and, when both rank and index improved, prepares a
 * promotion that Update plays after OnShown. The self item rises, the rows it passed slide down
 * one row, then the grid scrolls to the new slot.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using UnityEngine.UI;

public class BalloonActivityRankUI : MonoBehaviour
{

    public BalloonActivityRankUIItem rankItemBase;
    public BalloonActivityRankUIItem selfRankItem;

    public RectTransform T_Grid;

    public ScrollRect scrollRect;

    public Text timeLabel;

    /// <summary>
    /// Speeds are units per frame and are not scaled by time. Each decelerating frame multiplies
    /// the speed by 0.92, with a floor of 1.5.
    /// </summary>
    float _moveSpeedDelta = 0.92f;
    float _minSpeed = 1.5f;
    float _startMoveSpeed;
    float _curMoveSpeed;

    BalloonActivityUserModel _userModel;

    double _lastTimeLeft = double.MinValue;

    bool _isSelfRankPromoted = false;//个人名次是否晋升

    bool _isSelfRankItemMoving = false;//个人名次Item是否正在动画中
    Vector2 _rankPromotAnimTarPos = Vector2.zero;//排名晋升动画中列表框体的目标位置
    Vector2 _rankPromotAnimCurPos = Vector2.zero;//排名晋升动画中列表框体的当前位置
    Vector2 _rankPromotAnimSelfItemTarPos = Vector2.zero;//排名晋升动画中个人名次Item的目标位置
    RectTransform _selfRankItemRectTrans;

    float _itemsMovDistBehindSelfItem;//Items在个人名次上升后的下移距离

    bool _isShown;

    int _selfIndexInList;//个人名次在列表中的索引，个人名次上升过程中该值保持为上升前的列表索引值不变

    /*Item 代码生成*/
    int _itemHeight = 134; //Item 高度
    /// <summary>
    /// With 134-unit rows a page is 804 units. Scroll targets subtract this from the content height
    /// so the last page stays full.
    /// </summary>
    int _itemsPerPage = 6; //一屏显示的玩家数
    //Item的实例化相关
    Dictionary<int, BalloonActivityRankUIItem> _listItemUIDic = new Dictionary<int, BalloonActivityRankUIItem>();//已显示的Item的UI对象集合
    Queue<BalloonActivityRankUIItem> _listItemUIPool = new Queue<BalloonActivityRankUIItem>();//Item的UI对象池
    int _lastCenterIndex = -1; //上一次显示的中心点索引
    //自己的独占Item的坐标位置设置
    float _lastSelfRankItemPosY = -676; //上一次刷新时自己的Item的Y坐标
    /// <summary>
    /// The self item's y is clamped to the range -676 to 4 in viewport space, which pins it to the
    /// bottom or top edge.
    /// </summary>
    Vector2 _minSelfRankItemPos = new Vector2(-10, -676); //自己Item坐标的最小值
    Vector2 _maxSelfRankItemPos = new Vector2(-10, 4); //自己Item坐标的最大值

    void Awake()
    {
        _userModel = QuabeRex.Singleton<ActivityManager>.Instance.
            GetController(ActivityType.DailyEvent_Balloon, false).GetUserModel<BalloonActivityUserModel>();

        _selfRankItemRectTrans = selfRankItem.GetComponent<RectTransform>();
    }

    void Start()
    {
        rankItemBase.gameObject.SetActive(false);
    }

    /// <summary>
    /// The promotion runs in three stages, one step per frame. First the self item rises while
    /// _isSelfRankItemMoving. Then the rows after the new self index move down by one row height.
    /// Finally the grid scrolls to its target, which clears _isSelfRankPromoted and re-enables
    /// scrolling.
    /// </summary>
    void Update()
    {
        if (_isSelfRankPromoted && _isShown)
        {
            if (_isSelfRankItemMoving && _lastSelfRankItemPosY != _rankPromotAnimSelfItemTarPos.y)
            {

                Vector2 pos = _selfRankItemRectTrans.anchoredPosition;
                // Within 200 units of the target, the speed is capped at 18. It also decays unless
                // the grid still has to scroll while the target is pinned at the top edge.
                if (_rankPromotAnimSelfItemTarPos.y - pos.y < 200)
                {
                    if (_curMoveSpeed > 18)
                    {
                        _curMoveSpeed = 18;
                    }
                    if (_rankPromotAnimCurPos.y == _rankPromotAnimTarPos.y || _rankPromotAnimSelfItemTarPos.y < _maxSelfRankItemPos.y)
                    {
                        _curMoveSpeed = Mathf.Max(_curMoveSpeed * _moveSpeedDelta, _minSpeed);
                    }
                }

                // Advances without overshooting the target. Each row listed after the old self
                // slot is then placed a whole number of row heights below the self item, moved
                // into grid space by subtracting the grid's y.
                _lastSelfRankItemPosY = Mathf.Min(_lastSelfRankItemPosY + _curMoveSpeed, _rankPromotAnimSelfItemTarPos.y);
                pos.y = _lastSelfRankItemPosY;
                _selfRankItemRectTrans.anchoredPosition = pos;

                foreach (KeyValuePair<int, BalloonActivityRankUIItem> pair in _listItemUIDic)
                {
                    if (pair.Value.GetData().index > _selfIndexInList)
                    {
                        Vector3 uipos = pair.Value.transform.localPosition;
                        uipos.y = _lastSelfRankItemPosY - T_Grid.localPosition.y - (pair.Value.GetData().index - _selfIndexInList) * _itemHeight;
                        pair.Value.transform.localPosition = uipos;
                    }
                }

                if (_lastSelfRankItemPosY == _rankPromotAnimSelfItemTarPos.y)
                {
                    _itemsMovDistBehindSelfItem = 0;
                    _curMoveSpeed = _startMoveSpeed;
                }
                
            }
            else
            {
                _isSelfRankItemMoving = false;
                // From here on, CreateItem and UpdateItemByPos use the new index.
                _selfIndexInList = _userModel.selfRankListItemData.index;

                if (_itemsMovDistBehindSelfItem < _itemHeight)
                {
                    if (_rankPromotAnimCurPos.y == _rankPromotAnimTarPos.y)
                    {
                        if (_curMoveSpeed > 18)
                        {
                            _curMoveSpeed = 18;
                        }
                        _curMoveSpeed = Mathf.Max(_curMoveSpeed * _moveSpeedDelta, _minSpeed);
                    }
                    // Applies at most the remaining gap. With speed 18 and 120 already moved, only
                    // 14 is applied, so the rows end exactly 134 lower.
                    float realDist = Mathf.Min(_curMoveSpeed, _itemHeight - _itemsMovDistBehindSelfItem);
                    foreach (KeyValuePair<int, BalloonActivityRankUIItem> pair in _listItemUIDic)
                    {
                        if (pair.Value.GetData().index > _userModel.selfRankListItemData.index)
                        {
                            Vector3 pos = pair.Value.transform.localPosition;
                            pos.y -= realDist;
                            pair.Value.transform.localPosition = pos;
                        }
                    }

                    _itemsMovDistBehindSelfItem += realDist;

                    if (_itemsMovDistBehindSelfItem >= _itemHeight)
                    {
                        _curMoveSpeed = _startMoveSpeed;
                    }
                }
                else
                {
                    if (_rankPromotAnimCurPos.y != _rankPromotAnimTarPos.y)
                    {
                        if (_rankPromotAnimCurPos.y - _rankPromotAnimTarPos.y < 200)
                        {
                            if (_curMoveSpeed > 18)
                            {
                                _curMoveSpeed = 18;
                            }
                            _curMoveSpeed = Mathf.Max(_curMoveSpeed * _moveSpeedDelta, _minSpeed);
                        }
                        // The grid moves to a smaller y, back up the list. Max stops it exactly at
                        // the target so the equality test can end the animation.
                        _rankPromotAnimCurPos.y = Mathf.Max(_rankPromotAnimTarPos.y, _rankPromotAnimCurPos.y - _curMoveSpeed);
                        T_Grid.anchoredPosition = _rankPromotAnimCurPos;
                    }
                    else
                    {
                        _isSelfRankPromoted = false;
                        scrollRect.vertical = true;
                    }
                }

            }

        }
        UpdateItemByPos(false);

        if (_lastTimeLeft != _userModel.timeLeft)
        {
            timeLabel.text = UserInfo.FormatUnlimitedTime((int)_userModel.timeLeft);
            _lastTimeLeft = _userModel.timeLeft;
        }
    }

    /*界面展示相关*********************************************************************/
    public void Show()
    {
        // _isShown stays false until OnShown, so the promotion waits for the slide-in. A promotion
        // needs both the rank number and the list index to have dropped since they were last
        // recorded. Otherwise the list opens with the own row fourth from the top and scrolling
        // enabled.
        _isShown = false;
        _userModel.RefreshRankList();

        selfRankItem.SetData(_userModel.selfRankListItemData);
        T_Grid.sizeDelta = new Vector2(T_Grid.sizeDelta.x, _userModel.rankList.Count * _itemHeight);

        if (_userModel.lastShownRank > _userModel.selfRankListItemData.rank &&
            _userModel.lastShowIndex > _userModel.selfRankListItemData.index)
        {
            _isSelfRankPromoted = true;
        }
        else
        {
            _isSelfRankPromoted = false;
        }

        if (_isSelfRankPromoted)
        {
            _selfIndexInList = _userModel.lastShowIndex;
            // The animation starts from the old slot. _selfIndexInList keeps the old index, so
            // CalculateNPCItemPos draws the passed rows where they were before.
            ScrollToItem(Mathf.Max(_selfIndexInList - 3, 0));

            _rankPromotAnimCurPos = T_Grid.anchoredPosition;
            _rankPromotAnimTarPos.x = _rankPromotAnimCurPos.x;
            _rankPromotAnimTarPos.y = Mathf.Max((_userModel.selfRankListItemData.index - 3) * _itemHeight, 0);//尽量使得个人名次处于屏幕中间，即尽量使得item的上下方各有3个可看到
            //如果说目标位置下方超出了滚动区域的长度，则目标位置再往上设，其中计算后set到滚动区域的位置时也会如此
            if (_rankPromotAnimTarPos.y + _itemsPerPage * _itemHeight > T_Grid.sizeDelta.y)
            {
                // For example, 30 rows give a 4020-unit grid. A new index of 28 first yields 3350,
                // and since 3350 + 804 exceeds 4020, the target becomes 3216.
                _rankPromotAnimTarPos.y = T_Grid.sizeDelta.y - _itemsPerPage * _itemHeight;
            }

            _rankPromotAnimSelfItemTarPos = CalculateSelfItemAnchoredPos(_userModel.selfRankListItemData.index);
            // Long climbs start faster. A jump from index 40 to 0 starts at 18 * 40 / 8 = 90 units
            // per frame, and a jump of 8 places or fewer starts at 18. A climb of 200 units or
            // less starts at 12.
            if (_rankPromotAnimSelfItemTarPos.y - _selfRankItemRectTrans.anchoredPosition.y > 200)
            {
                _startMoveSpeed = Mathf.Max(18f * (_selfIndexInList - _userModel.selfRankListItemData.index) / 8f, 18f);
            }
            else
            {
                _startMoveSpeed = 12;
            }
            _curMoveSpeed = _startMoveSpeed;
            _isSelfRankItemMoving = true;
            _itemsMovDistBehindSelfItem = 0;
            scrollRect.vertical = false;
        }
        else
        {
            _selfIndexInList = _userModel.selfRankListItemData.index;
            ScrollToItem(Mathf.Max(_selfIndexInList - 3, 0));
            scrollRect.vertical = true;
        }


    }

    /// <summary>
    /// 展示完毕后
    /// </summary>
    public void OnShown()
    {
        // Runs after the slide-in curve ends. Recording rank and index here makes the next Show
        // compare against what the player last saw, and _isShown lets Update start the animation.
        _userModel.lastShownRank = _userModel.selfRankListItemData.rank;
        _userModel.lastShowIndex = _userModel.selfRankListItemData.index;

        _isShown = true;
    }

    /*Item 代码生成**************************************************************/

    void UpdateItemByPos(bool force)
    {
        if (!_isSelfRankItemMoving)
        {
            Vector2 pos = CalculateSelfItemAnchoredPos(_selfIndexInList);
            if (_lastSelfRankItemPosY != pos.y)
            {
                _selfRankItemRectTrans.anchoredPosition = pos;
                _lastSelfRankItemPosY = pos.y;
            }
        }

        //滚动区域与可视区域的坐标
        int centerIndex = (int)(T_Grid.anchoredPosition.y / _itemHeight);
        // centerIndex is the top visible row; a grid y of 1000 gives 7. Rows are rebuilt only when
        // it changes or force is set. In that example rows 6 to 19 are kept: one row above and two
        // pages below. The own row is always pooled, because selfRankItem stands in for it.
        if (_lastCenterIndex == centerIndex && force == false) return;
        _lastCenterIndex = centerIndex;

        int minDisplayIndex = centerIndex - 1;
        int maxDisplayIndex = centerIndex + _itemsPerPage * 2;
        for (int i = 0, n = _userModel.rankList.Count; i < n; i++)
        {
            if (_userModel.rankList[i].isSelf == false)
            {
                if (i >= minDisplayIndex && i <= maxDisplayIndex)
                {
                    if (force || !_listItemUIDic.ContainsKey(i))
                    {
                        CreateItem(i);
                    }
                }
                else
                {
                    DestroyItem(i);
                }
            }
            else
            {
                DestroyItem(i);
            }
        }
    }


    /// <summary>
    /// A row that is already shown is repositioned and rebound in place, which is how a forced
    /// refresh updates it. Otherwise the item comes from the pool or is a new copy of the hidden
    /// template, anchored top-centre so negative y values lay rows downward.
    /// </summary>
    void CreateItem(int index)
    {
        BalloonActivityUserModel.RankListItemData itemData = _userModel.rankList[index];
        if (_listItemUIDic.ContainsKey(index))
        {
            _listItemUIDic[index].transform.localPosition = CalculateNPCItemPos(index);
            _listItemUIDic[index].SetData(itemData);
            return;
        }
        BalloonActivityRankUIItem itemUI = null;
        if (_listItemUIPool.Count > 0)
        {
            itemUI = _listItemUIPool.Dequeue();
        }
        else
        {
            GameObject btn = Instantiate<GameObject>(rankItemBase.gameObject);
            btn.SetActive(true);
            btn.transform.SetParent(T_Grid, false);
            RectTransform btnTrans = btn.GetComponent<RectTransform>();
            btnTrans.anchorMin = new Vector2(0.5f, 1);
            btnTrans.anchorMax = new Vector2(0.5f, 1);
            itemUI = btn.GetComponent<BalloonActivityRankUIItem>();
        }
        itemUI.transform.localPosition = CalculateNPCItemPos(index);
        itemUI.SetData(itemData);
        _listItemUIDic.Add(index, itemUI);
    }


    void DestroyItem(int index)
    {
        if (_listItemUIDic.ContainsKey(index))
        {
            BalloonActivityRankUIItem itemUI = _listItemUIDic[index];
            itemUI.transform.localPosition += new Vector3(1300, 0, 0);   //区别于在ScrollRect使用规定了Movment Type为Clamped的方法
            _listItemUIDic.Remove(index);
            // Pooled items stay active and keep their old data. CreateItem sets x back to 0 when
            // it reuses one.
            _listItemUIPool.Enqueue(itemUI);
        }
    }

    /// <summary>
    /// Scans from the end for the entry whose data index matches; if none matches, nothing moves.
    /// The list position sets the grid y, clamped between 0 and height minus 804. The forced
    /// UpdateItemByPos then rebuilds every visible row.
    /// </summary>
    void ScrollToItem(int index)
    {
        int dataIndex = -1;
        for (int i = _userModel.rankList.Count - 1; i >= 0; i--)
        {
            if (_userModel.rankList[i].index == index)
            {
                dataIndex = i;
                break;
            }
        }
        if (dataIndex != -1)
        {
            Vector2 pos = new Vector2(0, dataIndex * _itemHeight);
            if (pos.y < 0)
            {
                pos.y = 0;
            }
            else if (pos.y + _itemsPerPage * _itemHeight > T_Grid.sizeDelta.y)
            {
                pos.y = T_Grid.sizeDelta.y - _itemsPerPage * _itemHeight;
            }
            T_Grid.anchoredPosition = pos;
            if (scrollRect.verticalNormalizedPosition > 1f)
            {
                scrollRect.verticalNormalizedPosition = 1f;
            }
            else if (scrollRect.verticalNormalizedPosition < 0f)
            {
                scrollRect.verticalNormalizedPosition = 0f;
            }
            UpdateItemByPos(true);
        }
    }

    /// <summary>
    /// Rows after the current own index move up one slot to close its gap, and rows after
    /// _selfIndexInList move down one. Outside a promotion the two cancel. During a climb from 20
    /// to 15, index 17 gets -16 * 134 = -2144, its place before it was passed.
    /// </summary>
    Vector3 CalculateNPCItemPos(int index)
    {
        float yPos = -index * _itemHeight;

        if (index > _userModel.selfRankListItemData.index)
        {
            yPos += _itemHeight;
        }

        if (index > _selfIndexInList)
        {
            yPos -= _itemHeight;
        }

        return new Vector3(0, yPos, 0);
    }

    /// <summary>
    /// Converts a row index to viewport space. Index 10 with grid y 1072 gives -1340 + 1072 + 4 =
    /// -264. With grid y 0 it would be -1336, which is clamped to -676.
    /// </summary>
    Vector2 CalculateSelfItemAnchoredPos(int index)
    {
        Vector2 pos = new Vector3(0, -index * _itemHeight, 0);
        pos.y += T_Grid.anchoredPosition.y + 4;// 竖直滚动，所以只需要拿y值
        if (pos.y < _minSelfRankItemPos.y)
        {
            pos.y = _minSelfRankItemPos.y;
        }
        else if (pos.y > _maxSelfRankItemPos.y)
        {
            pos.y = _maxSelfRankItemPos.y;
        }
        return pos;
    }






}
