/*
 * Keeps two Inspector-assigned sets of banner objects, one for the Soviet side and one for the US
 * side. A group of active references points at whichever set matches the local player.
 * SetLocalSuperpower must run first: until then, or for any other player value, every active
 * reference is null and each display or hide call does nothing. That same call gives each active
 * banner's DragTargetZone to the drag manager's target table, so a card dropped on a banner acts
 * for the chosen side. Display calls check a disable flag, while hide calls ignore it so banners
 * already shown can still be turned off.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Each banner kind has three fields: a USSR one, a US one and an active one. Adding a kind means
/// adding all three and updating SetLocalSuperpower and HideAllActionBanners.
/// </summary>
public class ActionBannerManager : MonoBehaviour
{
  // The drag manager.
  [SerializeField]
  DragManager m_DragManager;
  
  #region Superpower "SSR"  
  /// <summary>
  /// Soviet-side banners. They are only used through the active references, after
  /// SetLocalSuperpower picks this set.
  /// </summary>
  [SerializeField]
  GameObject m_BannerGenericUSSR;
  
  [SerializeField]
  GameObject m_BannerOpponentEventUSSR;

  [SerializeField]
  GameObject m_BannerPlayEventUSSR;

  [SerializeField]
  GameObject m_BannerOpsInfluenceUSSR;

  [SerializeField]
  GameObject m_BannerOpsRealignmentUSSR;

  [SerializeField]
  GameObject m_BannerOpsCoupUSSR;

  [SerializeField]
  GameObject m_BannerSpaceRaceUSSR;

  [SerializeField]
  GameObject m_BannerOpsInfluenceBottomUSSR;

  [SerializeField]
  GameObject m_BannerOpsRealignmentBottomUSSR;

  [SerializeField]
  GameObject m_BannerOpsCoupBottomUSSR;

  [SerializeField]
  GameObject m_BannerSpaceRaceBottomUSSR;

  [SerializeField]
  GameObject m_BannerHeadlineUSSR;
  
  [SerializeField]
  GameObject m_BannerDiscardUSSR;  
  
  [SerializeField]
  GameObject m_BannerScoringCardUSSR;
  #endregion
  #region Superpower "US"  
  /// <summary>
  /// US-side banners, used the same way as the Soviet set above.
  /// </summary>
  [SerializeField]
  GameObject m_BannerGenericUS;

  [SerializeField]
  GameObject m_BannerOpponentEventUS;

  [SerializeField]
  GameObject m_BannerPlayEventUS;

  [SerializeField]
  GameObject m_BannerOpsInfluenceUS;

  [SerializeField]
  GameObject m_BannerOpsRealignmentUS;

  [SerializeField]
  GameObject m_BannerOpsCoupUS;

  [SerializeField]
  GameObject m_BannerSpaceRaceUS;

  [SerializeField]
  GameObject m_BannerOpsInfluenceBottomUS;

  [SerializeField]
  GameObject m_BannerOpsRealignmentBottomUS;

  [SerializeField]
  GameObject m_BannerOpsCoupBottomUS;

  [SerializeField]
  GameObject m_BannerSpaceRaceBottomUS;

  [SerializeField]
  GameObject m_BannerHeadlineUS;
  
  [SerializeField]
  GameObject m_BannerDiscardUS;   
  
  [SerializeField]
  GameObject m_BannerScoringCardUS;
  #endregion
  
  /// <summary>
  /// Active references copied from one of the two sets above. They stay null until a side is
  /// chosen, which is why every method below checks for null before using them.
  /// </summary>
  GameObject m_ActiveBanner_Generic;  
  GameObject m_ActiveBanner_OpponentEvent;
  GameObject m_ActiveBanner_PlayEvent;
  GameObject m_ActiveBanner_OpsInfluence;
  GameObject m_ActiveBanner_OpsRealignment;
  GameObject m_ActiveBanner_OpsCoup;
  GameObject m_ActiveBanner_SpaceRace;
  /// <summary>
  /// SetActionBannersForOpponentEvent shows the four Bottom banners together. SetLocalSuperpower
  /// gives them no drag-target slot.
  /// </summary>
  GameObject m_ActiveBanner_OpsInfluenceBottom;
  GameObject m_ActiveBanner_OpsRealignmentBottom;
  GameObject m_ActiveBanner_OpsCoupBottom;
  GameObject m_ActiveBanner_SpaceRaceBottom;
  GameObject m_ActiveBanner_Headline;
  GameObject m_ActiveBanner_Discard;
  GameObject m_ActiveBanner_ScoringCard;
  
  // Projector setting to disable all dynamic action banners.
  bool m_DisableAllActionBanners = false;

  #region Member Functions
  /// <summary>
  /// Soviets and US copy their whole set; any other value nulls every reference. The old set's
  /// objects are not hidden here. Once the references are reassigned, those objects can no longer
  /// be reached through this class, so hide before switching if any are visible.
  /// </summary>
  public void SetLocalSuperpower(EPlayer superpower)
  {
    switch (superpower)
    {
      // Register 'SSR' banners.
      case EPlayer.Soviets:
        m_ActiveBanner_Generic = m_BannerGenericUSSR;
        m_ActiveBanner_OpponentEvent = m_BannerOpponentEventUSSR;
        m_ActiveBanner_PlayEvent = m_BannerPlayEventUSSR;
        m_ActiveBanner_OpsInfluence = m_BannerOpsInfluenceUSSR;
        m_ActiveBanner_OpsRealignment = m_BannerOpsRealignmentUSSR;
        m_ActiveBanner_OpsCoup = m_BannerOpsCoupUSSR;
        m_ActiveBanner_SpaceRace = m_BannerSpaceRaceUSSR;
        m_ActiveBanner_OpsInfluenceBottom = m_BannerOpsInfluenceBottomUSSR;
        m_ActiveBanner_OpsRealignmentBottom = m_BannerOpsRealignmentBottomUSSR;
        m_ActiveBanner_OpsCoupBottom = m_BannerOpsCoupBottomUSSR;
        m_ActiveBanner_SpaceRaceBottom = m_BannerSpaceRaceBottomUSSR;
        m_ActiveBanner_Headline = m_BannerHeadlineUSSR;
        m_ActiveBanner_Discard = m_BannerDiscardUSSR;
        m_ActiveBanner_ScoringCard = m_BannerScoringCardUSSR;
        break;
      // Register 'US' banners.
      case EPlayer.US:
        m_ActiveBanner_Generic = m_BannerGenericUS;
        m_ActiveBanner_OpponentEvent = m_BannerOpponentEventUS;
        m_ActiveBanner_PlayEvent = m_BannerPlayEventUS;
        m_ActiveBanner_OpsInfluence = m_BannerOpsInfluenceUS;
        m_ActiveBanner_OpsRealignment = m_BannerOpsRealignmentUS;
        m_ActiveBanner_OpsCoup = m_BannerOpsCoupUS;
        m_ActiveBanner_SpaceRace = m_BannerSpaceRaceUS;
        m_ActiveBanner_OpsInfluenceBottom = m_BannerOpsInfluenceBottomUS;
        m_ActiveBanner_OpsRealignmentBottom = m_BannerOpsRealignmentBottomUS;
        m_ActiveBanner_OpsCoupBottom = m_BannerOpsCoupBottomUS;
        m_ActiveBanner_SpaceRaceBottom = m_BannerSpaceRaceBottomUS;
        m_ActiveBanner_Headline = m_BannerHeadlineUS;
        m_ActiveBanner_Discard = m_BannerDiscardUS;
        m_ActiveBanner_ScoringCard = m_BannerScoringCardUS;
        break;
      // Nothing local superpower for this instance.
      default:
        m_ActiveBanner_Generic = null;
        m_ActiveBanner_OpponentEvent = null;
        m_ActiveBanner_PlayEvent = null;
        m_ActiveBanner_OpsInfluence = null;
        m_ActiveBanner_OpsRealignment = null;
        m_ActiveBanner_OpsCoup = null;
        m_ActiveBanner_SpaceRace = null;
        m_ActiveBanner_OpsInfluenceBottom = null;
        m_ActiveBanner_OpsRealignmentBottom = null;
        m_ActiveBanner_OpsCoupBottom = null;
        m_ActiveBanner_SpaceRaceBottom = null;
        m_ActiveBanner_Headline = null;
        m_ActiveBanner_Discard = null;
        m_ActiveBanner_ScoringCard = null;
        break;
    }
    
    // Update drag target zone roperties, causing the local player's banners to behave such. (Ex, highlight on hover, assign appropriate unity function for drop, etc).
    if (m_DragManager != null)
    {
      // Positive: Card is played as an event
      m_DragManager.m_DragTargetZones[(int)InterfaceSelectionHints.EDragTargetType.E_DRAGTARGET_GENERIC] = m_ActiveBanner_Generic == null ? null : m_ActiveBanner_Generic.GetComponent<DragTargetZone>();
      // Positive: Card is played for event
      m_DragManager.m_DragTargetZones[(int)InterfaceSelectionHints.EDragTargetType.E_DRAGTARGET_PLAYEVENT] = m_ActiveBanner_PlayEvent == null ? null : m_ActiveBanner_PlayEvent.GetComponent<DragTargetZone>();
      // Positive: Card is used for Ops point (Influence)
      m_DragManager.m_DragTargetZones[(int)InterfaceSelectionHints.EDragTargetType.E_DRAGTARGET_OPS_INFLUENCE] = m_ActiveBanner_OpsInfluence == null ? null : m_ActiveBanner_OpsInfluence.GetComponent<DragTargetZone>();
      // Positive: Card is used for Ops point (Realignment)
      m_DragManager.m_DragTargetZones[(int)InterfaceSelectionHints.EDragTargetType.E_DRAGTARGET_OPS_REALIGNMENT] = m_ActiveBanner_OpsRealignment == null ? null : m_ActiveBanner_OpsRealignment.GetComponent<DragTargetZone>();
      // Positive: Card is used for Ops point (Coup)
      m_DragManager.m_DragTargetZones[(int)InterfaceSelectionHints.EDragTargetType.E_DRAGTARGET_OPS_COUP] = m_ActiveBanner_OpsCoup == null ? null : m_ActiveBanner_OpsCoup.GetComponent<DragTargetZone>();
      // Positive: Card is used for the Space Race
      m_DragManager.m_DragTargetZones[(int)InterfaceSelectionHints.EDragTargetType.E_DRAGTARGET_SPACERACE] = m_ActiveBanner_SpaceRace == null ? null : m_ActiveBanner_SpaceRace.GetComponent<DragTargetZone>();
      // Positive: Card carries an opponent event
      m_DragManager.m_DragTargetZones[(int)InterfaceSelectionHints.EDragTargetType.E_DRAGTARGET_OPPONENTEVENT] = m_ActiveBanner_OpponentEvent == null ? null : m_ActiveBanner_OpponentEvent.GetComponent<DragTargetZone>();
      // Negative: Scoring card is played, but starts adjusting influence
      m_DragManager.m_DragTargetZones[(int)InterfaceSelectionHints.EDragTargetType.E_DRAGTARGET_SCORING] = m_ActiveBanner_ScoringCard == null ? null : m_ActiveBanner_ScoringCard.GetComponent<DragTargetZone>();
      // Negative: Card is a headline
      m_DragManager.m_DragTargetZones[(int)InterfaceSelectionHints.EDragTargetType.E_DRAGTARGET_HEADLINE] = m_ActiveBanner_Headline == null ? null : m_ActiveBanner_Headline.GetComponent<DragTargetZone>();
      // Negative: Card is dropped as an invalid selection (discard), so just turn off the banner.
      m_DragManager.m_DragTargetZones[(int)InterfaceSelectionHints.EDragTargetType.E_DRAGTARGET_DISCARD] = m_ActiveBanner_Discard == null ? null : m_ActiveBanner_Discard.GetComponent<DragTargetZone>();
      // Negative: Card is adding influence after Scoring card
      m_DragManager.m_DragTargetZones[(int)InterfaceSelectionHints.EDragTargetType.E_DRAGTARGET_SCORING] = m_ActiveBanner_ScoringCard == null ? null : m_ActiveBanner_ScoringCard.GetComponent<DragTargetZone>();
    }
  }

  /// <summary>
  /// Only a real change of value does anything. Turning the flag on hides everything at once.
  /// Turning it off shows nothing: banners come back only on their next Display call.
  /// </summary>
  public void SetDisableAllActionBanners(bool bDisable)
  {
    if (m_DisableAllActionBanners != bDisable)
    {
      m_DisableAllActionBanners = bDisable;
      
      if (bDisable)
      {
        HideAllActionBanners();
      }
    }
  }
  #endregion
  
  #region Display & Hide
  /// <summary>
  /// Each Display method turns on one active banner unless the flag is set or no side is chosen.
  /// None of them hides the other banners.
  /// </summary>
  public void DisplayActionBannerGeneric()
  {
    if (!m_DisableAllActionBanners && m_ActiveBanner_Generic != null)
    {
      m_ActiveBanner_Generic.SetActive(true);
    }
  }

  /// <summary>
  /// Hiding ignores the disable flag, so it still works after SetDisableAllActionBanners(true).
  /// </summary>
  public void HideActionBannerGeneric()
  {
    if (m_ActiveBanner_Generic != null)
    {
      m_ActiveBanner_Generic.SetActive(false);
    }
  }

  public void DisplayActionBannerScoring()
  {
    if (!m_DisableAllActionBanners && m_ActiveBanner_ScoringCard != null)
    {
      m_ActiveBanner_ScoringCard.SetActive(true);
    }
  }

  public void DisplayActionBannerHeadline()
  {
    if (!m_DisableAllActionBanners && m_ActiveBanner_Headline != null)
    {
      m_ActiveBanner_Headline.SetActive(true);
    }
  }

  public void DisplayActionBannerDiscard()
  {
    if (!m_DisableAllActionBanners && m_ActiveBanner_Discard != null)
    {
      m_ActiveBanner_Discard.SetActive(true);
    }
  }

  /// <summary>
  /// Shows the coup, influence, realignment and space-race bottom banners. Each one is checked
  /// against the flag and null on its own, so a missing banner does not stop the rest.
  /// </summary>
  public void SetActionBannersForOpponentEvent()
  {
    if (!m_DisableAllActionBanners && m_ActiveBanner_OpsCoupBottom != null)
    {
      m_ActiveBanner_OpsCoupBottom.SetActive(true);
    }
    
    if (!m_DisableAllActionBanners && m_ActiveBanner_OpsInfluenceBottom != null)
    {
      m_ActiveBanner_OpsInfluenceBottom.SetActive(true);
    }

    if (!m_DisableAllActionBanners && m_ActiveBanner_OpsRealignmentBottom != null)
    {
      m_ActiveBanner_OpsRealignmentBottom.SetActive(true);
    }
    
    if (!m_DisableAllActionBanners && m_ActiveBanner_SpaceRaceBottom != null)
    {
      m_ActiveBanner_SpaceRaceBottom.SetActive(true);
    }
  }

  /// <summary>
  /// The bottom row is shown even when the opponent-event banner itself is null.
  /// </summary>
  public void DisplayActionBannerOpponentEvent()
  {
    if (!m_DisableAllActionBanners && m_ActiveBanner_OpponentEvent != null)
    {
      m_ActiveBanner_OpponentEvent.SetActive(true);
    }
    
    SetActionBannersForOpponentEvent();
  }

  public void DisplayActionBannerPlayEvent()
  {
    if (!m_DisableAllActionBanners && m_ActiveBanner_PlayEvent != null)
    {
      m_ActiveBanner_PlayEvent.SetActive(true);
    }
  }

  public void DisplayActionBannerOpsInfluence()
  {
    if (!m_DisableAllActionBanners && m_ActiveBanner_OpsInfluence != null)
    {
      m_ActiveBanner_OpsInfluence.SetActive(true);
    }
  }

  public void DisplayActionBannerOpsRealignment()
  {
    if (!m_DisableAllActionBanners && m_ActiveBanner_OpsRealignment != null)
    {
      m_ActiveBanner_OpsRealignment.SetActive(true);
    }
  }

  public void DisplayActionBannerOpsCoup()
  {
    if (!m_DisableAllActionBanners && m_ActiveBanner_OpsCoup != null)
    {
      m_ActiveBanner_OpsCoup.SetActive(true);
    }
  }

  public void DisplayActionBannerSpaceRace()
  {
    if (!m_DisableAllActionBanners && m_ActiveBanner_SpaceRace != null)
    {
      m_ActiveBanner_SpaceRace.SetActive(true);
    }
  }

  /// <summary>
  /// Turns off every active banner, including the bottom row, without checking the disable flag. It
  /// is the only method here that hides more than one banner.
  /// </summary>
  public void HideAllActionBanners()
  {
    if (m_ActiveBanner_Generic != null)
    {
      m_ActiveBanner_Generic.SetActive(false);
    }
  
    if (m_ActiveBanner_OpponentEvent != null)
    {
      m_ActiveBanner_OpponentEvent.SetActive(false);
    }

    if (m_ActiveBanner_PlayEvent != null)
    {
      m_ActiveBanner_PlayEvent.SetActive(false);
    }

    if (m_ActiveBanner_OpsInfluence != null)
    {
      m_ActiveBanner_OpsInfluence.SetActive(false);
    }

    if (m_ActiveBanner_OpsRealignment != null)
    {
      m_ActiveBanner_OpsRealignment.SetActive(false);
    }

    if (m_ActiveBanner_OpsCoup != null)
    {
      m_ActiveBanner_OpsCoup.SetActive(false);
    }
    
    if (m_ActiveBanner_SpaceRace != null)
    {
      m_ActiveBanner_SpaceRace.SetActive(false);
    }
        
    if (m_ActiveBanner_OpsCoupBottom != null)
    {
      m_ActiveBanner_OpsCoupBottom.SetActive(false);
    }
    
    if (m_ActiveBanner_OpsInfluenceBottom != null)
    {
      m_ActiveBanner_OpsInfluenceBottom.SetActive(false);
    }

    if (m_ActiveBanner_OpsRealignmentBottom != null)
    {
      m_ActiveBanner_OpsRealignmentBottom.SetActive(false);
    }
    
    if (m_ActiveBanner_SpaceRaceBottom != null)
    {
      m_ActiveBanner_SpaceRaceBottom.SetActive(false);
    }

    if (m_ActiveBanner_Headline != null)
    {
      m_ActiveBanner_Headline.SetActive(false);
    }

    if (m_ActiveBanner_Discard != null)
    {
      m_ActiveBanner_Discard.SetActive(false);
    }
    
    if (m_ActiveBanner_ScoringCard != null)
    {
      m_ActiveBanner_ScoringCard.SetActive(false);
    }
  }
  #endregion
}
