/*
 * Shows the end-of-turn military operations check for both sides: each side's ops, the DEFCON
 * level, the points it loses and its space race mark, plus a marker with the net victory point
 * change. SetEndTurnData fills these in, and ActivatePopup plays the end-turn sound and fades in.
 * The net change goes to the game manager's victory point animation when the popup is dismissed,
 * either after the timed pause or on the Continue button.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using TMPro;

public class AnnouncePopup_EndTurn : Popup_Base
{
    public Image m_USA_DEFCON_Icon;
    public Image m_USSR_DEFCON_Icon;
    public Sprite[] m_DEFCON_Sprites;
    public TMP_Text m_USA_MilOps;
    public TMP_Text m_USA_DEFCON;
    public TMP_Text m_USA_PointsLost;
    public GameObject m_USASpaceRace;

    public TMP_Text m_USSR_MilOps;
    public TMP_Text m_USSR_DEFCON;
    public TMP_Text m_USSR_PointsLost;
    public GameObject m_USSRSpaceRace;

    public MarkerVictoryPoints m_CombinedVictoryPoints;

    public GameObject m_announceBase;
    public float m_PauseTime;
    public Animator m_animator;
    public GameObject m_animatorButton;
    public TMP_Text m_animatorButtonText;

    bool m_bActive;
    bool m_bUseAnimator;
    /// <summary>
    /// Net change set by SetEndTurnData and cleared once its animation starts.
    /// </summary>
    int m_VictoryPoints;

    void Start()
    {
    }

    void Update()
    {
    }

    public void SetDisplayAutomatic(bool bAutomatic)
    {
        m_bUseAnimator = !bAutomatic;
        m_animator.enabled = true;
    }


    public override void ActivatePopup()
    {
        m_announceBase.SetActive(true);
        gameObject.SetActive(true);
        m_bActive = true;

        // Activate sound
        TwilightStruggle gameManager = GameObject.Find("/TwilightStruggle").GetComponent<TwilightStruggle>();
        gameManager.m_musicHandler.PlaySoundEffect(SoundEffects.EndTurn);

        m_animator.SetTrigger("FadeIn");
        if (m_bUseAnimator)
        {
            m_animatorButton.SetActive(true);
            m_animatorButtonText.text = "Continue";
        }
    }

    public override void DismissPopup()
    {
        m_bActive = false;
        m_announceBase.SetActive(false);
        gameObject.SetActive(false);
        m_animatorButton.SetActive(false);
    }

    /// <summary>
    /// Starts the animation at most once per SetEndTurnData. The timer and the Continue button both
    /// call this method, and clearing m_VictoryPoints makes the later call do nothing. A zero
    /// change starts no animation and leaves the marker showing.
    /// </summary>
    void StartAnimationVictoryPoints()
    {
        if (m_VictoryPoints != 0)
        {
            if (m_CombinedVictoryPoints != null)
            {
                TwilightStruggle gameManager = GameObject.Find("/TwilightStruggle").GetComponent<TwilightStruggle>();
                if (gameManager != null)
                {
                    gameManager.StartAnimationVictoryPoints(m_VictoryPoints, m_CombinedVictoryPoints.gameObject);
                }
                m_CombinedVictoryPoints.gameObject.SetActive(false);
            }

            m_VictoryPoints = 0;
        }
    }

    public void OnDoubleClick(BaseEventData baseData)
    {
        PointerEventData sData = (PointerEventData)baseData;
        if (m_bUseAnimator == false && sData.clickCount == 2)
        {
            if (m_bUseAnimator == false)
            {
                m_animator.SetTrigger("Exit");
            }
        }
    }

    public override void StartTimer()
    {
        if (m_bUseAnimator == false)
        {
            StartCoroutine(Timer());
        }
    }

    IEnumerator Timer()
    {
        yield return new WaitForSeconds(m_PauseTime);
        StartAnimationVictoryPoints();
        m_animator.SetTrigger("FadeOut");
    }


    /// <summary>
    /// Starts the points animation even in automatic mode, but fades out here only in manual mode.
    /// </summary>
    public override void OnActionButtonGeneric()
    {
        StartAnimationVictoryPoints();

        if (m_bUseAnimator && m_bActive)
        {
            m_animator.SetTrigger("FadeOut");
            m_animatorButton.SetActive(false);
        }
    }

    public override void EndAnnounce()
    {
        if (m_bActive == true)
        {
            m_PopupManager.SetPopup(EPopups.NONE);
        }
    }

    /// <summary>
    /// A side loses DEFCON minus its ops when its ops are below DEFCON, and nothing otherwise. For
    /// example, DEFCON 3 with USA ops 1 and USSR ops 4 gives USA 2, USSR 0, and a net of 0 - 2 = -2
    /// (USSR loss minus USA loss). A spaceRace of 1 marks the USSR and 2 marks the USA. The DEFCON
    /// sprite is taken at index defcon - 1.
    /// </summary>
    public void SetEndTurnData(int defcon, int USSROps, int USAOps, int spaceRace)
    {
        int usaVictoryPoints = USAOps >= defcon ? 0 : defcon - USAOps;
        int ussrVictoryPoints = USSROps >= defcon ? 0 : defcon - USSROps;
        m_USA_MilOps.text = USAOps.ToString();
        m_USA_DEFCON.text = defcon.ToString();
        m_USA_PointsLost.text = usaVictoryPoints.ToString();
        m_USASpaceRace.SetActive(spaceRace == 2);

        m_USSR_MilOps.text = USSROps.ToString();
        m_USSR_DEFCON.text = defcon.ToString();
        m_USSR_PointsLost.text = ussrVictoryPoints.ToString();
        m_USSRSpaceRace.SetActive(spaceRace == 1);

        m_USA_DEFCON_Icon.sprite = m_DEFCON_Sprites[defcon - 1];
        m_USSR_DEFCON_Icon.sprite = m_DEFCON_Sprites[defcon - 1];

        m_VictoryPoints = ussrVictoryPoints - usaVictoryPoints;
        if (m_CombinedVictoryPoints != null)
        {
            m_CombinedVictoryPoints.gameObject.SetActive(true);
            m_CombinedVictoryPoints.SetVictoryPoints(m_VictoryPoints);
        }
    }
}
