/*
 * Marks a UI element as having help text and hands its text, pivot, offset and optional delay to a
 * shared Tooltip_Object. Pointer enter claims that object for this element, and pointer exit or
 * disabling releases it (disabling only while this element holds it). The object then times the
 * hover and shows the box.
 */
using UnityEngine.EventSystems;
using UnityEngine;

public class Tooltip_Location : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IPointerDownHandler, IPointerUpHandler
{
    [TextArea(3,10)]
    public string m_tooltipText;
    public Vector2 m_tooltipPivot;
    public Vector2 m_tooltipOffset;
    public bool m_bUseOverrideTimer;
    public float m_OverrideTooltipHoldTime;
    public Tooltip_Object m_tooltip;

    // Start is called before the first frame update
    void Start()
    {
        // When no object is assigned in the inspector, one is looked up by tag once at start. If
        // none is found, all hover handling here does nothing.
        if (m_tooltip == null)
        {
            GameObject objectwithtag = GameObject.FindGameObjectWithTag("Tooltip Object");
            if (objectwithtag != null)
            {
                m_tooltip = objectwithtag.GetComponent<Tooltip_Object>();
            }
        }
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        HandleStart();
    }


    public void OnPointerExit(PointerEventData eventData)
    {
        HandleStop();
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        
    }

    public void OnPointerUp(PointerEventData eventData)
    {
       
    }

    // Turn off the tooltip if we're disabled for some reason (Like showing our main menu)
    private void OnDisable()
    {
        // Passing null works because the exit path never reads the event data.
        if (m_tooltip != null && m_tooltip.IsCurrentTooltipLocation(this))
        {
            OnPointerExit(null);
        }
    }

    // Have our tooltip show that we are our current tooltip
    private void HandleStart()
    {
        if (m_tooltip == null || m_tooltipText == string.Empty)
        {
            return;
        }
        m_tooltip.SetCurrentTooltipLocation(this);
    }

    // Release our tooltip
    private void HandleStop()
    {
        if (m_tooltip == null || m_tooltipText == string.Empty)
        {
            return;
        }
        m_tooltip.ReleaseTooltip();
    }
}
