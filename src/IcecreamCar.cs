/*
 * Drives the ice cream truck scene on the map: a queue of customers at wait points, plus the
 * truck's making and idle animations. Customers come from a pool of children under "CustomPool",
 * and each reports arriving at or leaving a wait point, which updates the point-to-customer map.
 * Whenever the truck is idle and the front wait point has a customer, the make animation plays;
 * its "deliver" event hands the ice cream to that customer, and its end checks the queue again.
 * Update pauses the truck and every pooled customer while a box overlay or loading screen is up or
 * the scene is not the map, and resumes them afterwards.
 */
using System.Collections.Generic;
using QuabeRex;
using QuabeRex.Actions;
using UnityEngine;

public class IcecreamCar : MonoBehaviour {
	/// <summary>
	/// Set in Awake and cleared in OnDestroy.
	/// </summary>
	public static IcecreamCar instance;
    List<IcecreamCarCustomer> CustomerPool;
    [Space]
    public Transform[] WaitPoints;
    /// <summary>
    /// Maps each wait point to its customer; a point that was left keeps its key with a null value.
    /// </summary>
    public Dictionary<Transform,IcecreamCarCustomer> WaitCustomers;
    [HideInInspector]
    public Transform EndPoint1;
    [HideInInspector]
    public Transform EndPoint2;
    /// <summary>
    /// True while the make animation runs, which blocks starting another until it completes.
    /// </summary>
    bool IceCreamDoing=false;
    public Spine.Unity.SkeletonAnimation spine;
    private SpeechBubble _bubble;
	#region 气泡
	public string[] sBubbleContex;
	private SpeechBubble bubble
	{
		get
		{
			if (_bubble == null)
			{
				_bubble = transform.Find("speakPoint").gameObject.Bubble<SpeechBubble>();
			}

			return _bubble;
		}
	}
    #endregion
    /// <summary>
    /// Mirrors whether Update last found the map playable; it starts false, so the first Update
    /// that finds the map playable calls Resume.
    /// </summary>
    bool Playing=false;
    [Space]
    public string SpineName_MakeIceCream="enter";
    public string SpineName_StillSpineName="stillC";
	private void Awake()
	{
        instance = this;
        WaitCustomers = new Dictionary<Transform, IcecreamCarCustomer>();
        EndPoint1 = transform.Find("endPoint1");
        EndPoint2 = transform.Find("endPoint2");
        IcecreamCarCustomer[] temp = transform.Find("CustomPool").GetComponentsInChildren<IcecreamCarCustomer>();
        CustomerPool = new List<IcecreamCarCustomer>();
        for (int i = 0; i < temp.Length; i++)
        {
            CustomerPool.Add(temp[i]);
        }
        foreach (var item in CustomerPool)
        {
            // All pooled customers start inactive, and RefreshCustomer or ComeACustomer activates
            // them.
            item.gameObject.SetActive(false);
        }
        spine.CheckEnable(false);
    }

    // Use this for initialization
    void Start () {
        spine.AnimationState.Event+=HandleEvent;
        // When the make animation finishes, the truck is free again and checks whether a customer
        // waits at the front.
        spine.AnimationState.Complete+=delegate(Spine.TrackEntry trackEntry) {
            if(trackEntry.animation.Name==SpineName_MakeIceCream)
            {
                IceCreamDoing=false;
                CheckWaitCustom();
            }
          };
        CheckWaitCustom();
        // The delay is drawn once, a whole number from 10 to 19 seconds, so every repeat uses the
        // same interval. A bubble line is spoken only when the map scene is active and playing,
        // the truck is active, no blocking cutscene runs, and the truck is idle.
        gameObject.RepeatForever(
            new MTDelayTime(Random.Range(10, 20)),
            new MTCallFunc(() =>
			{
				if (!QuabeRex.Singleton<GameManager>.Instance.IsActiveMapScene())
                {
                    return;
                }
                if(!Playing)
                {
                    return;
                }
                if(!gameObject.activeSelf)
                {
                    return;
                }
                if (CutsceneManager.Current == null || CutsceneManager.Current.Has(CutsceneStartType.Block)) 
                {
                    return;
                }
                if(spine.AnimationName!=SpineName_StillSpineName)
                {
                    return;
                }
                string key = sBubbleContex[Random.Range(0, sBubbleContex.Length)];
				bubble.Speak(0f, LangConfig.Current.GetLangByKey(key), true, false);

			}));
    }
    private void Update()
    {
        bool PlayCheck = true;
        if (UIBoxOverlay.HasBox())
        {
            PlayCheck = false;
        }
        // While loading is shown, the scene type is not checked.
        if(LoadingTips.Instance!=null && LoadingTips.Instance.isLoading)
        {
            PlayCheck = false;
        }
        else if(QuabeRex.Singleton<GameManager>.Instance.CurrSceneType!=SceneType.MapScene)
        {
            PlayCheck = false;
        }
        if(PlayCheck!=Playing)
        {
            Playing = PlayCheck;
            if(Playing)
            {
                Resume();
            }
            else
            {
                Pause();
            }
        }
    }

    private void OnDestroy()
    {
        instance=null;
    }

