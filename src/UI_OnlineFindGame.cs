/*
 * Shows the online games the local player can join and handles joining one of them. Entering the
 * menu opens a wait popup, starts a minimum-display-time coroutine and asks the network layer for
 * the game list. Network events arrive in NetworkEventCallback. If an event comes before the
 * coroutine finishes, it is stored in flags and the coroutine replays it, so the popup stays up
 * for at least m_minDialogDisplayTime. The list is rebuilt as UIP_GameSlot instances, filtered by
 * the scenarios and card sets the purchase wrapper reports as available. Clicking a slot opens the
 * details screen or, when none is assigned, a confirm popup that leads to
 * TwilightLib.NetworkJoinGame.
 */
using SmartLocalization;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;

public class UI_OnlineFindGame : UI_NetworkBase
{
	public GameObject m_gameSlotPrefab;
	public Transform m_contentContainer;
	public GameObject m_confirmJoinPopup;
	public GameObject m_noGamesMessage;
	public GameObject m_messagePopup;
	public GameObject m_messagePopupCancelButton;
	public UILocalizedText m_messagePopupTitle;
	public UILocalizedText m_messagePopupText;
	/// <summary>
	/// Minimum seconds the wait popup stays visible; ProcessDelayTime counts elapsed time against
	/// this before list or join results are applied.
	/// </summary>
	public float m_minDialogDisplayTime = 1.5f;
	public AudioSource m_slotSelectedAudio;
	/// <summary>
	/// When assigned, slot clicks open this details screen instead of the local confirm-join popup.
	/// </summary>
	public UI_OnlineJoinViewGame m_joinGameScreen;
		
	public TMP_Text m_userNameLabel;
	public TMP_Text m_userRatingLabel;
	
	/// <summary>
	/// Handle of the most recently started ProcessDelayTime, kept so exit and cancel can stop it.
	/// </summary>
	private Coroutine 	m_delayCoroutine = null;
	/// <summary>
	/// Slot components created by BuildAvailableGameList. The list is only allocated in
	/// OnEnterMenu, so ClearAvailableGameList depends on OnEnterMenu having run first.
	/// </summary>
	private List<UIP_GameSlot> 	m_gameSlots;
	/// <summary>
	/// Slot picked on the confirm-join path; join replies are ignored while this is null.
	/// </summary>
	private UIP_GameSlot m_joinGameSelectSlot = null;
	private int 	m_joinGameReplyData;
	/// <summary>
	/// Set by ProcessDelayTime when the minimum time has passed; network results are applied
	/// immediately only while this is true.
	/// </summary>
	private bool 	m_bMinDialogDisplayTimeReached = false;
	/// <summary>
	/// Marks a join reply (held in m_joinGameReplyData) that arrived too early and must be replayed
	/// by the coroutine.
	/// </summary>
	private bool 	m_bProcessJoinGameReply = false;
	private bool 	m_bBuildAvailableGameList = false;

	/// <summary>
	/// Looked up in Start; while null, every scenario and card set counts as available.
	/// </summary>
	private InAppPurchaseWrapper m_InAppPurchase = null;

	// Use this for initialization
	void Start () 
	{
		if( m_InAppPurchase == null )
		{
			// Absolute hierarchy path, so the manager must be a root object with exactly this name
			// or the lookup yields null.
			GameObject iap_mgr = GameObject.Find( "/InAppPurchase Manager" );
			if( iap_mgr != null )
			{
				m_InAppPurchase = iap_mgr.GetComponent< InAppPurchaseWrapper >();
			}
		}

		if( m_confirmJoinPopup != null )
		{
			m_confirmJoinPopup.SetActive( false );
		}
		
		if( m_messagePopup != null )
		{
			m_messagePopup.SetActive( false );
		}
	}

	public void OnEnterMenu()
	{
		// Resets all per-visit state so results pending from an earlier visit are not replayed.
		m_confirmJoinPopup.SetActive( false );
		m_messagePopup.SetActive( false );
		
		// Only drops the handle; stopping a running coroutine is done in OnExitMenu.
		m_delayCoroutine = null;
		if( m_gameSlots == null )
		{
			m_gameSlots = new List<UIP_GameSlot>();
		}
		
		m_joinGameSelectSlot = null;
		m_bMinDialogDisplayTimeReached = false;
		m_bProcessJoinGameReply = false;
		m_bBuildAvailableGameList = false;
		
		RequestAvailableGameList();
		
		
		m_userNameLabel.text  = m_localPlayerProfile.displayName;
		m_userRatingLabel.text  = m_localPlayerProfile.userGameTypeStats_std.userRating.ToString();
		
	}
	public void OnExitMenu( bool bUnderPopup )
	{
		// Destroys the slot objects so the next entry rebuilds from a fresh server list.
		ClearAvailableGameList();
		
		if( m_delayCoroutine != null )
		{
			StopCoroutine( m_delayCoroutine );
			m_delayCoroutine = null;
		}	
	}

