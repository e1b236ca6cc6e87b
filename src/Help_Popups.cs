/*
 * Shows and hides help panels and keeps track of which one is open. The in-game help button picks
 * a panel that matches the active popup, and falls back to a panel chosen from the rules screen.
 * The CCW, late-war and standard handlers open their own panel, or close it if it is already open,
 * and close any other panel first. Each HelpPanels value, except NONE, is used as an index into
 * m_helpPanels, so the array must follow the enum's order.
 */
using UnityEngine;

public class Help_Popups : MonoBehaviour 
{
    public GameObject[] m_helpPanels;
    public PopupManager m_popupManager;
    public GameObject m_helpButton;

    public enum HelpPanels
    {
        NONE = -1,
        INFLUENCE = 0,
        COUP,
        REALIGNMENT,
        WAR,
        TURNTRACK,
        SPACERACE,
        DEFCON,
        BEARTRAP,
        LATEWAR,
        CCW,
        SCORING,

        STANDARD
    };

	// Use this for initialization
	void Start () 
    {
        // The button is shown when the preference is missing, since the default is 1. Tutorial
        // games always hide it.
        int showHelpBtn = PlayerPrefs.GetInt("Option_ShowHelpButton", 1);
        m_helpButton.SetActive(showHelpBtn != 0);

	    if( TwilightLib.GetIsTutorialGame() )
        {
            m_helpButton.SetActive(false);
        }
	}
	
	// Update is called once per frame
	void Update () 
    {
	
	}

    public void SetPanelToDisplay( HelpPanels newPanel )
    {
        m_PanelToDisplayFromRules = newPanel;
    }

    public void OnCCWHelpPressed()
    {
        // Pressing the button for the panel that is already open closes it, so each button works
        // as a toggle.
        if (m_ActiveHelpPanel == HelpPanels.CCW)
        {
            m_bDisplayingPanel = false;
            m_helpPanels[(int)m_ActiveHelpPanel].SetActive(false);
            m_ActiveHelpPanel = HelpPanels.NONE;
            return;
        }

        if (m_bDisplayingPanel)
        {
            m_helpPanels[(int)m_ActiveHelpPanel].SetActive(false);
        }
        m_bDisplayingPanel = true;
        m_ActiveHelpPanel = HelpPanels.CCW;
        m_helpPanels[(int)m_ActiveHelpPanel].SetActive(true);
    }

    public void OnLateWarHelpPressed()
    {
        if (m_ActiveHelpPanel == HelpPanels.LATEWAR)
        {
            m_bDisplayingPanel = false;
            m_helpPanels[(int)m_ActiveHelpPanel].SetActive(false);
            m_ActiveHelpPanel = HelpPanels.NONE;
            return;
        }

        if (m_bDisplayingPanel)
        {
            m_helpPanels[(int)m_ActiveHelpPanel].SetActive(false);
        }
        m_bDisplayingPanel = true;
        m_ActiveHelpPanel = HelpPanels.LATEWAR;
        m_helpPanels[(int)m_ActiveHelpPanel].SetActive(true);
    }

    public void OnStandardHelpPressed()
    {
        if (m_ActiveHelpPanel == HelpPanels.STANDARD)
        {
            m_bDisplayingPanel = false;
            m_helpPanels[(int)m_ActiveHelpPanel].SetActive(false);
            m_ActiveHelpPanel = HelpPanels.NONE;
            return;
        }

        if (m_bDisplayingPanel)
        {
            m_helpPanels[(int)m_ActiveHelpPanel].SetActive(false);
        }
        m_bDisplayingPanel = true;
        m_ActiveHelpPanel = HelpPanels.STANDARD;
        m_helpPanels[(int)m_ActiveHelpPanel].SetActive(true);
    }

    public void OnHelpButonPressed()
    {
        // While any panel is open, this button only closes it and does not switch to another
        // panel.
        if (m_bDisplayingPanel)
        {
            m_bDisplayingPanel = false;
            m_helpPanels[(int)m_ActiveHelpPanel].SetActive(false);
            m_ActiveHelpPanel = HelpPanels.NONE;
            return;
        }

        switch (m_popupManager.GetActivePopup())
        {
            case EPopups.COUP:
                m_ActiveHelpPanel = HelpPanels.COUP;
                break;
            case EPopups.REALIGN:
                m_ActiveHelpPanel = HelpPanels.REALIGNMENT;
                break;
            case EPopups.SCORING:
                m_ActiveHelpPanel = HelpPanels.SCORING;
                break;
            case EPopups.WAR:
                m_ActiveHelpPanel = HelpPanels.WAR;
                break;
            case EPopups.DETAILS_TURN_TRACK:
                m_ActiveHelpPanel = HelpPanels.TURNTRACK;
                break;
            case EPopups.SPACE_RACE:
            case EPopups.DETAILS_SPACE_RACE:
                m_ActiveHelpPanel = HelpPanels.SPACERACE;
                break;
            case EPopups.DEFCON:
            case EPopups.DETAILS_DEFCON:
                m_ActiveHelpPanel = HelpPanels.DEFCON;
                break;
            default:
                // If the rules screen never set a panel, this field is still 0, which is
                // INFLUENCE.
                m_ActiveHelpPanel = m_PanelToDisplayFromRules;
                break;
        }

        m_bDisplayingPanel = true;
        m_helpPanels[(int)m_ActiveHelpPanel].SetActive(true);
    }

    public bool GetIsDisplayingHelp()
    {
        return m_bDisplayingPanel;
    }

    private HelpPanels m_PanelToDisplayFromRules;
    private HelpPanels m_ActiveHelpPanel = HelpPanels.NONE;
    private bool m_bDisplayingPanel = false;
}