    public void RefreshCustomer(int _count)
    {
        IceCreamDoing = false;
        spine.AnimationName = SpineName_StillSpineName;
        // Resetting every pooled customer clears the old queue. Then up to _count customers are
        // placed on the first wait points in order, one per point; with _count 2 and four points,
        // points 0 and 1 get customers.
        for (int i = CustomerPool.Count - 1; i>=0; i--)
        {
           CustomerPool[i].Reset();
        }
        for (int i = 0; i < WaitPoints.Length; i++)
        {
            if (_count <= 0)
            {
                break;
            }
            // Each customer is picked at random from those in the Freeze state.
            List<IcecreamCarCustomer> temp = GetFreezeCuststoms();
            int rand = Random.Range(0, temp.Count);
            IcecreamCarCustomer customer = temp[rand];
            customer.gameObject.SetActive(true);
            customer.Init(WaitPoints[i]);
            _count--;
        }
    }

    public void ComeACustomer()
    {
        for (int i = 0; i < WaitPoints.Length; i++)
        {
            // A point counts as free when it has no entry or a null one, so the new customer takes
            // the first such point; if every point is taken, nobody is added.
            if(CheckWaitPointCustomer(WaitPoints[i])!=null)
            {
                continue;
            }
            List<IcecreamCarCustomer> temp = GetFreezeCuststoms();
            int rand = Random.Range(0, temp.Count);
            IcecreamCarCustomer customer = temp[rand];
            customer.gameObject.SetActive(true);
            customer.Init(WaitPoints[i]);
            break;
        }
    }
    public Transform GetNextWaitPoint(Transform _waitP)
    {
        int startIndex = -1;
        // Returns the point one step closer to the front: WaitPoints[2] gives WaitPoints[1], while
        // the front point or an unknown one gives null. The scan runs downward without stopping,
        // so a point listed twice resolves from its lowest index.
        for (int i = WaitPoints.Length-1; i >=0 ; i--)
        {
            if(_waitP==WaitPoints[i])
            {
                startIndex = i-1;
            }
        }
        if(startIndex>=0 && startIndex<WaitPoints.Length)
        {
            return WaitPoints[startIndex];
        }
        return null;
    }
    public void LeaveWaitPoint(Transform waitPoint)
    {
        // Nulls the entry instead of removing it, so the key stays for later lookups.
        if(waitPoint!=null && WaitCustomers.ContainsKey(waitPoint) && WaitCustomers[waitPoint]!=null)
        {
            WaitCustomers[waitPoint] = null;
        }
    }
    public void ComeToWaitPoint(IcecreamCarCustomer customer, Transform waitPoint)
    {
        if(waitPoint!=null)
        {
            if(WaitCustomers.ContainsKey(waitPoint))
            {
                WaitCustomers[waitPoint]=customer;
            }
            else
            {
                WaitCustomers.Add(waitPoint,customer);
            }
            // An arrival may put someone at the front, so the truck may start making ice cream.
            CheckWaitCustom();
        }
    }

    public void CheckWaitCustom()
    {
        if(!IceCreamDoing)
        {
            IcecreamCarCustomer customer = GetWaitCuststom();
            if(customer!=null)
            {
                // Clearing the name before setting it lets the same animation name be applied
                // again with the new loop flag.
                spine.loop=false;
                spine.AnimationName=null;
                spine.AnimationName=SpineName_MakeIceCream;       
                IceCreamDoing=true;
            }
            else
            {
                spine.loop = true;
                spine.AnimationName = null;
                spine.AnimationName = SpineName_StillSpineName;
            }
        }
    }
    public void AddFreezeCustomer(IcecreamCarCustomer customer)
    {
            // Stops the customer's running actions and deactivates it; CustomerPool itself is left
            // unchanged.
            customer.gameObject.StopAllActions();
            customer.gameObject.SetActive(false);
    }
    public IcecreamCarCustomer CheckWaitPointCustomer(Transform waitPoint)
    {
        IcecreamCarCustomer customer =null;
        WaitCustomers.TryGetValue(waitPoint, out customer);
        return customer;
    }
    public bool IsCanClick()
    {
        return !MapManager.Current.IsPause();
    }
    IcecreamCarCustomer GetWaitCuststom()
    {
        if(WaitPoints.Length==0)
        {
            return null;
        }
        // Only the first wait point counts as being served.
        return CheckWaitPointCustomer(WaitPoints[0]);
    }
    List<IcecreamCarCustomer> GetFreezeCuststoms()
    {
        List<IcecreamCarCustomer> coustomer = new List<IcecreamCarCustomer>();
        foreach (var unit in CustomerPool)
        {
            if(unit.GetState()==IcecreamCarCustomerState.Freeze)
            {
                coustomer.Add(unit);
            }
        }
        return coustomer;
    }
	/// <summary>
	/// Disabling the spine component stops its animation updates; every pooled customer is paused
	/// as well.
	/// </summary>
	private void Pause()
	{
        Playing = false;
        spine.enabled = false;
		for (int i = 0; i < CustomerPool.Count; i++)
		{
			CustomerPool[i].Pause();
		}
	}

	private void Resume()
	{
        Playing = true;
        spine.enabled = true;
		for (int i = 0; i < CustomerPool.Count; i++)
		{
			CustomerPool[i].Resume();
		}
	}
    void HandleEvent(Spine.TrackEntry trackEntry, Spine.Event e)
    {
        // Sent by the make animation; the ice cream goes to whoever is at the front wait point at
        // that moment, if anyone.
        if (e.Data.Name == "deliver")
        {
           IcecreamCarCustomer customer=GetWaitCuststom();
            if(customer)
            {
                customer.DeliverIceCream();
            }
        }
    }
}