	public void HandleJoinConfirmed()
	{
		// Reuses the message popup as a joining notice with cancel hidden. The request uses the
		// slot chosen in HandleClickOnSlot, so m_joinGameSelectSlot must be set before this is
		// called.
		m_messagePopupTitle.KeyText = "Key_PleaseWait";
		m_messagePopupText.KeyText = "Key_Joining";
		
		m_messagePopup.SetActive( true );
		m_messagePopupCancelButton.SetActive( false );
		
		// Restarting the timer also resets m_bMinDialogDisplayTimeReached, so the reply waits out
		// the full minimum time again.
		m_delayCoroutine = StartCoroutine( ProcessDelayTime( m_minDialogDisplayTime ) );

		TwilightLib.NetworkJoinGame( (int)m_joinGameSelectSlot.GetNetworkGameID() );
	}
	public void HandleJoinCanceled()
	{
		// Stopping the timer keeps a deferred reply from being replayed. The selected slot must be
		// non-null here because its highlight is turned off.
		if( m_delayCoroutine != null )
		{
			StopCoroutine( m_delayCoroutine );
			m_delayCoroutine = null;
		}
		
		m_joinGameSelectSlot.TurnOnSelectedMode( false );
		m_joinGameSelectSlot = null;
		m_bMinDialogDisplayTimeReached = false;
		m_bProcessJoinGameReply = false;
		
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
		
		switch( eventType )
		{
			case NetworkEvent.EventType.Event_AvailableGamesRefreshed:
			{
				// If the popup has been up long enough, the list is built now; otherwise the flag
				// makes the coroutine build it when time runs out.
				if( m_bMinDialogDisplayTimeReached == true )
				{
					m_messagePopup.SetActive( false );
					BuildAvailableGameList();
				}
				else
				{
					m_bBuildAvailableGameList = true;
				}
			}
			break;
			
			case NetworkEvent.EventType.Event_JoinGameReply:
			{
				// Replies arriving with no selected slot, such as after HandleJoinCanceled, are
				// dropped.
				if( m_joinGameSelectSlot != null )
				{
					if( m_bMinDialogDisplayTimeReached == true )
					{
						ProcessJoinGameReply( eventData );
					}
					else
					{
						// Only the latest reply code is kept if several arrive during the wait.
						m_joinGameReplyData = eventData;
						m_bProcessJoinGameReply = true;
					}
				}
			}
			break;
		}
	}
	
	private void RequestAvailableGameList()
	{
		DisplayNoGamesMessage( false );
		
		m_messagePopupTitle.KeyText = "Key_PleaseWait";
		m_messagePopupText.KeyText = "Key_FindGameSearching";
		
		m_messagePopup.SetActive( true );
		m_messagePopupCancelButton.SetActive( false );
		
		m_delayCoroutine = StartCoroutine( ProcessDelayTime( m_minDialogDisplayTime ) );
		
		// The result comes back later as Event_AvailableGamesRefreshed.
		Network.RefreshAvailableGames();
	}
	
	
	private void ClearAvailableGameList()
	{
		for( int i = 0; i < m_gameSlots.Count; ++i )
		{
			Destroy( m_gameSlots[ i ].gameObject );
		}

		m_gameSlots.Clear();
	}
	private void BuildAvailableGameList()
	{
		// On the deferred path the popup is still showing and is hidden here; the direct event
		// path has already hidden it.
		if( m_bBuildAvailableGameList == true )
		{
			m_messagePopup.SetActive( false );
			m_bBuildAvailableGameList = false;
		}
		
		ClearAvailableGameList();
		
		List<ShortSaveStruct> availableList = Network.GetAvailableGameList();
		int availableCount = 0;
		// All bits set, so with no purchase wrapper every scenario and card bit passes the filters
		// below.
		uint availableScenarios = 0xFFFFffff;
		uint availableExtraCards = 0xFFFFffff;
		if( m_InAppPurchase != null )
		{
			availableScenarios = m_InAppPurchase.GetAvailableScenarioFlags();
			availableExtraCards = m_InAppPurchase.GetAvailableAdditionalCardFlags();
		}

		for( int i = 0; i < availableList.Count; ++i )
		{
			ShortSaveStruct data = availableList[ i ];
			// Example: scenario 2 gives flag 0b100, and the game is listed only if bit 2 is set in
			// availableScenarios.
			uint scenarioFlag = (1u << data.scenario);
			if( ( scenarioFlag & availableScenarios ) == scenarioFlag )
			{
				// Every card bit the game uses must be owned. For example, useOptionalCards 0x5
				// with owned 0x1 gives 0x1, not 0x5, so the game is skipped.
				if( ( data.useOptionalCards & availableExtraCards ) == data.useOptionalCards )
				{
					GameObject newGameSlot = Instantiate( m_gameSlotPrefab );
					UIP_GameSlot gameSlotScript = newGameSlot.GetComponent< UIP_GameSlot >();
					
					gameSlotScript.InitializeNetwork( Network.m_Network );
					
					gameSlotScript.SetData( data, UIP_GameSlot.ESlotType.Available );
					gameSlotScript.SetClickListener( HandleClickOnSlot );
					
					newGameSlot.transform.SetParent( m_contentContainer );
					// Scale and z are reset after parenting so the slot sits flat in the container
					// whatever the prefab transform was.
					newGameSlot.transform.localScale = Vector3.one;
					newGameSlot.transform.localPosition = new Vector3( newGameSlot.transform.localPosition.x, newGameSlot.transform.localPosition.y, 0.0f );
					
					m_gameSlots.Add( gameSlotScript );
					++availableCount;
				}
			}
		}

		// Shown when nothing passed the filters, even if the server returned games.
		DisplayNoGamesMessage( availableCount <= 0 );
	}
	
