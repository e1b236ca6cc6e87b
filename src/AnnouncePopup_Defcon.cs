/*
 * Announces a DEFCON change by lighting the marker for the new level, then fades out either after
 * a timed pause or when the player presses Continue. SetDisplayAutomatic chooses the mode before
 * ActivatePopup. In automatic mode StartTimer starts the pause, and a double click jumps to the
 * exit animation. EndAnnounce closes the popup through the manager only while it is still marked
 * active.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.EventSystems;
using TMPro;

public class AnnouncePopup_Defcon : Popup_Base
{
    public float m_PauseTime;
    public Animator m_animator;
    public GameObject m_animatorButton;
    public TMP_Text m_animatorButtonText;

    public GameObject m_announceBase;
    public GameObject[] m_defconActiveObjects;

    bool m_bActive;
    bool m_bUseAnimator;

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
    /// The double click acts only in automatic mode; manual mode waits for Continue.
    /// </summary>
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
        m_animator.SetTrigger("FadeOut");
    }

    public override void OnActionButtonGeneric()
    {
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
    /// Element i stands for DEFCON i+1, so a new level of 3 lights only element 2, and a level
    /// outside 1 to 5 lights none. The array needs at least five elements.
    /// </summary>
    public void SetDefconValues(int oldDefcon, int newDefcon)
    {
        for (int i = 0; i < 5; ++i)
        {
            m_defconActiveObjects[i].SetActive(i + 1 == newDefcon);
        }
    }
}
