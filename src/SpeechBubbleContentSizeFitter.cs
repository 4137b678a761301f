using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

[ExecuteInEditMode, RequireComponent (typeof (RectTransform)), RequireComponent (typeof (Text))]
public class SpeechBubbleContentSizeFitter : UIBehaviour, ILayoutSelfController
{
    public enum FitMode
    {
        Unconstrained,
        MinSize,
        PreferredSize,
    }

    [SerializeField] protected FitMode m_HorizontalFit = FitMode.Unconstrained;
    [SerializeField] protected FitMode m_VerticalFit = FitMode.Unconstrained;
    [NonSerialized] private RectTransform m_Rect;
    private DrivenRectTransformTracker m_Tracker;
    private LayoutGroup m_LayoutGroup;
    private Text m_Text;

    protected SpeechBubbleContentSizeFitter()
    {
    }

    public FitMode horizontalFit {  get { return m_HorizontalFit; } set { m_HorizontalFit = value; SetDirty(); } }
    public FitMode verticalFit {  get { return m_VerticalFit; } set { m_VerticalFit = value; SetDirty(); } }

    private RectTransform rectTransform {
        get
        {
            if (m_Rect == null)
                m_Rect = GetComponent<RectTransform>();
            return m_Rect;
        }
    }

    protected override void OnEnable()
    {
        m_LayoutGroup = GetComponent<LayoutGroup>();
        m_Text = GetComponentInChildren<Text>();
        SetDirty();
    }

    protected override void OnDisable()
    {
        m_Tracker.Clear();
    }

    private void HandleSelfFittingAlongAxis(int axis)
    {
        FitMode fitting = (axis == 0 ? horizontalFit : verticalFit);
        if (fitting == FitMode.Unconstrained)
        {
            // Keep a reference to the tracked transform, but don't control its properties:
            m_Tracker.Add(this, rectTransform, DrivenTransformProperties.None);
            return;
        }
        m_Tracker.Add(this, rectTransform, (axis == 0 ? DrivenTransformProperties.SizeDeltaX : DrivenTransformProperties.SizeDeltaY) | (axis == 0 ? DrivenTransformProperties.AnchorMaxX : DrivenTransformProperties.AnchorMaxY));

        // Set size to min or preferred size
        var anchorMax = rectTransform.anchorMax;
        anchorMax[axis] = rectTransform.anchorMin[axis];
        rectTransform.anchorMax = anchorMax;
        Vector2 sizeDelta = rectTransform.sizeDelta;
        if (fitting == FitMode.MinSize)
            sizeDelta[axis] = LayoutUtility.GetMinSize(m_Rect, axis);
        else
        {
            sizeDelta[axis] = LayoutUtility.GetPreferredSize(m_Rect, axis);
            if (GetPreferredWidth() < LayoutUtility.GetPreferredSize(m_Rect, 0))
                sizeDelta[0] = GetPreferredWidth();
        }
        rectTransform.sizeDelta = sizeDelta;
    }

    public void SetLayoutHorizontal()
    {
        m_Tracker.Clear();
        HandleSelfFittingAlongAxis(0);
    }

    public void SetLayoutVertical()
    {
        HandleSelfFittingAlongAxis(1);
    }

    protected void SetDirty()
    {
        if (!IsActive())
            return;

        LayoutRebuilder.MarkLayoutForRebuild(rectTransform);
    }

    private float GetPreferredWidth()
    {
        TextGenerator textGenerator = new TextGenerator();
        TextGenerationSettings settings = m_Text.GetGenerationSettings(m_Text.rectTransform.rect.size);
        return m_LayoutGroup.padding.left + m_LayoutGroup.padding.right + textGenerator.GetPreferredWidth(m_Text.text, settings);
    }

    #if UNITY_EDITOR
    protected override void OnValidate()
    {
        SetDirty();
    }

    #endif
}