	private void HandleClickOnSlot( UIP_GameSlot slot, UIP_GameSlot.ClickEventType evt )
	{
		if( evt == UIP_GameSlot.ClickEventType.Evt_Click_NetworkJoinGame )
		{
			m_slotSelectedAudio.Play();
			if( m_joinGameScreen != null )
			{
				m_joinGameScreen.SetGameData( slot.GetGameSlotData(), false );
				ScreenManager.instance.PushScene( ScreenManager.SceneNameRefs.ViewAndJoinGame, "FindGame_GameDetails" );
			}
			else
			{
				m_joinGameSelectSlot = slot;
				slot.TurnOnSelectedMode( true );
				DisplayConfirmJoinPopup();
			}
		}
	}	
	private void DisplayConfirmJoinPopup()
	{
		m_confirmJoinPopup.SetActive( true );
	}
	
	private void ProcessJoinGameReply( int eventData )
	{
		// Error replies show the cancel button so the player can dismiss the popup; unknown codes
		// leave the popup unchanged.
		EJoinGameError error = (EJoinGameError)eventData;
		switch( error )
		{
			case EJoinGameError.NETMSG_JOIN_GAME_PENDING:
			{
				m_messagePopupTitle.KeyText = "Key_PleaseWait";
				m_messagePopupText.KeyText = "Key_Joining";
				
				m_messagePopupCancelButton.SetActive( true );
				m_messagePopup.SetActive( true );
			}
			break;
			
			case EJoinGameError.NETMSG_JOIN_GAME_SUCCESS:
			{
				m_bProcessJoinGameReply = false;
				m_messagePopup.SetActive( false );

				ScreenManager.instance.PopScene( "FindGame_JoinSuccess" );
			}
			break;
			
			case EJoinGameError.NETMSG_JOIN_GAME_MISSING:
			{
				m_messagePopupTitle.KeyText = "Key_Error";
				m_messagePopupText.KeyText = "Key_JoinFailNotExist";
				
				m_messagePopupCancelButton.SetActive( true );
				m_messagePopup.SetActive( true );
			}
			break;
			
			case EJoinGameError.NETMSG_JOIN_GAME_FULL:
			{
				m_messagePopupTitle.KeyText = "Key_Error";
				m_messagePopupText.KeyText = "Key_JoinFailFull";
				
				m_messagePopupCancelButton.SetActive( true );
				m_messagePopup.SetActive( true );
			}
			break;
			
			case EJoinGameError.NETMSG_JOIN_GAME_DISCONNECTED:
			{
				m_messagePopupTitle.KeyText = "Key_Error";
				m_messagePopupText.KeyText = "Key_JoinFailConnect";
				
				m_messagePopupCancelButton.SetActive( true );
				m_messagePopup.SetActive( true );
			}
			break;
			
			default:
			break;
		}
	}
	
	private IEnumerator ProcessDelayTime( float totalDelayTime )
	{
		float accumulatedTime = 0.0f;
		// Sums Time.time deltas once per frame until the total is reached; at 60 fps, 1.5 seconds
		// takes about 90 frames.
		float previousTime = Time.time;
		m_bMinDialogDisplayTimeReached = false;
			
		while( accumulatedTime < totalDelayTime )
		{
			accumulatedTime += Time.time - previousTime;
			previousTime = Time.time;
			yield return new WaitForEndOfFrame();
		}
		
		m_bMinDialogDisplayTimeReached = true;
		
		// Replays results that arrived during the wait, the join reply first and the game list
		// second.
		if( m_bProcessJoinGameReply == true )
		{
			ProcessJoinGameReply( m_joinGameReplyData );
		}
		
		if( m_bBuildAvailableGameList == true )
		{
			BuildAvailableGameList();
		}
	}
	
	private void DisplayNoGamesMessage( bool bDisplay )
	{
		m_noGamesMessage.SetActive( bDisplay );
	}
}
