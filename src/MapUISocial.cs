/*
 * Shows the player's friends as a horizontally scrolling, column-major grid that reuses a fixed
 * pool of item views, followed by a visit-neighbour slot and a Facebook connect/invite slot. Show
 * builds the pool on its first call. It then reloads the friend list, lays out the holder, the two
 * slots and the viewport, and forces a full grid refill. After that, each Update recycles only the
 * items that scroll in or out. Friend-list and login-state events redo the layout while the panel
 * is active. A tutorial hook can request an automatic scroll to the visit slot, which runs on the
 * next Show, or at once if the panel is already shown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using QuabeRex;
using QuabeRex.Actions;

public class MapUISocial : MapUIBase
{
	public enum AnimationState
	{
		Show,
		Still,
		Hide
	}

	public Transform content;

	public RectTransform facebookItem;

	public Button facebookItemConnect;

	public Button facebookItemInvite;

	public RectTransform visitNeighbour;

	public Button visitNeighbourButton;

	public RectTransform itemHolder;

	public MapUISocialItem itemPrefab;

	private Vector2 contentDefaultSize;

	/// <summary>
	/// Vertical viewport size used once there are two or more friends.
	/// </summary>
	private float contentDefaultHeight = 800f;

	/// <summary>
	/// Raised in Show to the viewport's measured width if that is larger, and used as the viewport
	/// width once there are five or more friends.
	/// </summary>
	private float contentDefaultWidth = 1920f;

	/// <summary>
	/// Zero until the first Show, which uses that zero to tell that the pool has not been built
	/// yet; also the divisor in RefreshEndlessGrid.
	/// </summary>
	private float layoutItemWidth;

	private float layoutItemHeight;

	/// <summary>
	/// Added to the holder's scroll offset before it is turned into a column, which shifts the
	/// column that counts as the first visible one.
	/// </summary>
	public float visibleLefeMostOffset;

	/// <summary>
	/// Anchored position of the prefab, which is slot 0; every other slot is offset from it by
	/// whole item widths and heights.
	/// </summary>
	private Vector2 firstItemAnchorPos;

	public CanvasGroupFade visitorGroup;

	public Text visitorTotal;

	public Text visitorNew;

	/// <summary>
	/// Curve animations started by this panel, each mapped to the target it was given, so
	/// ClearCurveTemplates can stop them before a new one starts.
	/// </summary>
	private Dictionary<CurveTemplate, Transform> _currCurveTemplates = new Dictionary<CurveTemplate, Transform>();

	private ScrollRect _scrollRect;

	private List<FriendModel> friends;

	private bool _isAction;

	/// <summary>
	/// Set when the visit-neighbour tutorial begins, consumed by CheckAutoScroll and cleared by
	/// Hide.
	/// </summary>
	private bool _tutoScrollToVisitButton;

	private bool _isShow;

	private MapUISocial.AnimationState _animState;

	public float scaleWhenItemLessThan6 = 1.2f;

	/// <summary>
	/// Columns times rows gives the pool size and the number of slots filled at once, 3 × 5 = 15 by
	/// default.
	/// </summary>
	public int layoutColCount = 3;

	/// <summary>
	/// Also the height of each grid column, since indices fill a column top to bottom before moving
	/// right.
	/// </summary>
	public int layoutRowCount = 5;

	/// <summary>
	/// Index range filled by the previous RefreshEndlessGrid call, -1 before any call; non-forced
	/// refreshes fill only the indices outside this range.
	/// </summary>
	private int layoutVisibleMinItemIndexPre = -1;

	private int layoutVisibleMaxItemIndexPre = -1;

	/// <summary>
	/// Inactive pooled items free for reuse; RefreshEndlessGrid takes them from the tail.
	/// </summary>
	public LinkedList<MapUISocialItem> endlessItemsInvisible = new LinkedList<MapUISocialItem>();

	/// <summary>
	/// Items currently showing a friend, kept in no particular index order.
	/// </summary>
	public LinkedList<MapUISocialItem> endlessItemsVisible = new LinkedList<MapUISocialItem>();

	private float delayGap = 0.04f;

	protected override void Awake()
	{
		base.Awake();
		// Login/logout, user reset and friend-list changes all lead to a new layout; OnDestroy
		// removes these same handlers.
		ModelBinder.BindProp(ModelPropKey.FacebookLoginLogout.ToString(), FBLogStateChanged);
		EventManager.RegisterEvent<UserModel>(UserModel.USER_MODEL_RESET_EVENT, RefreshFriendViewAfterFriendsChanged);
		EventManager.RegisterEvent<UserModel>(UserModel.FRIEND_LIST_CHANGE_EVENT, RefreshFriendViewAfterFriendsChanged);
		_scrollRect = content.GetComponentInChildren<ScrollRect>();
		facebookItemConnect.onClick.AddListener(delegate
		{
			Tracker.Instance.StartFbLogin(SocialTrackSource.SocialPanel, FBLoginTrackAction.ClickEntry);
			// The connecting overlay shown here is closed by RefreshFaceButtonsState when a login
			// change arrives with a non-null payload.
			if (FacebookHelper.Instance.active && QuabeRex.Singleton<NetworkStatus>.Instance.IsConnectivityWithFailedNotice())
			{
				ConnectingServerCanvas.instance.Show();
				FacebookHelper.Instance.LogIn(SocialTrackSource.SocialPanel, true);
			}
		});
		facebookItemInvite.onClick.AddListener(delegate
		{
			if (FacebookHelper.Instance.active && QuabeRex.Singleton<NetworkStatus>.Instance.IsConnectivityWithFailedNotice())
			{
				FacebookHelper.Instance.InviteByRequest(SocialTrackSource.SocialPanel);
			}
		});
		visitNeighbourButton.onClick.AddListener(delegate
		{
			// Passes an empty id, unlike the per-friend visit button, which passes the friend's
			// id.
			HopEnvController.Current.StartVisit(string.Empty);
		});
		visitNeighbour.GetComponent<TutorialedObj>().onBegin += VisitNeighbourTutoBegin;
		visitNeighbour.GetComponent<TutorialedObj>().onEnd += TutoEnd;
	}

	/// <summary>
	/// Re-enables the dragging that CheckAutoScroll turned off for the tutorial.
	/// </summary>
	private void TutoEnd()
	{
		_scrollRect.enabled = true;
	}

	/// <summary>
	/// While the panel is hidden, the flag waits for the next Show, which calls CheckAutoScroll.
	/// </summary>
	private void VisitNeighbourTutoBegin()
	{
		_tutoScrollToVisitButton = true;
		if (_isShow)
		{
			CheckAutoScroll();
		}
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
		ModelBinder.UnbindProp(ModelPropKey.FacebookLoginLogout.ToString(), FBLogStateChanged);
		EventManager.UnregisterEvent<UserModel>(UserModel.USER_MODEL_RESET_EVENT, RefreshFriendViewAfterFriendsChanged);
		EventManager.UnregisterEvent<UserModel>(UserModel.FRIEND_LIST_CHANGE_EVENT, RefreshFriendViewAfterFriendsChanged);
		visitNeighbour.GetComponent<TutorialedObj>().onBegin -= VisitNeighbourTutoBegin;
		visitNeighbour.GetComponent<TutorialedObj>().onEnd -= TutoEnd;
	}

	public void Update()
	{
		// Key A adds a friend with a random name and key C clears all friends; key H hides the
		// panel and key S shows it.
		if (UnityEngine.Input.GetKeyDown(KeyCode.A))
		{
			QuabeRex.Singleton<GameManager>.Instance.User.AddFriendModel("testfriend" + UnityEngine.Random.Range(0, 10000000));
		}
		if (UnityEngine.Input.GetKeyDown(KeyCode.C))
		{
			QuabeRex.Singleton<GameManager>.Instance.User.ClearFriendModels();
		}
		// Runs every frame, so visible items follow the scroll position.
		RefreshEndlessGrid(false);
		if (UnityEngine.Input.GetKeyDown(KeyCode.H))
		{
			Hide(HopEnvStatus.Cutscene, string.Empty, CutsceneStartType.Block);
		}
		else if (UnityEngine.Input.GetKeyDown(KeyCode.S))
		{
			Show();
		}
	}

	/// <summary>
	/// Turns the holder's scroll offset into a range of friend indices, returns items outside that
	/// range to the pool, and fills the indices that are new to it. Example with item width 200, 5
	/// rows, 3 columns and offset 0: a holder x of -500 gives column int(500/200) = 2, so indices
	/// 10..24, clamped to friends.Count - 1. With forceUpdate, every visible item is recycled and
	/// the whole range is refilled.
	/// </summary>
	public void RefreshEndlessGrid(bool forceUpdate)
	{
		// The cast truncates toward zero; a positive holder x yields a negative index, which is
		// clamped to 0 below.
		int minIndex = (int)((0f - itemHolder.anchoredPosition.x + visibleLefeMostOffset) / layoutItemWidth) * layoutRowCount;
		int maxIndex = minIndex + layoutRowCount * layoutColCount - 1;
		if (minIndex < 0)
		{
			minIndex = 0;
		}
		// With no friends, maxIndex becomes -1 and the fill loop does not run.
		if (maxIndex >= friends.Count)
		{
			maxIndex = friends.Count - 1;
		}
		LinkedListNode<MapUISocialItem> nextNode;
		for (LinkedListNode<MapUISocialItem> node = endlessItemsVisible.First; node != null; node = nextNode)
		{
			// Next is read before Remove, because removing the node detaches it from the list.
			nextNode = node.Next;
			if (forceUpdate || node.Value.index < minIndex || node.Value.index > maxIndex)
			{
				endlessItemsInvisible.AddLast(node.Value);
				node.Value.gameObject.SetActive(false);
				endlessItemsVisible.Remove(node);
			}
		}
		LinkedList<int> newIndices = new LinkedList<int>();
		for (int i = minIndex; i <= maxIndex; i++)
		{
			// Indices already inside the previous range kept their item in the loop above, so only
			// the rest need one.
			if (forceUpdate || i < layoutVisibleMinItemIndexPre || i > layoutVisibleMaxItemIndexPre)
			{
				newIndices.AddLast(i);
			}
		}
		foreach (int item in newIndices)
		{
			// Takes an item from the pool tail; Show puts layoutColCount * layoutRowCount items in
			// the pool, the size of the largest range.
			MapUISocialItem socialItem = endlessItemsInvisible.Last.Value;
			endlessItemsInvisible.RemoveLast();
			socialItem.gameObject.SetActive(true);
			socialItem.model = friends[item];
			socialItem.index = item;
			socialItem.UpdateUI();
			UpdateItemTrans(socialItem);
			endlessItemsVisible.AddLast(socialItem);
		}
		if (forceUpdate)
		{
			// Resets the first child of every pooled item back to its rest position.
			for (LinkedListNode<MapUISocialItem> invisibleNode = endlessItemsInvisible.First; invisibleNode != null; invisibleNode = invisibleNode.Next)
			{
				invisibleNode.Value.transform.GetChild(0).GetComponent<RectTransform>().anchoredPosition = Vector3.zero;
			}
		}
		layoutVisibleMaxItemIndexPre = maxIndex;
		layoutVisibleMinItemIndexPre = minIndex;
	}

	/// <summary>
	/// Column-major placement: with 5 rows, index 7 lands in column 1, row 2.
	/// </summary>
	public void UpdateItemTrans(MapUISocialItem item)
	{
		item.GetComponent<RectTransform>().anchoredPosition = new Vector2(firstItemAnchorPos.x + (float)(item.index / layoutRowCount) * layoutItemWidth, firstItemAnchorPos.y - (float)(item.index % layoutRowCount) * layoutItemHeight);
	}

	/// <summary>
	/// A non-null obj means a login state change arrived, so the overlay opened by the connect
	/// button is closed. While logged out, every refresh records a show-entry tracking event.
	/// </summary>
	private void RefreshFaceButtonsState(object obj = null)
	{
		if (obj != null)
		{
			ConnectingServerCanvas.instance.Hide();
		}
		if (FacebookHelper.Instance.IsLoggedIn)
		{
			facebookItemConnect.gameObject.SetActive(false);
			facebookItemInvite.gameObject.SetActive(true);
		}
		else
		{
			Tracker.Instance.StartFbLogin(SocialTrackSource.SocialPanel, FBLoginTrackAction.ShowEntry);
			facebookItemConnect.gameObject.SetActive(true);
			facebookItemInvite.gameObject.SetActive(false);
		}
	}

	public override void Show()
	{
		base.Show();
		_isShow = true;
		// When the last environment status is Visit, only the base Show and the flag run.
		if (HopEnvController.Current.LastStatus != HopEnvStatus.Visit)
		{
			FacebookHelper.Instance.CheckDownloadPicture();
			// First Show only: measures the item size and builds the pool. The prefab itself
			// becomes the first pooled item, so itemCount - 1 clones are made.
			if (layoutItemWidth == 0f)
			{
				float width = base.transform.GetChild(1).GetComponent<RectTransform>().rect.width;
				contentDefaultWidth = Mathf.Max(contentDefaultWidth, width);
				layoutItemWidth = itemPrefab.GetComponent<RectTransform>().sizeDelta.x;
				layoutItemHeight = itemPrefab.GetComponent<RectTransform>().sizeDelta.y;
				itemPrefab.gameObject.SetActive(false);
				itemPrefab.box = this;
				endlessItemsInvisible.AddLast(itemPrefab);
				int itemCount = layoutColCount * layoutRowCount;
				firstItemAnchorPos = itemPrefab.GetComponent<RectTransform>().anchoredPosition;
				for (int i = 0; i < itemCount - 1; i++)
				{
					MapUISocialItem mapUISocialItem = UnityEngine.Object.Instantiate(itemPrefab);
					Transform transform = mapUISocialItem.transform;
					transform.SetParent(itemHolder);
					// Keeps x and y after reparenting but flattens z, rotation and scale, so
					// clones render like the prefab.
					transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y, 0f);
					transform.localRotation = Quaternion.identity;
					transform.localScale = Vector3.one;
					mapUISocialItem.box = this;
					endlessItemsInvisible.AddLast(mapUISocialItem);
				}
			}
			RefreshVisitCountView();
			RefreshFriendView();
			// Forced refill, because RefreshFriendView just reset the scroll to zero and replaced
			// the friend list.
			RefreshEndlessGrid(true);
			RefreshFaceButtonsState();
			visitorGroup.FadeInAnim();
			ClearCurveTemplates();
			_isAction = true;
			float delayTime = 0f;
			// Slides the content in from 1920 units to the right.
			CreateCurveTemplateIn(content, delayTime, 1920f);
			CheckAutoScroll();
		}
	}

	/// <summary>
	/// Runs the pending tutorial auto-scroll once. Dragging stays disabled until TutoEnd, even when
	/// there are too few friends to scroll. Example: a holder 1430 wide and a viewport 1000 wide
	/// give maxScroll 430; a visit slot at x 800 is clamped to 430, so the holder eases 430 units
	/// left after a 1.2 s delay.
	/// </summary>
	private void CheckAutoScroll()
	{
		if (_tutoScrollToVisitButton)
		{
			_scrollRect.enabled = false;
			_tutoScrollToVisitButton = false;
			if (friends.Count >= 6)
			{
				RectTransform viewport = base.transform.GetChild(1).GetComponent<RectTransform>();
				float holderWidth = itemHolder.sizeDelta.x;
				float viewportWidth = viewport.rect.width;
				if (holderWidth > viewportWidth)
				{
					float maxScroll = holderWidth - viewportWidth;
					float scrollX = visitNeighbour.anchoredPosition.x;
					if (scrollX > maxScroll)
					{
						scrollX = maxScroll;
					}
					itemHolder.gameObject.RunActions(new MTDelayTime(1.2f), new MTEaseOut(new MTUIAnchorPositionChangeTo(0.6f, new Vector2(itemHolder.anchoredPosition.x - scrollX, itemHolder.anchoredPosition.y)), 1f));
				}
			}
		}
	}

	private void RefreshVisitCountView()
	{
		visitorTotal.text = QuabeRex.Singleton<GameManager>.Instance.User.currentVisitCount.ToString();
		int newVisitCount = QuabeRex.Singleton<GameManager>.Instance.User.NewVisitCount;
		// The new-visit badge is hidden when there are no new visits.
		visitorNew.transform.parent.gameObject.SetActive(newVisitCount > 0);
		visitorNew.text = newVisitCount.ToString();
		// Called after both counts are read, so the reset does not change what is shown.
		QuabeRex.Singleton<GameManager>.Instance.User.ResetlastVisitCount();
	}

	private void FBLogStateChanged(object obj = null)
	{
		// Unity's overloaded == makes this true for a destroyed component, so a late event on a
		// destroyed or inactive panel does nothing.
		if (this == null || base.gameObject == null || !base.gameObject.activeInHierarchy)
		{
			return;
		}
		RefreshFaceButtonsState(obj);
		RefreshFriendViewAfterFriendsChanged(QuabeRex.Singleton<GameManager>.Instance.User);
	}

	public override void Hide(float delay, HopEnvStatus status, string cutscene = null, CutsceneStartType type = CutsceneStartType.Block)
	{
		// Clearing the flag below drops any pending tutorial scroll; the content slides 3500 units
		// left.
		base.Hide(delay, status, cutscene, type);
		_isShow = false;
		_tutoScrollToVisitButton = false;
		visitorGroup.FadeOutAnim();
		ClearCurveTemplates();
		CreateCurveTemplateOut(content, 0f, 3500f);
	}

	private void AdapteBaseFriendCount()
	{
		// Horizontal dragging is off below five friends.
		if (friends.Count < 5)
		{
			_scrollRect.horizontal = false;
		}
		else
		{
			_scrollRect.horizontal = true;
		}
	}

	public void RefreshFriendViewAfterFriendsChanged(UserModel userModel)
	{
		// Same layout as RefreshFriendView, but it keeps the current scroll position and forces
		// the grid refill itself. Skipped when the panel is inactive or the model is not the
		// current user.
		if (this == null || base.gameObject == null || !base.gameObject.activeInHierarchy || !userModel.CurrUser)
		{
			return;
		}
		friends = userModel.GetFriendsByType(FriendActionType.None, FacebookHelper.Instance.IsLoggedIn ? FriendType.CanVisitAndVisited : FriendType.CanVisited);
		if (friends == null)
		{
			friends = new List<FriendModel>();
		}
		AdapteBaseFriendCount();
		// Holder width covers the friends plus the two extra slots: 7 friends with 5 rows need
		// ceil(9/5) = 2 columns, plus a 30-unit margin.
		itemHolder.sizeDelta = new Vector2((float)Mathf.CeilToInt((float)(friends.Count + 2) * 1f / (float)layoutRowCount) * layoutItemWidth + 30f, itemHolder.sizeDelta.y);
		// The visit slot takes index friends.Count and the Facebook slot index friends.Count + 1,
		// using the same column-major formula as UpdateItemTrans.
		visitNeighbour.anchoredPosition = new Vector2(firstItemAnchorPos.x + (float)(friends.Count / layoutRowCount) * layoutItemWidth, firstItemAnchorPos.y - (float)(friends.Count % layoutRowCount) * layoutItemHeight);
		facebookItem.anchoredPosition = new Vector2(firstItemAnchorPos.x + (float)((friends.Count + 1) / layoutRowCount) * layoutItemWidth, firstItemAnchorPos.y - (float)((friends.Count + 1) % layoutRowCount) * layoutItemHeight);
		RectTransform viewport = base.transform.GetChild(1).GetComponent<RectTransform>();
		// Under two friends, the viewport is one column wide and tall enough for friends + 2 rows,
		// with the first item's offset as a margin on each side. For example, y = -50, height 150
		// and one friend give 100 + 450 = 550. Two to four friends use two columns and the default
		// height.
		if (friends.Count < 2)
		{
			viewport.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, firstItemAnchorPos.x * 2f + layoutItemWidth);
			viewport.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, (0f - firstItemAnchorPos.y) * 2f + layoutItemHeight * (float)(friends.Count + 2));
		}
		else if (friends.Count < 5)
		{
			viewport.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, firstItemAnchorPos.x * 2f + layoutItemWidth * 2f);
			viewport.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, contentDefaultHeight);
		}
		else
		{
			viewport.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, contentDefaultWidth);
			viewport.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, contentDefaultHeight);
		}
		RefreshEndlessGrid(true);
	}

	public void RefreshFriendView()
	{
		// Resets the scroll to the start and redoes the layout but does not refill the grid; Show
		// calls RefreshEndlessGrid(true) right after this.
		friends = QuabeRex.Singleton<GameManager>.Instance.User.GetFriendsByType(FriendActionType.None, FacebookHelper.Instance.IsLoggedIn ? FriendType.CanVisitAndVisited : FriendType.CanVisited);
		if (friends == null)
		{
			friends = new List<FriendModel>();
		}
		AdapteBaseFriendCount();
		itemHolder.anchoredPosition = Vector2.zero;
		itemHolder.sizeDelta = new Vector2((float)Mathf.CeilToInt((float)(friends.Count + 2) * 1f / (float)layoutRowCount) * layoutItemWidth + 30f, itemHolder.sizeDelta.y);
		visitNeighbour.anchoredPosition = new Vector2(firstItemAnchorPos.x + (float)(friends.Count / layoutRowCount) * layoutItemWidth, firstItemAnchorPos.y - (float)(friends.Count % layoutRowCount) * layoutItemHeight);
		facebookItem.anchoredPosition = new Vector2(firstItemAnchorPos.x + (float)((friends.Count + 1) / layoutRowCount) * layoutItemWidth, firstItemAnchorPos.y - (float)((friends.Count + 1) % layoutRowCount) * layoutItemHeight);
		RectTransform viewport = base.transform.GetChild(1).GetComponent<RectTransform>();
		if (friends.Count < 2)
		{
			viewport.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, firstItemAnchorPos.x * 2f + layoutItemWidth);
			viewport.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, (0f - firstItemAnchorPos.y) * 2f + layoutItemHeight * (float)(friends.Count + 2));
		}
		else if (friends.Count < 5)
		{
			viewport.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, firstItemAnchorPos.x * 2f + layoutItemWidth * 2f);
			viewport.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, contentDefaultHeight);
		}
		else
		{
			viewport.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, contentDefaultWidth);
			viewport.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, contentDefaultHeight);
		}
	}

	/// <summary>
	/// Places the target distanceX to the right and fades the panel in, while the "window2_in"
	/// curve moves the target back by distanceX over 1 s.
	/// </summary>
	private CurveTemplate CreateCurveTemplateIn(Transform target, float delayTime, float distanceX)
	{
		GetComponent<CanvasGroupFade>().FadeInAnim();
		CurveTemplate curveTemplate = AssetUtility.CreateCurveTemplate("window2_in");
		curveTemplate.target = target;
		curveTemplate.info.delay = delayTime;
		curveTemplate.info.duration = 1f;
		curveTemplate.info.distanceX = 0f - distanceX;
		curveTemplate.target.GetComponent<RectTransform>().anchoredPosition = Vector3.right * distanceX;
		curveTemplate.isExecute = true;
		_currCurveTemplates.Add(curveTemplate, curveTemplate.target);
		return curveTemplate;
	}

	/// <summary>
	/// Fades the panel out and moves the target distanceX to the left over 0.3 s, starting from
	/// wherever it is.
	/// </summary>
	private CurveTemplate CreateCurveTemplateOut(Transform target, float delayTime, float distanceX)
	{
		GetComponent<CanvasGroupFade>().FadeOutAnim();
		CurveTemplate curveTemplate = AssetUtility.CreateCurveTemplate("window2_out");
		curveTemplate.target = target;
		curveTemplate.info.delay = delayTime;
		curveTemplate.info.duration = 0.3f;
		curveTemplate.info.distanceX = 0f - distanceX;
		curveTemplate.isExecute = true;
		_currCurveTemplates.Add(curveTemplate, curveTemplate.target);
		return curveTemplate;
	}

	/// <summary>
	/// Stops each recorded template whose target is still the one it was recorded with, then
	/// forgets them all.
	/// </summary>
	private void ClearCurveTemplates()
	{
		Dictionary<CurveTemplate, Transform>.Enumerator enumerator = _currCurveTemplates.GetEnumerator();
		while (enumerator.MoveNext())
		{
			if (enumerator.Current.Key.target == enumerator.Current.Value)
			{
				enumerator.Current.Key.isExecute = false;
			}
		}
		_currCurveTemplates.Clear();
	}
}
