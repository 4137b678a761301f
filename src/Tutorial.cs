/*
 * Runs one tutorial step instantiated from a prefab. Awake indexes direct children by name. Play
 * shows the step, runs its start events, finds the highlighted target and the click target by
 * path, and registers with TutorialManager; Stop undoes this and reports the finish. One frame
 * after Play, the target is lifted above the overlay, either through its TutorialedObj or by
 * reparenting it under this object. A click on the click target ends the step once clickDelayTime,
 * counted down in Update, is no longer positive. A positive autoFinishTimeLength also schedules
 * Stop.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using QuabeRex.Actions;

public class Tutorial : MonoBehaviour
{
    /// <summary>
    /// Child names looked up in _children: a StartProjectEvents child holds ProjectBaseEvent
    /// components run by Play, a FinishProjectEvents child those run by Stop.
    /// </summary>
    public static string StartProjectEvents = "StartProjectEvents";
    public static string FinishProjectEvents = "FinishProjectEvents";
    public static string ArrowImage = "ArrowImage";
    public static string DialogView = "DialogView";

    [Tooltip("Path of the target will keep visible when tutorial started. When this is specified, the Target under it will be ignored.")]
    [SerializeField]
    private string _targetPath;
    /// <summary>
    /// Set when the target carries TutorialedObj; the target is then raised through Begin/End
    /// instead of being reparented.
    /// </summary>
    private TutorialedObj _tutorialedObj;

    [SerializeField]
    private string[] _unvisibleTargetPaths;

    [Tooltip("Path of the target to click with, after clicking the tutorial will be ended. When this is specified, the Click Target under it will be ignored.")]
    [SerializeField]
    private string _clickTargetPath;

    [Tooltip("GameObject path, Arrow will be set at this object position.")]
    [SerializeField]
    private string _arrowPostionObjPath;

    public string readyTutorialName;

    /// <summary>
    /// Seconds during which clicks are ignored; Update keeps subtracting frame time past zero, and
    /// only its sign matters to OnClickTarget.
    /// </summary>
    public float clickDelayTime;

    private GameObject _target;
    /// <summary>
    /// Original parent of a reparented target, restored by Stop.
    /// </summary>
    private Transform _targetParentBak;

    private GameObject _clickTarget;
    private GameObject _arrowPostionObj;

    private RectTransform _contentTrans;

    private Dictionary<string, Transform> _children = new Dictionary<string, Transform>();

    private List<GameObject> _unvisibleTargetPathGameObjects = new List<GameObject>();

    /// <summary>
    /// Seconds before Stop is called automatically; zero or negative disables it.
    /// </summary>
    public float autoFinishTimeLength = -1;

    // Getter and Setter
    public GameObject ClickTarget
    {
        get
        {
            return _clickTarget;
        }
    }

    public int Id
    {
        get
        {
            return ExtractId( name );
        }
    }

    /// <summary>
    /// Takes the integer before the first dot, e.g. "4.Intro" gives 4; int.Parse throws
    /// FormatException if that part isn't a number.
    /// </summary>
    public static int ExtractId(string name)
    {
        // xxx.name -> xxx
        return int.Parse( name.Split('.')[0] );
    }

    // Functions

    public void Play()
    {
        gameObject.SetActive( true );

        if (_children.ContainsKey(StartProjectEvents))
        {
            ProjectBaseEvent[] events = _children[StartProjectEvents].GetComponents<ProjectBaseEvent>();
            for (int i = 0; i < events.Length; i++)
            {
                events[i].Execute();
            }
        }

        if( _targetPath != string.Empty )
        {
            _target = GameObject.Find( _targetPath );
        }

        _tutorialedObj = null;
        if (_target != null)
        {
            _tutorialedObj = _target.GetComponent<TutorialedObj>();
        }

        // 说明只需要用固定的UI0 UI1 UI2 .. UI10 等管理教程的显示,,那每次实例化教程，比如4.xxx 需要将自身把自己的子节点移到一个新增的cavans下面
        if (_tutorialedObj != null)
        {
            // The "Content" rect stretches over this object and becomes its first child; Start
            // later gives it its own Canvas on the Tutor layer.
            var go = new GameObject( "Content" );
            _contentTrans = go.AddComponent<RectTransform>();
            _contentTrans.SetParent( transform );
            _contentTrans.anchorMin = Vector2.zero;
            _contentTrans.anchorMax = Vector2.one;
            _contentTrans.pivot = Vector2.one * 0.5f;
            _contentTrans.sizeDelta = Vector2.zero;
            _contentTrans.localScale = Vector3.one;
            _contentTrans.localRotation = Quaternion.identity;
            _contentTrans.SetAsFirstSibling();

            int childCount = transform.childCount;
            // Stopping at i > 0 leaves index 0, the Content object just placed first, out of the
            // move; walking from the end keeps the remaining indices valid as children leave.
            for (int i = childCount-1; i > 0; i--)
            {
                transform.GetChild( i ).SetParent( _contentTrans );
            }
        }

        if( string.IsNullOrEmpty( _clickTargetPath ) )
        {
            // With no click path, a click on the tutorial object itself ends the step.
            _clickTarget = gameObject;
        }
        else
        {
            _clickTarget = GameObject.Find( _clickTargetPath );
        }

        _arrowPostionObj = GameObject.Find( _arrowPostionObjPath );

        // Target reparenting and arrow placement wait one frame inside this coroutine.
        StartCoroutine( MoveTargetAboveTutorialNextFrame() );

        if( _clickTarget != null )
        {
            var listener = EventTriggerListener.Get( _clickTarget );
            listener.onClick += OnClickTarget;
        }

        // 教程开始
        TutorialManager.Current.StartATutorial( this );

        // 统计开始
        Tracker.Instance.TrackTutor( Id, 0, 1 );

        // 自动结束
        if( autoFinishTimeLength > 0 )
        {
            // Waits autoFinishTimeLength seconds, then calls Stop, as actions run on this
            // GameObject.
            gameObject.RunActions( new MTDelayTime( autoFinishTimeLength ), new MTCallFunc( Stop ) );
        }
    }

    public void Stop()
    {
        gameObject.SetActive( false );

        // Shows again the objects that MoveTargetAboveTutorial hid.
        for( int i = 0; i < _unvisibleTargetPathGameObjects.Count; i++ )
        {
            _unvisibleTargetPathGameObjects[i].SetActive( true );
        }

        if (_tutorialedObj != null)
        {
            _tutorialedObj.End();
        }
        else if (_target != null)
        {
            // Returns a reparented target to the parent saved in MoveTargetAboveTutorial.
            _target.transform.SetParent(_targetParentBak);
        }


        if( _clickTarget != null )
        {
            var listener = EventTriggerListener.Get( _clickTarget );
            listener.onClick -= OnClickTarget;
        }

        // 触发FinishProjectEvents
        if (_children.ContainsKey(FinishProjectEvents))
        {
            ProjectBaseEvent[] events = _children[FinishProjectEvents].GetComponents<ProjectBaseEvent>();
            for (int i = 0; i < events.Length; i++)
            {
                events[i].Execute();
            }
        }

        // 教程结束
        TutorialManager.Current.FinishATutorial( this );

        // 统计结束
        Tracker.Instance.TrackTutor( Id, 1, 1 );
    }


    // Handlers
    void Awake()
    {
        // 去掉末尾的(Clone)
        gameObject.name = gameObject.name.Replace( "(Clone)", string.Empty );

        for( int i = 0; i < transform.childCount; ++i ) 
        {
            var child = transform.GetChild( i );
            // Dictionary.Add throws ArgumentException if two direct children share a name.
            _children.Add( child.name, child );
        }
    }

    IEnumerator Start()
    {
        // After one frame, a Content object created by Play is seen here.
        yield return null;

        if (_contentTrans != null)
        {
            var canvas = _contentTrans.gameObject.AddComponent<Canvas>();
            canvas.overrideSorting = true;
            canvas.sortingLayerName = "Tutor";
            canvas.sortingOrder = 10;
        }
    }
    
    void OnClickTarget( GameObject obj )
    {
        if( clickDelayTime > 0 )
            return;

        Stop();
    }

    IEnumerator MoveTargetAboveTutorialNextFrame()
    {
        // The arrow stays hidden for the frame before the target moves, then it is shown and
        // positioned.
        if( _children.ContainsKey( ArrowImage ) && _arrowPostionObj != null )
        {
            _children[ArrowImage].gameObject.SetActive( false );
        }

        // Wait next frame
        yield return null;
        
        if( _children.ContainsKey( ArrowImage ) && _arrowPostionObj != null )
        {
            _children[ArrowImage].gameObject.SetActive( true );
        }

        if( _target != null )
        {
            MoveTargetAboveTutorial();
        }
    }

    void MoveTargetAboveTutorial()
    {
        // These objects are hidden only when a target exists, since this method runs only then.
        for( int i = 0; i < _unvisibleTargetPaths.Length; i++ )
        {
            GameObject go = GameObject.Find( _unvisibleTargetPaths[i] );
            if( go != null )
            {
                go.SetActive( false );
                _unvisibleTargetPathGameObjects.Add( go );
            }
        }

        if (_tutorialedObj != null)
        {
            _tutorialedObj.Begin();
        }
        else
        {
            _targetParentBak = _target.transform.parent;

            // As first child, the target is drawn before the tutorial's other children, so they
            // render over it.
            _target.transform.SetParent(transform);
            _target.transform.SetAsFirstSibling();
        }


        UpdateArrowImagePos();
    }

    public void Update()
    {
        UpdateArrowImagePos();

        clickDelayTime -= Time.deltaTime;
    }

    private void UpdateArrowImagePos()
    {
        if( _children.ContainsKey( ArrowImage ) && _arrowPostionObj != null )
        {
            _children[ArrowImage].position = _arrowPostionObj.transform.position;
        }
    }
}
