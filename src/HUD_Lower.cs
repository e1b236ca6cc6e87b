/*
 * Switches the lower card tray between the hand, discard and removed-card lists by activating
 * exactly one of three root nodes and recording which one is shown. Each switch asks the matching
 * horizontal layout group to recompute its widths, and the discard view is scrolled to its right
 * end. SetDisplayState lets other code restore a saved state through the same click handlers, and
 * SetTrayColors tints the tray for a superpower through an optional colorizer.
 */
using System.Diagnostics;
using UnityEngine;
using UnityEngine.UI;

using Vector2 = UnityEngine.Vector2;
using Vector3 = UnityEngine.Vector3;

using Debug = UnityEngine.Debug;
using TMPro;
public class HUD_Lower : MonoBehaviour
{
    public enum DisplayState
    {
        E_NONE_DISPLAY,
        E_HAND_DISPLAY,
        E_DISCARD_DISPLAY,
        E_REMOVED_DISPLAY,
    };

    public GameObject m_handDisplayRootNode;
    public GameObject m_discardDisplayRootNode;
    public GameObject m_removedDisplayRootNode;

    public ScrollRect m_handDisplayScrollView;
    public ScrollRect m_discardDisplayScrollView;
    public ScrollRect m_removedDisplayScrollView;

    public HorizontalLayoutGroup m_handDisplayGrid;
    public HorizontalLayoutGroup m_discardDisplayGrid;
    public HorizontalLayoutGroup m_removedDisplayGrid;

    /// <summary>
    /// Optional; when it is unassigned, SetTrayColors does nothing.
    /// </summary>
    [SerializeField]
    private ColorBySuperPower m_colorizer;

    private DisplayState m_currentDisplayState;

    /// <summary>
    /// The tray always opens on the hand list.
    /// </summary>
    void Start()
    {
        OnClickDisplayHandCards();
    }

    public void SetTrayColors(EPlayer player)
    {
        if (m_colorizer == null)
        {
            return;
        }

        // Only US and USSR change the tint; any other value leaves the current colours.
        if (player == EPlayer.US)
        {
            m_colorizer.Colorize(true);
        }
        else if (player == EPlayer.USSR)
        {
            m_colorizer.Colorize(false);
        }
    }

    public void OnClickDisplayHandCards()
    {
        m_currentDisplayState = HUD_Lower.DisplayState.E_HAND_DISPLAY;
        m_handDisplayRootNode.SetActive(true);
        m_discardDisplayRootNode.SetActive(false);
        m_removedDisplayRootNode.SetActive(false);
        // Recomputes the horizontal layout input right after the node becomes active so the card
        // widths match the newly shown list.
        m_handDisplayGrid.CalculateLayoutInputHorizontal();
    }
    public void OnClickDisplayDiscardCards()
    {
        m_currentDisplayState = HUD_Lower.DisplayState.E_DISCARD_DISPLAY;
        m_handDisplayRootNode.SetActive(false);
        m_discardDisplayRootNode.SetActive(true);
        m_removedDisplayRootNode.SetActive(false);
        // A normalized position of 1 scrolls to the far right end of the discard list.
        m_discardDisplayScrollView.horizontalNormalizedPosition = 1;
        m_discardDisplayGrid.CalculateLayoutInputHorizontal();
    }
    public void OnClickDisplayRemovedCards()
    {
        m_currentDisplayState = HUD_Lower.DisplayState.E_REMOVED_DISPLAY;
        m_handDisplayRootNode.SetActive(false);
        m_discardDisplayRootNode.SetActive(false);
        m_removedDisplayRootNode.SetActive(true);
        m_removedDisplayGrid.CalculateLayoutInputHorizontal();
    }

    /// <summary>
    /// Scrolls the discard list back to its right end without changing which list is shown.
    /// </summary>
    public void ResetDiscardScroll()
    {
        m_discardDisplayScrollView.horizontalNormalizedPosition = 1;
    }

    public HUD_Lower.DisplayState GetCurrentDisplayState()
    {
        return m_currentDisplayState;
    }
    public void SetDisplayState(HUD_Lower.DisplayState state)
    {
        // E_NONE_DISPLAY has no case, so passing it leaves both the active list and the recorded
        // state unchanged.
        switch (state)
        {
            case HUD_Lower.DisplayState.E_HAND_DISPLAY:
                OnClickDisplayHandCards();
                break;

            case HUD_Lower.DisplayState.E_DISCARD_DISPLAY:
                OnClickDisplayDiscardCards();
                break;

            case HUD_Lower.DisplayState.E_REMOVED_DISPLAY:
                OnClickDisplayRemovedCards();
                break;
        }
    }
}
