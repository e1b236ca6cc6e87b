/*
 * Shows read-only details of one online game and lets the local player delete, accept, join or
 * withdraw from it. The find-game screen calls SetGameData with the game record before pushing
 * this scene. OnEnterMenu then fills the labels, toggles and avatars from that record. It also
 * sets the right-hand button text from ownership, invite status and whether seat two is filled.
 * OnJoinGameButtonPressed checks the purchase wrapper's scenario and card flags, then calls
 * TwilightLib directly or opens a confirm popup. Each request is followed by a return to the
 * online lobby without waiting for a reply. A minimum-display coroutine and a deferred join-reply
 * flag follow the same pattern as the find-game screen.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UI_OnlineJoinViewGame : UI_NetworkBase, INotifyParentMenu
{
	/// <summary>
	/// Side markers for one player column. UpdateSidesLabel turns on exactly one of the four for
	/// the FIXED, RANDOM and BID methods and leaves them untouched for any other value.
	/// </summary>
	[Serializable]
	public struct PlayerNodes
	{
		public GameObject avatarUS;
		public GameObject avatarUSSR;
		public GameObject avatarBid;
		public GameObject avatarRandom;
	}
	
	/// <summary>
	/// These toggles are display-only: OnEnterMenu makes them non-interactive and OnGameTypeChanged
	/// sets them from bits of useOptionalCards.
	/// </summary>
	public Toggle m_optionalCards = null;
	public Toggle m_promoPackOne = null;
	public Toggle m_promoPackTwo = null;
	public Toggle m_alternateSpaceRace = null;
	public AutoTypeTMP m_timerValueText;
	public AutoTypeTMP m_SidesLabel;
	
	public TMP_Text m_player1Name;
	public TMP_Text m_player2Name;
	
	public Avatar_UI m_player1Avatar;
	public Avatar_UI m_player2Avatar;
	
	public PlayerNodes m_player1Nodes;
	public PlayerNodes m_player2Nodes;
	
	public GameObject m_messagePopup;
	public GameObject m_messagePopupCancelButton;
	
	public TMP_Text m_messagePopupTitle;
	public TMP_Text m_messagePopupText;
	
	public float m_minDialogDisplayTime = 1.5f;
	
	public TMP_Text m_AdditionalInfluenceLabelUSA;
	public TMP_Text m_AdditionalInfluenceLabelUSSR;
	
	public AutoTypeTMP m_GameTypeText;
	public TMP_Text m_GameTypePopupText;
	
	public GameObject m_additionalInfluenceBaseUSA;
	public GameObject m_additionalInfluenceBaseUSSR;
	
	public UIP_ProfilePopup m_profilePopup;
	
	public AutoTypeTMP m_RightButtonText;
	
	public GameObject m_confirmPopup;
	public TMP_Text m_confirmPopupText;
		
	public TMP_Text	m_userNameLabel;
	public TMP_Text	m_userRatingLabel;
	
	private Coroutine 	m_delayCoroutine = null;
	/// <summary>
	/// Holds an EChooseSidesMethod as int. The fixed-side methods collapse to FIXED, so
	/// UpdateSidesLabel only sees FIXED, RANDOM or BID.
	/// </summary>
	private int 		m_ChooseSidesMethod;
	/// <summary>
	/// Reply code stored by NetworkEventCallback from Event_JoinGameReply until the minimum display
	/// time has passed.
	/// </summary>
	private int 		m_createGameReplyData;
	private bool 		m_bMinDialogDisplayTimeReached = false;
	private bool 		m_bProcessCreateGameReply = false;
	/// <summary>
	/// Copy of the game record from SetGameData; every display method reads from it.
	/// </summary>
	private ShortSaveStruct m_gameData;
	private bool 		m_bIsPlayerOwner;
	private bool 		m_bIsPlayerInvited;
	/// <summary>
	/// User IDs behind the left and right columns, set by OnChooseSideButtonPressed for
	/// OnPlayerPressed; zero or below means an empty seat.
	/// </summary>
	private int 		m_playerL_ID;
	private int 		m_playerR_ID;


	private InAppPurchaseWrapper m_InAppPurchase = null;

	// Use this for initialization
	void Start () 
	{
		if( m_InAppPurchase == null )
		{
			GameObject iap_mgr = GameObject.Find( "/InAppPurchase Manager" );
			if( iap_mgr != null )
			{
				m_InAppPurchase = iap_mgr.GetComponent< InAppPurchaseWrapper >();
			}
		}
	}

	
	public void OnEnterMenu()
	{
		// Priority is owner, then invitee. Otherwise the text depends on seat two: empty offers
		// joining, filled offers leaving.
		if( m_bIsPlayerOwner == true )
		{
			m_RightButtonText.SetMessage( "DELETE GAME" );
		}
		else if( m_bIsPlayerInvited == true )
		{
			m_RightButtonText.SetMessage( "ACCEPT INVITE" );
		}
		else
		{
			if( m_gameData.player2ID <= 0 )
			{
				m_RightButtonText.SetMessage( "JOIN GAME" );
			}
			else
			{
				m_RightButtonText.SetMessage( "LEAVE GAME" );
			}
		}

		// Sides are set after game type and timer; UpdateSidesLabel already refreshes the
		// influence labels, so the next call repeats that work.
		OnGameTypeChanged();
		
		UpdateTimerLabel();
		OnChooseSideButtonPressed();
		OnAdditionalInfluenceChanged();
		
		if( m_optionalCards != null )
		{
			m_optionalCards.interactable = false;
		}
		if( m_promoPackOne != null )
		{
			m_promoPackOne.interactable = false;
		}
		if( m_promoPackTwo != null )
		{
			m_promoPackTwo.interactable = false;
		}
		if( m_alternateSpaceRace != null )
		{
			m_alternateSpaceRace.interactable = false;
		}

		
		// Clears the timer handle and any deferred reply flag left from an earlier visit.
		m_delayCoroutine = null;
		
		m_bMinDialogDisplayTimeReached = false;
		m_bProcessCreateGameReply = false;
		
		m_userNameLabel.text  = m_localPlayerProfile.displayName;
		m_userRatingLabel.text  = m_localPlayerProfile.userGameTypeStats_std.userRating.ToString();
	}
	public void OnExitMenu( bool bUnderPopup )
	{
		if( m_delayCoroutine != null )
		{
			StopCoroutine( m_delayCoroutine );
			m_delayCoroutine = null;
		}
	}
	public void SetGameData( ShortSaveStruct data, bool bIsPlayerInvited )
	{
		m_gameData = data;
		// Ownership means the record's first player ID matches the local user's ID.
		m_bIsPlayerOwner = (data.player1ID == UI_NetworkBase.m_localPlayerProfile.userID);
		m_bIsPlayerInvited = bIsPlayerInvited;
	}
	
	public void OnConfirmPopupCancelPressed()
	{
		m_confirmPopup.SetActive( false );
	}
	public void OnConfirmPopupConfirmPressed()
	{
		m_confirmPopup.SetActive( false );
		// The owner deletes the game and anyone else withdraws. Both go straight back to the lobby
		// without waiting for a network reply.
		if( m_bIsPlayerOwner == true )
		{
			TwilightLib.NetworkDeleteGame( (uint)m_gameData.gameID );
			ScreenManager.instance.GoToScene( ScreenManager.SceneNameRefs.OnlineLobby, "GameDetails_DeleteGame" );
		}
		else
		{
			TwilightLib.NetworkWithdrawFromGame( (uint)m_gameData.gameID );
			ScreenManager.instance.GoToScene( ScreenManager.SceneNameRefs.OnlineLobby, "GameDetails_WithdrawGame" );
		}
	}
	
	
	public void SetPlayerSlotsSwapped( bool  bSwapped )
	{
	}

	public void OnGameTypeChanged()
	{
		if( m_optionalCards != null )
		{
			// Each toggle reads one bit. For example, 0x6 turns on both promo packs and leaves
			// optional cards and the alternate space race off.
			m_optionalCards.isOn = ( m_gameData.useOptionalCards & 0x1 ) != 0;
			Debug.Log( "View Game Data, useOptionalCards = " + m_optionalCards.isOn.ToString() );
		}
		if( m_promoPackOne != null )
		{
			m_promoPackOne.isOn = ( m_gameData.useOptionalCards & 0x2 ) != 0;
			Debug.Log( "View Game Data, promoPackOne = " + m_promoPackOne.isOn.ToString() );
		}
		if( m_promoPackTwo != null )
		{
			m_promoPackTwo.isOn = ( m_gameData.useOptionalCards & 0x4 ) != 0;
			Debug.Log( "View Game Data, promoPackTwo = " + m_promoPackTwo.isOn.ToString() );
		}
		if( m_alternateSpaceRace != null )
		{
			m_alternateSpaceRace.isOn = ( m_gameData.useOptionalCards & 0x8 ) != 0;
			Debug.Log( "View Game Data, alternateSpaceRace = " + m_alternateSpaceRace.isOn.ToString() );
		}
		
		// Scenario values outside 1–3, including 0, display as the standard game.
		if( m_gameData.scenario == 1 )
		{
			m_GameTypeText.SetMessage( "Chinese Civil War" );
		}
		else if( m_gameData.scenario == 2 )
		{
			m_GameTypeText.SetMessage( "Late War" );
		}
		else if( m_gameData.scenario == 3 )
		{
			m_GameTypeText.SetMessage( "Turn Zero" );
		}
		else
		{
			m_GameTypeText.SetMessage( "Standard Game" );
		}
	}
	
	public void OnAdditionalInfluenceChanged()
	{
		// One signed value carries both sides' bonus: positive goes to USA, negative to USSR. For
		// example, -2 gives USA "+0" with its base hidden and USSR "+2" with its base shown.
		int additionalInfluence = m_gameData.additionalInfluence;
		int USSRAdditionalInfluence = additionalInfluence * -1;
		m_AdditionalInfluenceLabelUSA.text = "+" + Math.Max( additionalInfluence, 0 ).ToString();
		m_AdditionalInfluenceLabelUSSR.text = "+" + Math.Max( USSRAdditionalInfluence, 0 ).ToString();

		m_additionalInfluenceBaseUSA.SetActive( additionalInfluence > 0 );
		m_additionalInfluenceBaseUSSR.SetActive( USSRAdditionalInfluence > 0 );
	}
	public void FriendInviteDropped( UI_DragSource src, UI_DropTarget target  )
	{
	}
	
	public void Notified( PopupNotificationType type, string childPopupName, System.Object data = null  )
	{
		if( type == PopupNotificationType.PopupOpened )
		{
		}
		else if( type == PopupNotificationType.PopupData )
		{
		}
		else if( type == PopupNotificationType.PopupClosedConfirm )
		{
		}
		else if( type == PopupNotificationType.PopupClosedCancel )
		{
		}
	}
	
	public void OnClearInviteButtonPressed()
	{
	}
	public void OnTimerButtonPressed()
	{

	}
	public void OnChooseSideButtonPressed()
	{
		// BID, RANDOM and CREATORUS keep the stored seat order. Any other fixed method puts player
		// two's name, avatar and ID in the left column. In every case the left column uses a
		// player's Avatar1 field and the right column Avatar0.
		EChooseSidesMethod sideMethod = (EChooseSidesMethod)m_gameData.chooseSidesMethod;
		if( sideMethod == EChooseSidesMethod.BID )
		{
			m_player1Name.text = m_gameData.player1Name;
			m_player2Name.text = m_gameData.player2Name;

			m_player1Avatar.SetAvatar( m_gameData.player1Avatar1 );
			m_player2Avatar.SetAvatar( m_gameData.player2Avatar0 );

			m_SidesLabel.SetMessage( "Bid for Sides" );
			m_ChooseSidesMethod = (int)EChooseSidesMethod.BID;
			
			m_playerL_ID = m_gameData.player1ID;
			m_playerR_ID = m_gameData.player2ID;
		}
		else if( sideMethod == EChooseSidesMethod.RANDOM )
		{
			m_player1Name.text = m_gameData.player1Name;
			m_player2Name.text = m_gameData.player2Name;
			
			m_player1Avatar.SetAvatar( m_gameData.player1Avatar1 );
			m_player2Avatar.SetAvatar( m_gameData.player2Avatar0 );
			
			m_SidesLabel.SetMessage( "Random Sides" );
			m_ChooseSidesMethod = (int)EChooseSidesMethod.RANDOM;
			
			m_playerL_ID = m_gameData.player1ID;
			m_playerR_ID = m_gameData.player2ID;
		}
		else
		{
			if( sideMethod == EChooseSidesMethod.CREATORUS )
			{
				m_player1Name.text = m_gameData.player1Name;
				m_player2Name.text = m_gameData.player2Name;
			
				m_player1Avatar.SetAvatar( m_gameData.player1Avatar1 );
				m_player2Avatar.SetAvatar( m_gameData.player2Avatar0 );
				m_playerL_ID = m_gameData.player1ID;
				m_playerR_ID = m_gameData.player2ID;
			}
			else
			{
				m_player1Name.text = m_gameData.player2Name;
				m_player2Name.text = m_gameData.player1Name;

				m_player1Avatar.SetAvatar( m_gameData.player2Avatar1 );
				m_player2Avatar.SetAvatar( m_gameData.player1Avatar0 );
				m_playerL_ID = m_gameData.player2ID;
				m_playerR_ID = m_gameData.player1ID;
			}
			
			m_SidesLabel.SetMessage( "Fixed Sides" );
			m_ChooseSidesMethod = (int)EChooseSidesMethod.FIXED;
		}

		// An empty name marks an open seat and is shown as "(OPEN)".
		if( String.IsNullOrEmpty( m_player1Name.text ) == true )
		{
			m_player1Name.text = "(OPEN)";
		}
		if( String.IsNullOrEmpty( m_player2Name.text ) == true )
		{
			m_player2Name.text = "(OPEN)";
		}

		UpdateSidesLabel();
	}
	public void OnJoinGameButtonPressed()
	{
		
		// Does nothing at all when the game needs a scenario or card set the player lacks; without
		// a purchase wrapper no check is made.
		if( m_InAppPurchase != null )
		{
			uint scenarioFlag = (1u << m_gameData.scenario);
			if( ( scenarioFlag & m_InAppPurchase.GetAvailableScenarioFlags() ) != scenarioFlag )
			{
				return;
			}

			if( ( m_gameData.useOptionalCards & m_InAppPurchase.GetAvailableAdditionalCardFlags() ) != m_gameData.useOptionalCards )
			{
				return;
			}
		}


		if( m_bIsPlayerOwner == true )
		{
			m_confirmPopup.SetActive( true );
			m_confirmPopupText.text = "Do you want to delete this game?";
		}
		else
		{
			if( m_bIsPlayerInvited == true )
			{
				TwilightLib.NetworkAcceptGameInvite( (uint)m_gameData.gameID );
				ScreenManager.instance.GoToScene( ScreenManager.SceneNameRefs.OnlineLobby, "GameDetails_AcceptInvite" );
			}
			else
			{
				// With seat two empty the player joins at once; otherwise the button acts as
				// withdraw and asks for confirmation first.
				if( m_gameData.player2ID <= 0 )
				{
					TwilightLib.NetworkJoinGame( m_gameData.gameID );
					ScreenManager.instance.GoToScene( ScreenManager.SceneNameRefs.OnlineLobby, "GameDetails_JoinGame" );
				}
				else
				{
					m_confirmPopup.SetActive( true );
					m_confirmPopupText.text = "Are you sure you want\nto withdraw from\nthis game?";
				}
			}
		}
	}
	public void OnPlayerPressed( bool bIsRightPlayer )
	{
		// IDs of zero or below mean an empty seat, so no profile popup opens.
		int playerID = ( bIsRightPlayer == true ) ? m_playerR_ID : m_playerL_ID;
		Debug.Log( "ID Selected: " + playerID.ToString() );
		if( playerID > 0 )
		{
			m_profilePopup.gameObject.SetActive( true );
			m_profilePopup.DisplayPlayerProfile( (uint)playerID );
		}
	}
	public void HandleCreateCanceled()
	{
		// Stopping the timer and clearing the flag keeps a stored reply from being replayed later.
		if( m_delayCoroutine != null )
		{
			StopCoroutine( m_delayCoroutine );
			m_delayCoroutine = null;
		}
		
		m_bMinDialogDisplayTimeReached = false;
		m_bProcessCreateGameReply = false;
	}


	protected override void NetworkStart()
	{
	}	
	protected override void NetworkOnDestroy()
	{
	}
	protected override void NetworkEventCallback( NetworkEvent.EventType eventType, int eventData  )
	{
		base.NetworkEventCallback( eventType, eventData );
		
		if( eventType == NetworkEvent.EventType.Event_JoinGameReply )
		{
			// Replies arriving before the minimum time are stored; only the latest one is kept.
			if( m_bMinDialogDisplayTimeReached == true )
			{
				ProcessJoinGameReply( eventData );
			}
			else
			{
				m_createGameReplyData = eventData;
				m_bProcessCreateGameReply = true;
			}
		}
	}


	
	private void UpdateSidesLabel()
	{
		switch( m_ChooseSidesMethod )
		{
			// FIXED marks the left column as US and the right as USSR, matching the seat order
			// chosen in OnChooseSideButtonPressed.
			case (int)EChooseSidesMethod.FIXED:
			{
				m_player1Nodes.avatarUS.SetActive( true );
				m_player1Nodes.avatarUSSR.SetActive( false );
				m_player1Nodes.avatarBid.SetActive( false );
				m_player1Nodes.avatarRandom.SetActive( false );
				
				m_player2Nodes.avatarUS.SetActive( false );
				m_player2Nodes.avatarUSSR.SetActive( true );
				m_player2Nodes.avatarBid.SetActive( false );
				m_player2Nodes.avatarRandom.SetActive( false );
			}
			break;
			
			case (int)EChooseSidesMethod.RANDOM:
			{
				m_player1Nodes.avatarUS.SetActive( false );
				m_player1Nodes.avatarUSSR.SetActive( false );
				m_player1Nodes.avatarBid.SetActive( false );
				m_player1Nodes.avatarRandom.SetActive( true );
				
				m_player2Nodes.avatarUS.SetActive( false );
				m_player2Nodes.avatarUSSR.SetActive( false );
				m_player2Nodes.avatarBid.SetActive( false );
				m_player2Nodes.avatarRandom.SetActive( true );
			}
			break;
			
			case (int)EChooseSidesMethod.BID:
			{
				m_player1Nodes.avatarUS.SetActive( false );
				m_player1Nodes.avatarUSSR.SetActive( false );
				m_player1Nodes.avatarBid.SetActive( true );
				m_player1Nodes.avatarRandom.SetActive( false );
				
				m_player2Nodes.avatarUS.SetActive( false );
				m_player2Nodes.avatarUSSR.SetActive( false );
				m_player2Nodes.avatarBid.SetActive( true );
				m_player2Nodes.avatarRandom.SetActive( false );
			}
			break;
		}
		
		// Refreshes the influence labels after each side-marker update.
		OnAdditionalInfluenceChanged();
	}
	
	private void UpdateTimerLabel()
	{
		// updateTime is read as seconds and turned into display text by PlayerTimers.
		int timerValueInSeconds = m_gameData.updateTime;
		m_timerValueText.SetMessage( PlayerTimers.GetTimeStringFromSeconds( timerValueInSeconds ) );
	}
	
	private void ProcessJoinGameReply( int eventData )
	{
	}
	
	private IEnumerator ProcessDelayTime( float totalDelayTime )
	{
		float accumulatedTime = 0.0f;
		// Resets the reached flag at start, so any restart makes a reply wait the full time again.
		float previousTime = Time.time;
		m_bMinDialogDisplayTimeReached = false;
			
		while( accumulatedTime < totalDelayTime )
		{
			accumulatedTime += Time.time - previousTime;
			previousTime = Time.time;
			yield return new WaitForEndOfFrame();
		}
		
		m_bMinDialogDisplayTimeReached = true;
		
		// Replays the stored reply once the minimum display time has passed.
		if( m_bProcessCreateGameReply == true )
		{
			ProcessJoinGameReply( m_createGameReplyData );
		}
	}
}
