/*
 * Shows a turn by turn history: the cards each side played in a chosen turn, the current turn, the
 * deck pile counts and both player names. Setup must run first; it stores the game object and
 * creates the nine-slot arrays of card objects that DisplayTurn fills and ClearCards destroys.
 * UpdateDisplay jumps to the game's current turn and refreshes the counts, while ChangeTurnDisplay
 * shows any other turn. m_currentTurn records which turn the shown cards belong to, so a repeated
 * request for the same turn does nothing. Closing resets that record and destroys the cards.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Runtime.InteropServices;

using TMPro;

public class DetailsPopup_TurnTrack : Popup_Base {
	
	public const int k_maxDataSize = 256;

	public AnimationLocator[] m_cardLocatorListUSSR;
	public AnimationLocator[] m_cardLocatorListUSA;

	public CanvasGroup m_USAAction7;
	public CanvasGroup m_USAAction8;
	public CanvasGroup m_USSRAction7;
	public CanvasGroup m_USSRAction8;

	/// <summary>
	/// Alpha applied to a side's action 7 or 8 marker when that side had fewer rounds than the
	/// marker's number in the viewed turn.
	/// </summary>
	public float m_actionAlpha;

	/// <summary>
	/// Index i stands for turn i + 1 in both highlight arrays.
	/// </summary>
	public GameObject[] m_currentTurnHighlights;
	public GameObject[] m_selectedTurnHighlights;

	public Text m_playerNameUSSR;
	public Text m_playerNameUSA;
	public TextMeshProUGUI m_currentTurnText;
	public TextMeshProUGUI m_viewingTurnText;
	public TextMeshProUGUI m_drawPileCountText;
	public TextMeshProUGUI m_discardPileCountText;
	public TextMeshProUGUI m_removedPileCountText;

	[SerializeField]
	private GameObject m_ActionButton_Check;


	/// <summary>
	/// Turn whose cards are on screen; -1 means none, which forces the next DisplayTurn to rebuild.
	/// </summary>
	private int m_currentTurn = -1;

	private GameObject[] m_playedCardsUSA;
	private GameObject[] m_playedCardsUSSR;

	private TwilightStruggle m_TS;


	public override void ActivatePopup() {
		UpdateDisplay();
		ShowPopupButtons();
		SetActive( true );
	}

	public override void DismissPopup() {
		HidePopupButtons();
		SetActive( false );
	}

	public void HidePopupButtons()
	{
		if( m_ActionButton_Check != null ) m_ActionButton_Check.SetActive( false );
	}
	
	public void ShowPopupButtons()
	{
		if( m_ActionButton_Check != null ) m_ActionButton_Check.SetActive( true );
	}
	
	public override void OnActionButtonCheck()
	{
		m_PopupManager.SetPopup(EPopups.NONE);
	}



	/// <summary>
	/// Must be called before ActivatePopup or any display method, because they all read m_TS and
	/// the card arrays. The nine slots per side match the nine entries that DisplayTurn reads for
	/// each turn.
	/// </summary>
	public void Setup( TwilightStruggle ts ) {
		m_TS = ts;	
		m_playedCardsUSA = new GameObject[9];
		m_playedCardsUSSR = new GameObject[9];

		for ( int i = 0; i < 9; i++ ) {
			m_playedCardsUSA[ i ] = null;
			m_playedCardsUSSR[ i ] = null;
		}
		SetActive( false );
	}

	public void SetActive( bool bActive ) {
		// Closing clears the viewed turn and destroys the shown cards before the object is
		// disabled.
		if ( !bActive ) {
			m_currentTurn = -1;
			ClearCards();
		}
		else
		{
			GCHandle gch;
			
			// allocate byte[] for the  data
			byte[] buffer = new byte[512];
			
			// pin the managed buffer that the  object will be marshalled into. 
			gch = GCHandle.Alloc( buffer, GCHandleType.Pinned );
			IntPtr pData = gch.AddrOfPinnedObject( );

			// Player A Display
			if(m_TS.m_GameWorld.m_PlayerID[(int)EPlayer.RUSSIA] != -1)
			{
				TwilightLib.GetGamePlayerInfo(m_TS.m_GameWorld.m_PlayerID[(int)EPlayer.RUSSIA], pData, k_maxDataSize);
				GamePlayerInfo ussrPlayerInfo = (GamePlayerInfo) Marshal.PtrToStructure( pData, typeof(GamePlayerInfo) );

				m_playerNameUSSR.text = ussrPlayerInfo.displayName; 
			}


			// Player B Display
			if(m_TS.m_GameWorld.m_PlayerID[(int)EPlayer.US] != -1)
			{
				TwilightLib.GetGamePlayerInfo(m_TS.m_GameWorld.m_PlayerID[(int)EPlayer.US], pData, k_maxDataSize);
				GamePlayerInfo usaPlayerInfo = (GamePlayerInfo) Marshal.PtrToStructure( pData, typeof(GamePlayerInfo) );
				m_playerNameUSA.text = usaPlayerInfo.displayName;

			}

			// free gc handle
			gch.Free();
		}
		gameObject.SetActive( bActive );
	}

	public void UpdateDisplay() {
		// Resetting first makes DisplayTurn rebuild even if the same turn is already shown.
		m_currentTurn = -1;

		m_TS.m_musicHandler.PlaySoundEffect(SoundEffects.TurnMenu );

		// Turn 0 is shown as turn 1. Example: turn 7 lights highlight index 6 and shows the text
		// "07".
		int currentDisplayedTurn = m_TS.m_GameWorld.m_Turn;
		if (currentDisplayedTurn == 0) {
			currentDisplayedTurn = 1;
		}

		for ( int i = 0; i < m_currentTurnHighlights.Length; i++ ) {
			m_currentTurnHighlights[i].SetActive( (i + 1) == currentDisplayedTurn );
		}

		if ( m_currentTurnText != null )
		{
			m_currentTurnText.text = currentDisplayedTurn.ToString().PadLeft( 2, '0' );
		}

		DisplayTurn(currentDisplayedTurn, true);

		GCHandle gch;
		GameData.GameDeckCounts deckCounts;
		
		// allocate byte[] for the  data
		byte[] buffer = new byte[k_maxDataSize];
		
		// pin the managed buffer that the  object will be marshalled into. 
		gch = GCHandle.Alloc( buffer, GCHandleType.Pinned );
		IntPtr pData = gch.AddrOfPinnedObject( );

		TwilightLib.GetGameDeckCounts( pData, k_maxDataSize );
		deckCounts = (GameData.GameDeckCounts) Marshal.PtrToStructure( pData, typeof(GameData.GameDeckCounts) );

		if ( m_drawPileCountText != null )
		{
			m_drawPileCountText.text = deckCounts.draw_pile_count.ToString();
		}
		
		if ( m_discardPileCountText != null )
		{
			m_discardPileCountText.text = deckCounts.discard_pile_count.ToString();
		}

		if ( m_removedPileCountText != null )
		{
			m_removedPileCountText.text = deckCounts.removed_pile_count.ToString();
		}

		// free gc handle
		gch.Free();
	}

	/// <summary>
	/// Asking for the turn already on screen does nothing, because DisplayTurn returns early.
	/// </summary>
	public void ChangeTurnDisplay(int turnNumber) {
		DisplayTurn( turnNumber, m_TS.m_GameWorld.m_Turn == turnNumber );
	}

	void DisplayTurn(int turnNumber, bool isCurrentTurn) {
		//Don't redisplay for the same turn - makes swiping logic easier
		if ( m_currentTurn == turnNumber ) {
			return;
		}

		//If it was some other number, clear the old cards
		ClearCards();

		//Highlight the correct turn button
		for ( int i = 0; i < m_selectedTurnHighlights.Length; i++ ) {
			m_selectedTurnHighlights[i].SetActive( (i + 1) == turnNumber );
		}

		if ( m_viewingTurnText != null )
		{
			m_viewingTurnText.text = turnNumber.ToString().PadLeft( 2, '0' );
		}

		//Grab the present cards!
		GCHandle gch;
		GameData.GameTurnPlayedCards turnPlayedCards;
		
		// allocate byte[] for the  data
		byte[] buffer = new byte[k_maxDataSize];
		
		// pin the managed buffer that the  object will be marshalled into. 
		gch = GCHandle.Alloc( buffer, GCHandleType.Pinned );
		IntPtr pData = gch.AddrOfPinnedObject( );

		TwilightLib.GetGameTurnPlayedCards( turnNumber, pData, k_maxDataSize );
		turnPlayedCards = (GameData.GameTurnPlayedCards) Marshal.PtrToStructure( pData, typeof(GameData.GameTurnPlayedCards) );

		//Fade out action markers
		if ( turnPlayedCards.action_round_count_usa < 7 ) {
			m_USAAction7.alpha = m_actionAlpha;
		}
		else {
			m_USAAction7.alpha = 1.0f;
		}
		if ( turnPlayedCards.action_round_count_usa < 8 ) {
			m_USAAction8.alpha = m_actionAlpha;
		}
		else {
			m_USAAction8.alpha = 1.0f;
		}
		if ( turnPlayedCards.action_round_count_ussr < 7 ) {
			m_USSRAction7.alpha = m_actionAlpha;
		}
		else {
			m_USSRAction7.alpha = 1.0f;
		}
		if ( turnPlayedCards.action_round_count_ussr < 8 ) {
			m_USSRAction8.alpha = m_actionAlpha;
		}
		else {
			m_USSRAction8.alpha = 1.0f;
		}


		TwilightCardManager cardManager = m_TS.gameObject.GetComponent<TwilightCardManager>();

		// A card id of 0 leaves the slot empty. Any other id becomes a card from
		// CreateTemporaryCard, set with MakeFacedown(false) and placed at the matching locator
		// when one exists. It is stored so ClearCards can destroy it later.
		for ( int i = 0; i < 9; i++ ) {
			if ( turnPlayedCards.played_cards_ussr[i] != 0 ) {
				m_playedCardsUSSR[i] = cardManager.CreateTemporaryCard( turnPlayedCards.played_cards_ussr[i] );
				m_playedCardsUSSR[i].GetComponent<TwilightCard>().MakeFacedown( false );

				if (m_cardLocatorListUSSR[i] != null) {
					m_cardLocatorListUSSR[i].PlaceAnimateObject( m_playedCardsUSSR[i].GetComponent<AnimateObject>(), true, true, false );
				}

				m_playedCardsUSSR[i].SetActive( true ); 
			}
			if ( turnPlayedCards.played_cards_usa[i] != 0 ) {
				m_playedCardsUSA[i] = cardManager.CreateTemporaryCard( turnPlayedCards.played_cards_usa[i] );
				m_playedCardsUSA[i].GetComponent<TwilightCard>().MakeFacedown( false );
				
				if (m_cardLocatorListUSA[i] != null) {
					m_cardLocatorListUSA[i].PlaceAnimateObject( m_playedCardsUSA[i].GetComponent<AnimateObject>(), true, true, false );
				}

				m_playedCardsUSA[i].SetActive( true );
			}
		}



		// free gc handle
		gch.Free();
		// Recorded last, after the cards exist, so the early return in DisplayTurn only matches a
		// fully built turn.
		m_currentTurn = turnNumber;
	}

	/// <summary>
	/// Destroys each created card at once and nulls its slot. Empty slots are skipped, so a second
	/// call does nothing.
	/// </summary>
	void ClearCards() {
		for ( int i = 0; i < 9; i++ ) {
			if ( m_playedCardsUSA[i] != null ) {
				DestroyImmediate( m_playedCardsUSA[i] );
				m_playedCardsUSA[i] = null;
			}
			if ( m_playedCardsUSSR[i] != null ) {
				DestroyImmediate( m_playedCardsUSSR[i] );
				m_playedCardsUSSR[i] = null;
			}
		}
	}
}
