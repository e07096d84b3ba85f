/*
 * Resizes its own RectTransform to the preferred size of its content on each enabled axis, capped
 * by the parent rect's width. It acts as a layout self-controller that Unity's layout rebuild
 * calls horizontally, then vertically. Enabling and dimension changes mark the layout dirty, and
 * the tracker records which size components this component drives.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

[RequireComponent(typeof(RectTransform))]
[ExecuteAlways]
public class ContentSizeFitterRespectMin : UIBehaviour, ILayoutSelfController
{
    public bool horizontalFit;
    public bool verticalFit;

    [System.NonSerialized] private RectTransform m_Rect;
    [System.NonSerialized] private RectTransform m_ParentRect;

    private RectTransform rectTransform
    {
        get
        {
            if (m_Rect == null)
            {
                m_Rect = GetComponent<RectTransform>();
            }
            return m_Rect;
        }
    }

    private RectTransform rectParent
    {
        get
        {
            if (m_ParentRect == null)
            {
                m_ParentRect = transform.parent.GetComponent<RectTransform>();
            }
            return m_ParentRect;
        }
    }


    private DrivenRectTransformTracker m_Tracker;


    protected override void OnEnable()
    {
        base.OnEnable();
        SetDirty();
    }


    protected override void OnDisable()
    {
        m_Tracker.Clear();
        LayoutRebuilder.MarkLayoutForRebuild(rectTransform);
        base.OnDisable();
    }


    protected override void OnRectTransformDimensionsChange()
    {
        SetDirty();
    }

    private void HandleSelfFittingAlongAxis(int axis)
    {
        // An axis that is not fitted still registers with the tracker but drives nothing, so its
        // size stays editable.
        if (axis == 0 ? !horizontalFit : !verticalFit)
        {
            m_Tracker.Add(this, rectTransform, DrivenTransformProperties.None);
            return;
        }

        m_Tracker.Add(this, rectTransform, axis == 0 ? DrivenTransformProperties.SizeDeltaX : DrivenTransformProperties.SizeDeltaY);
        // Takes the smaller of the preferred size and the parent width: a preferred size of 500
        // with a parent width of 300 gives 300, and a preferred size of 200 gives 200.
        rectTransform.SetSizeWithCurrentAnchors((RectTransform.Axis)axis, Mathf.Min(LayoutUtility.GetPreferredSize(m_Rect, axis),rectParent.rect.width));
    }

    public virtual void SetLayoutHorizontal()
    {
        // Clearing only here lets the vertical pass add to the horizontal pass's driven properties
        // within one rebuild.
        m_Tracker.Clear();
        HandleSelfFittingAlongAxis(0);
    }

    public virtual void SetLayoutVertical()
    {
        HandleSelfFittingAlongAxis(1);
    }

    protected void SetDirty()
    {
        if (!IsActive())
            return;

        LayoutRebuilder.MarkLayoutForRebuild(rectTransform);
    }
}
