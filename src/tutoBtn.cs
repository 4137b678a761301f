using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// The tutorial canvas's view: the mask, the active layer that highlighted objects are lifted into, the arrow, the
/// hand, and the bottom and centre text panels. A touch anywhere on the canvas reports through touchDown.
/// </summary>
public class tutoBtn : MonoBehaviour, IPointerDownHandler
{
    public GameObject ActiveLayer;
    public GameObject MaskLayer;
    public GameObject Arrow;
    public GameObject OverBox;

    [SerializeField] private Text _title;
    [SerializeField] private Text _content;
    [SerializeField] private Image _tutorImage;
    [SerializeField] private Image _npc;
    [SerializeField] private GameObject _continue;
    [SerializeField] private GameObject _hand;
    [SerializeField] private GameObject _bottomPanel;
    [SerializeField] private GameObject _centerPanel;
    [SerializeField] private Text _debugText;

    public Action touchDown;
    public Action onBottomPanelClick;

    private TutorLayer _layer;
    private bool _handMoving;
    private Vector3 _handFrom;
    private Vector3 _handTo;
    private float _handTime;

    private const float HAND_MOVE_TIME = 1f;

    public void InitLayer(TutorLayer layer)
    {
        _layer = layer;
        _handMoving = false;
    }

    public void SetTitle(string title)
    {
        _title.text = LangConfig.Current.GetLangByKey(title);
    }

    public void SetContent(string content)
    {
        _content.text = LangConfig.Current.GetLangByKey(content);
    }

    public void SetTutorImage(string img)
    {
        _tutorImage.sprite = AssetUtility.CreateTutorImage(img);
    }

    // 0 shows no character.
    public void SetNpcWithId(int npcId)
    {
        _npc.gameObject.SetActive(npcId > 0);
    }

    public void SetContinueVis(bool visible)
    {
        _continue.SetActive(visible);
    }

    public void SetMakeVis(bool visible)
    {
        MaskLayer.SetActive(visible);
    }

    // The step's isMask value (0: no mask): each value's mask is the prefab's art.
    public void SetMaskSize(int maskType)
    {
    }


    public void SetHandVis(bool visible)
    {
        _hand.SetActive(visible);
        if (!visible)
            _handMoving = false;
    }

    public void ShowBottomPanel(bool show)
    {
        _bottomPanel.SetActive(show);
    }

    public void ShowCenterPanel(bool show)
    {
        _centerPanel.SetActive(show);
    }

    /// <summary>
    /// pos 0 hides the bottom panel; otherwise it is shown at the step's height offset, and the layer is told that its
    /// button is shown (taps count from then on).
    /// </summary>
    public void SetBottomPanelPos(int pos, float offset)
    {
        ShowBottomPanel(pos != 0);
        if (pos == 0)
            return;
        Vector3 p = _bottomPanel.transform.localPosition;
        _bottomPanel.transform.localPosition = new Vector3(p.x, offset, p.z);
        if (_layer != null)
            _layer.OnButoBtnShow();
    }

    // dir counts quarter turns; type is the arrow's look, kept by the prefab.
    public void SetArrowDir(int dir, int type)
    {
        Arrow.SetActive(true);
        Arrow.transform.localEulerAngles = new Vector3(0f, 0f, 90f * dir);
    }

    // The hand slides from the first cell to the second, over and over, until it is hidden.
    public void StartHandMove(Vector3 from, Vector3 to)
    {
        _hand.SetActive(true);
        _handFrom = from;
        _handTo = to;
        _handTime = 0f;
        _handMoving = true;
        _hand.transform.position = from;
    }

    void Update()
    {
        if (!_handMoving)
            return;
        _handTime += Time.deltaTime;
        _hand.transform.position = Vector3.Lerp(_handFrom, _handTo, Mathf.Repeat(_handTime, HAND_MOVE_TIME) / HAND_MOVE_TIME);
    }

    public void DebugSetCurrentMaxLv()
    {
        _debugText.text = "MaxLv:" + GameManager.Instance.User.CurrMaxLevel;
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        if (touchDown != null)
            touchDown();
    }

    // The bottom panel's button.
    public void OnBottomPanelClick()
    {
        if (onBottomPanelClick != null)
            onBottomPanelClick();
    }
}
