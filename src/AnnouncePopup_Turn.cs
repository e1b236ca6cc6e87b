/*
 * Shows the turn-start announcement: turn number, war phase, any cards added, each side's hand
 * size and action rounds, and which side has a space race extra round, along with a turn image and
 * turn-track audio. It opens and closes the same way as the round announcement.
 * SetDisplayAutomatic chooses between the timer and the Continue button, and EndAnnounce clears
 * the popup through the manager only while it is active.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems; // click events
using TMPro;

public class AnnouncePopup_Turn : Popup_Base
{
    public TMP_Text m_turnText;
    public TMP_Text m_WarText;
    public TMP_Text m_USACardsDrawn;
    public TMP_Text m_USAActionRounds;
    public GameObject m_USASpaceRaceExtraAction;
    public TMP_Text m_USSRCardsDrawn;
    public TMP_Text m_USSRActionRounds;
    public GameObject m_USSRSpaceRaceExtraAction;
    public TMP_Text m_CardsAddedText;
    public GameObject m_CardsAddedBase;
    public Image m_turnImage;
    public Sprite[] m_turnSprites;
    public MusicHandler_Twilight m_turnAudio;


    public Animator m_animator;
    public GameObject m_animatorButton;
    public TMP_Text m_animatorButtonText;
    public float m_PauseTime;
    public GameObject m_announceBase;

    bool m_bActive;
    bool m_bUseAnimator;

    // Start is called before the first frame update
    void Start()
    {
    }

    // Update is called once per frame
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

    public void OnDoubleClick(BaseEventData baseData)
    {
        PointerEventData pointerData = ((PointerEventData)baseData);

        if (m_bUseAnimator || pointerData.clickCount != 2)
            return;

        // Begin an exit
        if (!m_bUseAnimator)
            m_animator.SetTrigger("Exit");
    }

    public override void StartTimer()
    {
        if (!m_bUseAnimator)
            StartCoroutine(Timer());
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
        if (m_bActive)
        {
            m_PopupManager.SetPopup(EPopups.NONE);
        }
    }

    public void SetTurnNumber(int turnNumber, int handSizeUSSR, int handSizeUSA, int playerHasExtraRound)
    {
        m_turnText.text = turnNumber.ToString();
        // Turns 1 to 3 are early war, 4 to 7 mid war, and 8 onward late war.
        m_WarText.text = ((turnNumber <= 3) ? "EARLY" : (turnNumber <= 7) ? "MID" : "LATE");

        // Only the first turn of mid war and of late war announces added cards; every other turn
        // hides that panel.
        if (turnNumber==4)
        {
            m_CardsAddedBase.SetActive(true);
            m_CardsAddedText.text = "MID WAR Cards added";
        }
        else if (turnNumber==8)
        {
            m_CardsAddedBase.SetActive(true);
            m_CardsAddedText.text = "LATE WAR Cards added";
        }
        else
        {
            m_CardsAddedBase.SetActive(false);
        }

        // Sprites are indexed from turn 1, so turnNumber must be at least 1 and no larger than the
        // array length.
        if (m_turnImage != null && m_turnSprites != null)
            m_turnImage.sprite = m_turnSprites[turnNumber - 1];

        if (m_turnAudio != null)
            m_turnAudio.PlayTurnTrackAudio(turnNumber);

        // Turns 1 to 3 show 8 cards and 6 rounds, and later turns show 9 cards and 7 rounds, so
        // turn 5 shows 9 cards and 7 rounds.
        int cardsToDraw = ((turnNumber <= 3) ? 8 : 9);
        m_USACardsDrawn.text = cardsToDraw.ToString() + " Cards in Hand";
        m_USSRCardsDrawn.text = cardsToDraw.ToString() + " Cards in Hand";

        int rounds = ((turnNumber <= 3) ? 6 : 7);
        // The player matching playerHasExtraRound gets one more round, for example 8 on turn 5; a
        // value that matches neither player gives both sides the base count.
        m_USAActionRounds.text = (((EPlayer)playerHasExtraRound == EPlayer.PLAYER_AMERICA) ? (rounds+1) : rounds).ToString() + " Action Rounds";
        m_USSRActionRounds.text = (((EPlayer)playerHasExtraRound == EPlayer.PLAYER_RUSSIA) ? (rounds+1) : rounds).ToString() + " Action Rounds";

        m_USASpaceRaceExtraAction.SetActive((EPlayer)playerHasExtraRound == EPlayer.PLAYER_AMERICA);
        m_USSRSpaceRaceExtraAction.SetActive((EPlayer)playerHasExtraRound == EPlayer.PLAYER_RUSSIA);
    }
}
