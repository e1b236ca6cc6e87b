/*
 * Shows one shared tooltip box that tracks the pointer every frame. A Tooltip_Location claims it
 * through SetCurrentTooltipLocation, which copies that location's settings, and frees it through
 * ReleaseTooltip. Both run Reset, so the box starts hidden with its timer at zero. While the box
 * is claimed, Update times how long the pointer stays still and enables the text, base and border
 * once the wait is reached.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class Tooltip_Object : MonoBehaviour
{
    public float m_delayTimer;
    public TMP_Text m_displayText;
    public Image m_displayBase;
    public Image m_displayBorder;

    Tooltip_Location m_currentLocation;
    float m_timer;
    bool m_bDisplaying;
    Vector3 m_tooltipOffset = Vector3.zero;
    float m_lastMouseX;
    float m_lastMouseY;
    bool m_bUseOverrideTime;
    float m_OverrideTime;

    // Start is called before the first frame update
    void Start()
    {
        Reset();   
    }

    // Update is called once per frame
    void Update()
    {
        // Have our tooltip follow our mouse
        transform.position = Input.mousePosition + m_tooltipOffset;
        if (m_currentLocation != null && !m_bDisplaying)    // We're waiting to display our tooltip
        {
            // Any pointer movement since the last frame restarts the count. With a 0.5 second
            // delay at 60 frames per second, the pointer must stay still for about 30 frames.
            if (m_lastMouseX != Input.mousePosition.x || m_lastMouseY != Input.mousePosition.y)
            {
                m_timer = 0.0f;
            }
            else
            {
                m_timer += Time.deltaTime;  // Our mouse hasn't moved
            }
            float waittime = m_bUseOverrideTime ? m_OverrideTime : m_delayTimer;
            if (m_timer >= waittime) // We have stayed long enough, display our tooltip!
            {
                m_bDisplaying = true;
                m_displayText.enabled = true;
                m_displayBase.enabled = true;
                m_displayBorder.enabled = true;
            }
        }

        // Update our last mouse position
        m_lastMouseX = Input.mousePosition.x;
        m_lastMouseY = Input.mousePosition.y;
    }


    // Take our location data and reset ourselves
    public void SetCurrentTooltipLocation(Tooltip_Location location)
    {
        m_currentLocation = location;
        // Reset must come before the copies below, since it clears the offset and override flag
        // that these lines then set.
        Reset();
        GetComponent<RectTransform>().pivot = location.m_tooltipPivot;
        m_displayText.text = location.m_tooltipText;
        m_tooltipOffset = location.m_tooltipOffset;
        m_bUseOverrideTime = location.m_bUseOverrideTimer;
        m_OverrideTime = location.m_OverrideTooltipHoldTime;
    }


    // Whether the location holds our tooltip now
    public bool IsCurrentTooltipLocation(Tooltip_Location location)
    {
        return m_currentLocation == location;
    }


    // Have our tooltip go away
    public void ReleaseTooltip()
    {
        m_currentLocation = null;
        Reset();
    }


    // Reset our display
    void Reset()
    {
        m_tooltipOffset = Vector3.zero;
        m_displayText.enabled = false;
        m_displayBase.enabled = false;
        m_displayBorder.enabled = false;
        m_bDisplaying = false;
        m_timer = 0.0f;
        m_bUseOverrideTime = false;
    }
}
