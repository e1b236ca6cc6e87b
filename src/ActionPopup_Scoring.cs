/*
 * Drives a popup that shows how a region is scored for each superpower: the countries counted, the
 * points from each source, and the net victory point change. UpdateDisplay or UpdateDisplayNoCard
 * is called first. Each stores the TwilightStruggle reference, shows only the local player's side
 * panel, fills both panels through UpdateRegionData from a native score-state buffer, places a
 * card under m_cardLocator and chooses which action buttons to show. The pending point change and
 * the card instance ID to select are kept in fields until a button handler uses them. Commit and
 * Check start the point animation and send any passed-in card to the resolving tray, while Cancel
 * sends it back to the hand tray. DismissPopup destroys any temporary card this popup created and
 * clears the stored state.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Runtime.InteropServices;
using System;
using TMPro;

public class ActionPopup_Scoring : Popup_Base 
{
	public AnimationLocator m_cardLocator;
	
	public GameObject m_USSR_Display;
	public GameObject m_USA_Display;

	public TextMeshProUGUI m_titleText;
	public TextMeshProUGUI m_leftText;

	public TextMeshProUGUI m_USA_BattlegroundText;
	public TextMeshProUGUI m_USA_NonBattlegroundText;
	public TextMeshProUGUI m_USA_AdjacentText;
	public UILocalizedText m_USA_RegionText;
	public TextMeshProUGUI m_USA_FinalText;
	
	public GameObject m_USA_PDC_Base;
	public GameObject m_USA_EuropeWin;

	public TextMeshProUGUI m_USA_BattlegroundVPText;
	public TextMeshProUGUI m_USA_NonBattlegroundVPText;
	public TextMeshProUGUI m_USA_AdjacentVPText;
	public TextMeshProUGUI m_USA_RegionVPText;

	public GameObject m_USA_AdjacentBase;
	 
	/// <summary>
	/// Pairs a flag sprite with its tooltip; UpdateRegionData sets the tooltip text to the same
	/// country display name used to look up the sprite.
	/// </summary>
	[Serializable]
	public struct CountryFlag
	{
		public Image flagImage;
		public Tooltip_Location tooltip;
	}

	public TextMeshProUGUI m_USSR_BattlegroundText;
	public TextMeshProUGUI m_USSR_NonBattlegroundText;
	public TextMeshProUGUI m_USSR_AdjacentText;
	public UILocalizedText m_USSR_RegionText;
	public TextMeshProUGUI m_USSR_FinalText;
	
	public GameObject m_USSR_PDC_Base;
	public GameObject m_USSR_EuropeWin;

	public TextMeshProUGUI m_USSR_BattlegroundVPText;
	public TextMeshProUGUI m_USSR_NonBattlegroundVPText;
	public TextMeshProUGUI m_USSR_AdjacentVPText;
	public TextMeshProUGUI m_USSR_RegionVPText;

	public GameObject m_USSR_AdjacentBase;

	public TextMeshProUGUI m_finalVP_Text_USSR;
	public TextMeshProUGUI m_finalVP_Text_USA;
	public GameObject m_finalVP_Base_USSR;
	public GameObject m_finalVP_Base_USA;

	public CountryFlag[] m_USA_BattlegroundFlags0;
	public CountryFlag[] m_USA_NonBattlegroundFlags0;
	public CountryFlag[] m_USA_AdjacentFlags0;
	public CountryFlag[] m_USSR_BattlegroundFlags0;
	public CountryFlag[] m_USSR_NonBattlegroundFlags0;
	public CountryFlag[] m_USSR_AdjacentFlags0;

	public GameObject m_winner;
	public TextMeshProUGUI m_winnerText;

	[SerializeField]
	private GameObject m_ActionButton_Cancel;

	[SerializeField]
	private GameObject m_ActionButton_Check;

	[SerializeField]
	private GameObject m_ActionButton_Commit;

	[SerializeField]
	private GameObject m_ActionButton_DefconWarning;

	[SerializeField]
	private GameObject m_ActionButton_VictoryUSSR;

	[SerializeField]
	private GameObject m_ActionButton_VictoryUSA;

	/// <summary>
	/// UpdateRegionData allocates a buffer of this size on each call and passes the same number to
	/// the native call as its capacity, so the marshalled score-state structure has to fit inside
	/// it.
	/// </summary>
	public const int k_maxDataSize = 512; // set a large max for region picker data so we can be needn't do multiple calls

	/// <summary>
	/// Card instance created by this popup itself; ReturnCard destroys it, so it must not be a card
	/// that belongs to a hand.
	/// </summary>
	TwilightCard m_ownedCard;
	/// <summary>
	/// Card handed in by the caller and animated to the locator; this popup never destroys it, only
	/// moves it to the resolving tray or back to the hand tray and then drops the reference.
	/// </summary>
	TwilightCard m_animateCard;

	TwilightStruggle m_ts;
	/// <summary>
	/// Overwritten by every UpdateRegionData call from the native result, and then used as the
	/// definition for the temporary card, so region data must be read before that card is created.
	/// </summary>
	ushort m_ScoringCardNumber = 0;
	/// <summary>
	/// Zero means OnActionButtonCommit has no card option to select.
	/// </summary>
	ushort m_SelectedScoringCardID = 0;
	
	/// <summary>
	/// Signed net change: positive favours the US side and picks the US base for the animation,
	/// negative the USSR side. Check or Commit uses it once and then resets it to zero so it cannot
	/// be applied twice.
	/// </summary>
	int m_ResultVictoryPoints = 0;

	override public void ActivatePopup()
	{
		this.gameObject.SetActive(true);
	}
	
	/// <summary>
	/// Buttons are hidden and the owned card is destroyed before the fields are reset;
	/// m_animateCard is left for the button handlers to move.
	/// </summary>
	override public void DismissPopup()
	{
		HidePopupButtons();

		ReturnCard(true);

		m_ScoringCardNumber = 0;
		m_SelectedScoringCardID = 0;
		m_ResultVictoryPoints = 0;

		this.gameObject.SetActive(false);
	}

	/// <summary>
	/// The bits are tested in a fixed order, so later checks win when several are set. With 64 and
	/// 1024 both set, Commit ends up shown while the defcon warning and both victory buttons stay
	/// hidden; with 32 and 512 both set, Check ends up shown.
	/// </summary>
	public override void HandleTutorialFlags(uint tutorialFlags)
	{
		if( (tutorialFlags & 16u) != 0 )
		{
			if(m_ActionButton_Cancel != null)
			{
				m_ActionButton_Cancel.SetActive(false);
			}
		}

		if( (tutorialFlags & 64u) != 0 )
		{
			if(m_ActionButton_Commit != null)
			{
				m_ActionButton_Commit.SetActive(false);
			}

			if(m_ActionButton_DefconWarning != null)
			{
				m_ActionButton_DefconWarning.SetActive(false);
			}

			if(m_ActionButton_VictoryUSSR != null)
			{
				m_ActionButton_VictoryUSSR.SetActive(false);
			}

			if(m_ActionButton_VictoryUSA != null)
			{
				m_ActionButton_VictoryUSA.SetActive(false);
			}
		}

		if( (tutorialFlags & 32u) != 0 )
		{
			if(m_ActionButton_Check != null)
			{
				m_ActionButton_Check.SetActive(false);
			}
		}

		if( (tutorialFlags & 1024u) != 0 )
		{
			if(m_ActionButton_Commit != null)
			{
				m_ActionButton_Commit.SetActive(true);
			}

			if(m_ActionButton_DefconWarning != null)
			{
				m_ActionButton_DefconWarning.SetActive(false);
			}

			if(m_ActionButton_VictoryUSSR != null)
			{
				m_ActionButton_VictoryUSSR.SetActive(false);
			}

			if(m_ActionButton_VictoryUSA != null)
			{
				m_ActionButton_VictoryUSA.SetActive(false);
			}
		}

		if( (tutorialFlags & 512u) != 0 )
		{
			if(m_ActionButton_Check != null)
			{
				m_ActionButton_Check.SetActive(true);
			}
		}
	}

	/// <summary>
	/// Every button reference is null-checked, so a button left unassigned in the inspector is
	/// simply skipped.
	/// </summary>
	public void HidePopupButtons()
	{
		if(m_ActionButton_Cancel != null)
		{
			m_ActionButton_Cancel.SetActive(false);
		}

		if(m_ActionButton_Check != null)
		{
			m_ActionButton_Check.SetActive(false);
		}

		if(m_ActionButton_Commit != null)
		{
			m_ActionButton_Commit.SetActive(false);
		}

		if(m_ActionButton_DefconWarning != null)
		{
			m_ActionButton_DefconWarning.SetActive(false);
		}

		if(m_ActionButton_VictoryUSSR != null)
		{
			m_ActionButton_VictoryUSSR.SetActive(false);
		}

		if(m_ActionButton_VictoryUSA != null)
		{
			m_ActionButton_VictoryUSA.SetActive(false);
		}
	}

	/// <summary>
	/// In result mode only Check is shown. Otherwise Cancel and Commit are shown, the defcon
	/// warning follows bDefconWarning, and winner_index from UpdateRegionData picks a victory
	/// button: 1 shows the USSR one, 2 the US one, and 0 neither.
	/// </summary>
	public void ShowPopupButtons(bool bIsResult, int winner_index, bool bDefconWarning)
	{
		if (bIsResult)
		{
			if(m_ActionButton_Check != null)
			{
				m_ActionButton_Check.SetActive(true);
			}

			if(m_ActionButton_Cancel != null)
			{
				m_ActionButton_Cancel.SetActive(false);
			}

			if(m_ActionButton_Commit != null)
			{
				m_ActionButton_Commit.SetActive(false);
			}

			if(m_ActionButton_DefconWarning != null)
			{
				m_ActionButton_DefconWarning.SetActive(false);
			}

			if(m_ActionButton_VictoryUSSR != null)
			{
				m_ActionButton_VictoryUSSR.SetActive(false);
			}

			if(m_ActionButton_VictoryUSA != null)
			{
				m_ActionButton_VictoryUSA.SetActive(false);
			}
		}
		else
		{
			if(m_ActionButton_Cancel != null)
			{
				m_ActionButton_Cancel.SetActive(true);
			}

			if(m_ActionButton_Commit != null)
			{
				m_ActionButton_Commit.SetActive(true);
			}

			if(m_ActionButton_DefconWarning != null)
			{
				m_ActionButton_DefconWarning.SetActive(bDefconWarning);
			}

			if(m_ActionButton_VictoryUSSR != null)
			{
				m_ActionButton_VictoryUSSR.SetActive(winner_index == 1);
			}

			if(m_ActionButton_VictoryUSA != null)
			{
				m_ActionButton_VictoryUSA.SetActive(winner_index == 2);
			}
			
			if(m_ActionButton_Check != null)
			{
				m_ActionButton_Check.SetActive(false);
			}
		}
	}

	/// <summary>
	/// The animated card goes back to the hand first. Then the cancel option is selected only when
	/// it is currently selectable, and the popup switches to TRAP if that option is selectable, or
	/// closes otherwise.
	/// </summary>
	override public void OnActionButtonCancel()
	{
		ReturnAnimateCard();
		
		if( GameOptions.IsSelectableHint( (ushort)EPopupOptions.Cancel_Settings ) )
		{
			GameOptions.SelectOptionByHint( (ushort)EPopupOptions.Cancel_Settings );
		}

		if( GameOptions.IsSelectableHint( (ushort)EPopupOptions.Trap ) )
		{
			m_PopupManager.SetPopup( EPopups.TRAP );
		}
		else
		{
			m_PopupManager.SetPopup( EPopups.NONE );
		}
	}

	override public void OnActionButtonCheck()
	{
		// Looked up by its scene path; only its m_bFinalScoring flag is read here, while the
		// animation uses the stored m_ts.
		TwilightStruggle ts = GameObject.Find( "/TwilightStruggle" ).GetComponent<TwilightStruggle>();
		if (m_ResultVictoryPoints != 0)
		{
			if( m_ts != null )
			{
				m_ts.StartAnimationVictoryPoints(m_ResultVictoryPoints, (m_ResultVictoryPoints > 0) ? m_finalVP_Base_USA : m_finalVP_Base_USSR);
			}
			m_ResultVictoryPoints = 0;
		}
		// Runs whether or not there was a point change; it does nothing when no card was passed
		// in.
		ResolveAnimateCard();

		// if this was a final scoring card, the next step is to display the final results popup
		if( ts.m_bFinalScoring )
		{
			m_PopupManager.SetPopup( EPopups.DETAILS_FINAL_SCORING );
		}
		else
		{
			m_PopupManager.SetPopup( EPopups.NONE );
		}
	}

	/// <summary>
	/// Order matters here: the point animation and the card move come first, then the scoring card
	/// option is selected, the popup is closed, the temporary move buffer is committed, and only
	/// then are the waiting message and the queued achievements handled.
	/// </summary>
	override public void OnActionButtonCommit()
	{
		if (m_ResultVictoryPoints != 0)
		{
			if( m_ts != null )
			{
				m_ts.StartAnimationVictoryPoints(m_ResultVictoryPoints, (m_ResultVictoryPoints > 0) ? m_finalVP_Base_USA : m_finalVP_Base_USSR);
			}
			m_ResultVictoryPoints = 0;
		}
		ResolveAnimateCard();

		if(m_SelectedScoringCardID != 0)
		{
			// The ID is only used when the options still offer it; otherwise the commit goes ahead
			// without selecting a card.
			if( GameOptions.IsSelectableInstanceID(m_SelectedScoringCardID) )
			{
				GameOptions.SelectOptionByInstanceID( m_SelectedScoringCardID );
			}
		}

		m_PopupManager.SetPopup( EPopups.NONE );
		TwilightLib.CommitTemporaryMoveBuffer();

		GameOptions.SetWaitingMessage();

		if( m_ts != null && m_ts.m_achievementManager != null )
		{
			m_ts.m_achievementManager.CommitQueue();
		}
	}

	/// <summary>
	/// Result mode stores no card to select. Otherwise the stored ID is the source card number plus
	/// the instance-ID offset, truncated to ushort by the cast. A currentPlayerID of -1 skips
	/// region data and card placement, so winner_index stays 0, but the buttons are still set up.
	/// </summary>
	public void UpdateDisplay(int currentPlayerID, int sourceCardNumber, TwilightCard animateCard, TwilightStruggle ts, bool bIsResult)
	{
		m_SelectedScoringCardID = (ushort)(bIsResult ? 0 : sourceCardNumber + GameOptions.k_gameObjectInstanceIDOffset);		// adjust to card instance ID for selection

		m_ts = ts;
		int winner_index = 0;

		// Only the panel for the local player's superpower is shown; both panels are still filled
		// by UpdateRegionData.
		bool bIsUS = (m_ts.m_GameWorld.GetSuperpowerFromPlayerID(m_ts.GetLocalPlayerIndex()) == EPlayer.US);
		if( m_USSR_Display != null )
		{
			m_USSR_Display.SetActive(!bIsUS);
		}
		if( m_USA_Display != null )
		{
			m_USA_Display.SetActive(bIsUS);
		}

		if (currentPlayerID != -1)
		{
			// Region index 0 is passed together with the card number; the native result supplies
			// the real region and also updates m_ScoringCardNumber, which the card-creation branch
			// below relies on.
			winner_index = UpdateRegionData( 0, sourceCardNumber );

			if (animateCard != null)
			{
				m_animateCard = animateCard;
				if( m_cardLocator != null )
				{
					AnimateObject anim = m_animateCard.GetComponent<AnimateObject>();
					if( anim != null ) 
					{
						AnimationManager manager = anim.GetAnimationManager();
						if( manager != null )
						{
							m_cardLocator.SetAnimationManager( manager );
							manager.StartAnimationToLocator( anim, m_cardLocator, 0, null, 0f );
						}
					}
				}
			}
			else
			{
				// No card was passed in, so a temporary card is built from the scoring card number
				// just read. It is kept in m_ownedCard so that ReturnCard can destroy it later.
				GameObject go = ts.gameObject.GetComponent< TwilightCardManager >().CreateTemporaryCard( GameOptions.k_gameObjectInstanceIDOffset + m_ScoringCardNumber );
				m_ownedCard = go.GetComponent<TwilightCard>();

				if (m_ownedCard != null)
				{
					m_ownedCard.MakeFacedown(false);
				}

				if( m_cardLocator != null )
				{
					m_cardLocator.PlaceAnimateObject( go.GetComponent<AnimateObject>(), true, false, false );
				}

				go.SetActive( true );
			}
		}

		// The defcon warning button is shown when the pending level is 1 or lower; for example a
		// pending level of 2 hides it.
		int defconLevel = TwilightLib.GetPendingDefconLevel( currentPlayerID );
		ShowPopupButtons( bIsResult, winner_index, (defconLevel <= 1) );
	}

	/// <summary>
	/// Always uses result-mode buttons (Check only), and no card is ever selected on commit.
	/// </summary>
	public void UpdateDisplayNoCard( int regionIndex, TwilightStruggle ts )
	{
		m_SelectedScoringCardID = 0;	// nondefault card
		m_ts = ts;

		ShowPopupButtons( true, 0, false );

		bool bIsUS = (m_ts.m_GameWorld.GetSuperpowerFromPlayerID(m_ts.GetLocalPlayerIndex()) == EPlayer.US);
		if( m_USSR_Display != null )
		{
			m_USSR_Display.SetActive(!bIsUS);
		}
		if( m_USA_Display != null )
		{
			m_USA_Display.SetActive(bIsUS);
		}

		// Card number 0 is passed with the explicit region; the region's scoring card number read
		// back here is what the temporary card below is built from.
		UpdateRegionData( regionIndex, 0 );

		// Cleared after UpdateRegionData has set it, so Check on this view starts no point
		// animation.
		m_ResultVictoryPoints = 0;

		// want to show one of the scoring cards, just make any scoring card face down. We will leave the sprite to deal with which scoring card we want the region one to animate from
		GameObject go = ts.gameObject.GetComponent< TwilightCardManager >().CreateTemporaryCard( GameOptions.k_gameObjectInstanceIDOffset + m_ScoringCardNumber );
		m_ownedCard = go.GetComponent<TwilightCard>();

		if (m_ownedCard != null)
		{
			m_ownedCard.MakeFacedown(false);
		}

		if( m_cardLocator != null )
		{
			m_cardLocator.PlaceAnimateObject( go.GetComponent<AnimateObject>(), true, false, false );
		}

		go.SetActive( true );
	}

	/// <summary>
	/// Maps a score state to a localization key for UILocalizedText; any value other than control,
	/// domination or not-controlled falls through to the no-presence key.
	/// </summary>
	private string GetRegionString( int playerState )
	{
		if( playerState == (int)GameData.EScoreState.ESCORESTATE__CONTROL )
		{
			return "${Key_Control}";
		}

		if( playerState == (int)GameData.EScoreState.ESCORESTATE__DOMINATION )
		{
			return "${Panel_ScoringRegion_Domination}";
		}

		if( playerState == (int)GameData.EScoreState.ESCORESTATE__NOT_CONTROLED )
		{
			return "${Panel_ScoringRegion_Presence}";
		}

		return "${Key_NoPresence}";
	}

	/// <summary>
	/// Reads the native score state for a region or card, fills both panels, stores the net point
	/// change, and returns 0 for no winner, 1 when the track would reach -20 or below, and 2 when
	/// it would reach 20 or above.
	/// </summary>
	private int UpdateRegionData( int regionIndex, int scoreCardNumber )
    {
		int winner = 0;
		byte[] buffer = new byte[k_maxDataSize];
		// The buffer is pinned so the garbage collector cannot move it while native code writes
		// through the raw pointer. Marshal.PtrToStructure copies the data into a managed struct,
		// and only after that is the handle freed.
		GCHandle pinnedArray = GCHandle.Alloc( buffer, GCHandleType.Pinned );
		IntPtr ptr = pinnedArray.AddrOfPinnedObject();
		TwilightLib.GetGameRegionScoreState( regionIndex, scoreCardNumber, ptr, k_maxDataSize );

		GameData.GameRegionScoreState scoreRegionState = (GameData.GameRegionScoreState)Marshal.PtrToStructure( ptr, typeof(GameData.GameRegionScoreState));
		pinnedArray.Free();
		// The native result overrides both the scoring card number and the region index, so
		// callers that pass 0 for either still get the actual values.
		m_ScoringCardNumber = (ushort)scoreRegionState.score_card_number;
		regionIndex = scoreRegionState.score_region_index;

		string name = TwilightCardDefinitions.GetCardName( m_ScoringCardNumber ).ToUpper();
		// Remove(index) drops the suffix and everything after it; for example "X - ALLIED BERLIN"
		// becomes "X".
		int index = name.IndexOf(" - ALLIED BERLIN");
		if (index != -1)
		{
			name = name.Remove(index);
		}

		// remove the `*` char from the card name
		name = name.Replace( "*", "" );

		m_leftText.text = name;
		string spaceString = " ";
		int letterCount = name.Length;
		// Each pass inserts a space right after the i-th original letter at position 2i+1. For
		// "ASIA" the steps give "A SIA", "A S IA", "A S I A" and finally "A S I A " with a
		// trailing space.
		for (int i = 0; i < letterCount; ++i)
		{
			name = name.Insert(2 *i + 1, spaceString);
		}
		m_titleText.text = name;

		// Adjacency rows are shown only for region indices 1, 2, 5 and 8 and hidden for all
		// others.
		if (regionIndex == 1 || regionIndex == 2 || regionIndex == 5 || regionIndex == 8)
		{
			m_USA_AdjacentBase.SetActive(true);
			m_USSR_AdjacentBase.SetActive(true);
		}
		else
		{
			m_USA_AdjacentBase.SetActive(false);
			m_USSR_AdjacentBase.SetActive(false);
		}
		// Found by scene path and used only to look up flag sprites by country display name.
		TempCountryManager tcm = GameObject.Find("/TempCountryManager").GetComponent<TempCountryManager>();
		// The loops fill fixed numbers of slots (7 battleground, 18 non-battleground, 6 adjacent),
		// so each flag array must hold at least that many entries. Countries past the slot count
		// get no flag, although the count texts still show the full number.
		for (int i = 0; i < 7; ++i)
		{
			if (i < scoreRegionState.control_battleground_count_usa)
			{
				m_USA_BattlegroundFlags0[i].flagImage.gameObject.SetActive(true);
				string country0 = Country.GetCountryDisplayName(scoreRegionState.control_battleground_list_usa[i]);
				m_USA_BattlegroundFlags0[i].flagImage.sprite = tcm.GetFlag(country0);
				m_USA_BattlegroundFlags0[i].tooltip.m_tooltipText = country0;
			}
			else
			{
				m_USA_BattlegroundFlags0[i].flagImage.gameObject.SetActive(false);
			}
		}
		for (int i = 0; i < 18; ++i)
		{
			if (i < scoreRegionState.control_nonbattleground_count_usa)
			{
				m_USA_NonBattlegroundFlags0[i].flagImage.gameObject.SetActive(true);
				string country1 = Country.GetCountryDisplayName(scoreRegionState.control_nonbattleground_list_usa[i]);
				m_USA_NonBattlegroundFlags0[i].flagImage.sprite = tcm.GetFlag(country1);
				m_USA_NonBattlegroundFlags0[i].tooltip.m_tooltipText = country1;
			}
			else
			{
				m_USA_NonBattlegroundFlags0[i].flagImage.gameObject.SetActive(false);
			}
		}
		for (int i = 0; i < 6; ++i)
		{
			if (i < scoreRegionState.control_adjacent_to_enemy_count_usa)
			{
				m_USA_AdjacentFlags0[i].flagImage.gameObject.SetActive(true);
				string country2 = Country.GetCountryDisplayName(scoreRegionState.control_adjacent_to_enemy_list_usa[i]);
				m_USA_AdjacentFlags0[i].flagImage.sprite = tcm.GetFlag(country2);
				m_USA_AdjacentFlags0[i].tooltip.m_tooltipText = country2;
			}
			else
			{
				m_USA_AdjacentFlags0[i].flagImage.gameObject.SetActive(false);
			}
		}
		m_USA_BattlegroundText.text = scoreRegionState.control_battleground_count_usa.ToString();
		m_USA_NonBattlegroundText.text = scoreRegionState.control_nonbattleground_count_usa.ToString();
        m_USA_AdjacentText.text = scoreRegionState.control_adjacent_to_enemy_count_usa.ToString();
        m_USA_RegionText.KeyText = GetRegionString( scoreRegionState.player_score_state_usa );
        m_USA_FinalText.text = scoreRegionState.region_victory_points_usa.ToString();
        // Shown only for region 1 when the side's state points reach 100 or more. The base below
        // is hidden in that case and for region 7.
        m_USA_EuropeWin.SetActive(regionIndex == 1 && scoreRegionState.player_state_victory_points_usa >= 100);
        m_USA_PDC_Base.SetActive(regionIndex != 7 && !m_USA_EuropeWin.activeSelf);
        // Region 7 counts 2 per battleground and also counts non-battlegrounds; for example 3
        // battlegrounds and 4 others show "6" and "4". Other regions show 1 per battleground and 0
        // for non-battlegrounds.
        m_USA_BattlegroundVPText.text = (((regionIndex == 7) ? 2 : 1) * scoreRegionState.control_battleground_count_usa).ToString();
        m_USA_NonBattlegroundVPText.text = ((regionIndex == 7) ? scoreRegionState.control_nonbattleground_count_usa : 0).ToString();
        m_USA_AdjacentVPText.text = scoreRegionState.control_adjacent_to_enemy_count_usa.ToString();
        m_USA_RegionVPText.text = scoreRegionState.player_state_victory_points_usa.ToString();

		for (int i = 0; i < 7; ++i)
		{
			if (i < scoreRegionState.control_battleground_count_ussr)
			{
				m_USSR_BattlegroundFlags0[i].flagImage.gameObject.SetActive(true);
				string country3 = Country.GetCountryDisplayName(scoreRegionState.control_battleground_list_ussr[i]);
				m_USSR_BattlegroundFlags0[i].flagImage.sprite = tcm.GetFlag(country3);
				m_USSR_BattlegroundFlags0[i].tooltip.m_tooltipText = country3;
			}
			else
			{
				m_USSR_BattlegroundFlags0[i].flagImage.gameObject.SetActive(false);
			}
		}
		for (int i = 0; i < 18; ++i)
		{
			if (i < scoreRegionState.control_nonbattleground_count_ussr)
			{
				m_USSR_NonBattlegroundFlags0[i].flagImage.gameObject.SetActive(true);
				string country4 = Country.GetCountryDisplayName(scoreRegionState.control_nonbattleground_list_ussr[i]);
				m_USSR_NonBattlegroundFlags0[i].flagImage.sprite = tcm.GetFlag(country4);
				m_USSR_NonBattlegroundFlags0[i].tooltip.m_tooltipText = country4;
			}
			else
			{
				m_USSR_NonBattlegroundFlags0[i].flagImage.gameObject.SetActive(false);
			}
		}
		for (int i = 0; i < 6; ++i)
		{
			if (i < scoreRegionState.control_adjacent_to_enemy_count_ussr)
			{
				m_USSR_AdjacentFlags0[i].flagImage.gameObject.SetActive(true);
				string country5 = Country.GetCountryDisplayName(scoreRegionState.control_adjacent_to_enemy_list_ussr[i]);
				m_USSR_AdjacentFlags0[i].flagImage.sprite = tcm.GetFlag(country5);
				m_USSR_AdjacentFlags0[i].tooltip.m_tooltipText = country5;
			}
			else
			{
				m_USSR_AdjacentFlags0[i].flagImage.gameObject.SetActive(false);
			}
		}

		m_USSR_BattlegroundText.text = scoreRegionState.control_battleground_count_ussr.ToString();
		m_USSR_NonBattlegroundText.text = scoreRegionState.control_nonbattleground_count_ussr.ToString();
        m_USSR_AdjacentText.text = scoreRegionState.control_adjacent_to_enemy_count_ussr.ToString();
		m_USSR_RegionText.KeyText = GetRegionString( scoreRegionState.player_score_state_ussr );
        // For region 1, a USSR control state shows "WIN" here in place of the USSR region point
        // total.
        m_USSR_FinalText.text = (regionIndex == 1 && scoreRegionState.player_score_state_ussr == (int)GameData.EScoreState.ESCORESTATE__CONTROL) ? "WIN" : scoreRegionState.region_victory_points_ussr.ToString();
        m_USSR_EuropeWin.SetActive(regionIndex == 1 && scoreRegionState.player_state_victory_points_ussr >= 100);
        m_USSR_PDC_Base.SetActive(regionIndex != 7 && !m_USSR_EuropeWin.activeSelf);
        m_USSR_BattlegroundVPText.text = (((regionIndex == 7) ? 2 : 1) * scoreRegionState.control_battleground_count_ussr).ToString();
        m_USSR_NonBattlegroundVPText.text = ((regionIndex == 7) ? scoreRegionState.control_nonbattleground_count_ussr : 0).ToString();
        m_USSR_AdjacentVPText.text = scoreRegionState.control_adjacent_to_enemy_count_ussr.ToString();
        m_USSR_RegionVPText.text = scoreRegionState.player_state_victory_points_ussr.ToString();
        // Positive values favour the US side. For example US 5 and USSR 8 give -3, and with a
        // current track of -18 the new index is -21, which reaches -20, so the USSR winner case
        // (1) is chosen.
        int next_vp_track_delta = scoreRegionState.region_victory_points_usa - scoreRegionState.region_victory_points_ussr;
        int vp_track_index = m_ts.m_GameWorld.m_VPTrack + next_vp_track_delta;
        if (vp_track_index <= -20)
        {
			m_winner.SetActive(true);
            winner = 1;
        }
        else if (vp_track_index >= 20)
        {
 			m_winner.SetActive(true);
            winner = 2;
        }
        else
        {
			m_winner.SetActive(false);
        }
        // Only the base for the side that gains is shown, and neither is shown when the change is
        // zero. Beyond ±100 the text reads "WIN"; otherwise it is the magnitude with at least two
        // digits, so -3 shows "03" on the USSR base.
        if (next_vp_track_delta > 0)
        {
			m_finalVP_Base_USA.SetActive(true);
			m_finalVP_Base_USSR.SetActive(false);
            if (next_vp_track_delta > 100)
            {
                m_finalVP_Text_USA.text = "WIN";
            }
            else
            {
                m_finalVP_Text_USA.text = next_vp_track_delta.ToString("D2");
            }
        }
        else if (next_vp_track_delta < 0)
        {
			m_finalVP_Base_USSR.SetActive(true);
			m_finalVP_Base_USA.SetActive(false);
            if (next_vp_track_delta < -100)
            {
                m_finalVP_Text_USSR.text = "WIN";
            }
            else
            {
                m_finalVP_Text_USSR.text = (next_vp_track_delta * -1).ToString("D2");
            }
        }
        else
        {
			m_finalVP_Base_USA.SetActive(false);
			m_finalVP_Base_USSR.SetActive(false);
        }
		// Kept for OnActionButtonCheck or OnActionButtonCommit to animate, unless
		// UpdateDisplayNoCard clears it.
		m_ResultVictoryPoints = next_vp_track_delta;

		return winner;
	}

	/// <summary>
	/// Destroys only the temporary card this popup created; a card passed in through UpdateDisplay
	/// is not affected. DestroyImmediate removes the object at once rather than at the end of the
	/// frame.
	/// </summary>
	public void ReturnCard(bool bPlaceInHand)
	{
		// destroy the card we created
		if (m_ownedCard != null)
		{
			GameObject.DestroyImmediate(m_ownedCard.gameObject);
			m_ownedCard = null;
		}
	}

	/// <summary>
	/// Pops the card's definition off the game world's resolve stack and animates it back to the
	/// local player's hand tray. The reference is cleared even when there is no tray or no
	/// animation manager, so a second call does nothing.
	/// </summary>
	private void ReturnAnimateCard()
	{
		if (m_animateCard != null)
		{
			int cardDefinitionID = m_animateCard.GetComponent<TwilightCard>().DefinitionIndex;

			TwilightStruggle ts = GameObject.Find( "/TwilightStruggle" ).GetComponent<TwilightStruggle>();
			ts.m_GameWorld.PopResolveCard( (ECard) cardDefinitionID );

			AnimationLocator handTray = ts.m_LocalPlayerHandTray;
			if( handTray != null )
			{
				AnimateObject anim = m_animateCard.GetComponent<AnimateObject>(); 
				if( anim != null ) 
				{
					AnimationManager manager = anim.GetAnimationManager();
					if( manager != null )
					{
						manager.StartAnimationToLocator( anim, handTray, 0, null, 0f );
					}
				}
			}
			m_animateCard = null;
		}
	}

	/// <summary>
	/// Animates the passed-in card to the resolving-cards tray without popping it from the resolve
	/// stack, then drops the reference so it is moved only once.
	/// </summary>
	private void ResolveAnimateCard()
	{
		if (m_animateCard != null)
		{
			TwilightStruggle ts = GameObject.Find( "/TwilightStruggle" ).GetComponent<TwilightStruggle>();

			AnimationLocator resolveCard = ts.m_ResolvingCardsTray;
			if( resolveCard != null )
			{
				AnimateObject anim = m_animateCard.GetComponent<AnimateObject>(); 
				if( anim != null ) 
				{
					AnimationManager manager = anim.GetAnimationManager();
					if( manager != null )
					{
						manager.StartAnimationToLocator( anim, resolveCard, 0, null, 0f );
					}
				}
			}
			m_animateCard = null;
		}
	}
}
