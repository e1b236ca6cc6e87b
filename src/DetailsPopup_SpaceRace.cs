/*
 * Draws the space race track for the local player's game, placing each side's marker and lighting
 * the spaces whose abilities are active. UpdateDisplay reads the local player's space race state
 * from TwilightLib through a pinned buffer. It maps the "current" and "opponent" levels to USA and
 * USSR according to the local player's side. It then picks the standard or alternate track from a
 * game parameter flag and sets every marker object on each slot. Activation refreshes the display,
 * plays a sound and shows the check button, which sets the manager's popup to NONE.
 */
using UnityEngine;
using System;
using System.Runtime.InteropServices;

public class DetailsPopup_SpaceRace : Popup_Base {
	
	public const int k_maxDataSize = 256;

	/// <summary>
	/// One slot on the track: marker objects for each side and for both together, active ability
	/// highlights and ability used indicators. Any of these fields may be left null.
	/// </summary>
	[Serializable]
	public struct SpaceRaceSpace {
		public GameObject USSR;
		public GameObject USA;
		public GameObject Both;
		public GameObject ActiveAbilityUSSR;
		public GameObject ActiveAbilityUSA;
		public GameObject AbilityUsedUSSR;
		public GameObject AbilityUsedUSA;
	}

	[SerializeField]
	private GameObject m_StandardTrack;
	[SerializeField]
	private SpaceRaceSpace[] m_spaceRaceSpaces;

	[SerializeField]
	private GameObject m_AlternateTrack;
	[SerializeField]
	private SpaceRaceSpace[] m_AlternateSpaceRaceSpaces;
	
	[SerializeField]
	private GameObject m_USSR_Display;
	[SerializeField]
	private GameObject m_USA_Display;

	[SerializeField]
	private GameObject m_ActionButton_Check;
	
	/// <summary>
	/// Reads fresh state every time the popup opens, using the scene's TwilightStruggle object.
	/// </summary>
	public override void ActivatePopup() {
		TwilightStruggle ts = GameObject.Find( "/TwilightStruggle" ).GetComponent<TwilightStruggle>();
		UpdateDisplay( ts );

		ts.m_musicHandler.PlaySoundEffect(SoundEffects.SpaceDetails );

		ShowPopupButtons();
		gameObject.SetActive( true );
	}
	
	public override void DismissPopup() {
		HidePopupButtons();
		gameObject.SetActive( false );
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

	
	public void UpdateDisplay( TwilightStruggle ts ) {
		GCHandle gch;
		
		// allocate byte[] for the data
		byte[] dataBuffer = new byte[k_maxDataSize];
		
		// pin the managed buffer that the object will be marshalled into. 
		gch = GCHandle.Alloc( dataBuffer, GCHandleType.Pinned );
		IntPtr pData = gch.AddrOfPinnedObject( );

		int playerIndex = ts.GetLocalPlayerIndex();
		TwilightLib.GetGamePlayerSpaceRaceState(playerIndex, pData, k_maxDataSize);
		GamePlayerSpaceRaceState spaceRaceState = (GamePlayerSpaceRaceState) Marshal.PtrToStructure( pData, typeof(GamePlayerSpaceRaceState) );

		// The state is relative to the local player, so the local player's side decides which
		// level belongs to which superpower.
		bool bIsUSA = ts.m_GameWorld.GetSuperpowerFromPlayerID(playerIndex) == EPlayer.US;
		if( m_USSR_Display != null ) m_USSR_Display.SetActive( !bIsUSA );
		if( m_USA_Display != null ) m_USA_Display.SetActive( bIsUSA );

		int usaSpaceRaceTrack;
		int ussrSpaceRaceTrack;

		if( bIsUSA )
		{
			usaSpaceRaceTrack = spaceRaceState.space_race_current_level;
			ussrSpaceRaceTrack = spaceRaceState.space_race_opponent_level;
		}
		else
		{
			ussrSpaceRaceTrack = spaceRaceState.space_race_current_level;
			usaSpaceRaceTrack = spaceRaceState.space_race_opponent_level;
		}

		// When bit value 8 is set in additionalCardFlags, the alternate track is used. It is the
		// only track that can show ability used markers.
		if ((ts.m_GameWorld.m_GameParameters.additionalCardFlags & 8u) != 0)
		{
			if( m_StandardTrack != null ) m_StandardTrack.SetActive( false );
			if( m_AlternateTrack != null ) m_AlternateTrack.SetActive( true );


			bool[] ussrAbilityUsed = new bool[m_AlternateSpaceRaceSpaces.Length];
			bool[] usaAbilityUsed = new bool[m_AlternateSpaceRaceSpaces.Length];
			for (int i = 0; i < m_AlternateSpaceRaceSpaces.Length; i++)
			{
				ussrAbilityUsed[i] = false;
				usaAbilityUsed[i] = false;
			}

			// Only slot 4 can be marked used, and only when the leading side has reached level 4
			// or higher while the other side is below 4. The side that leads, together with the
			// local player's side, decides whether the player's flag or the opponent's flag is
			// read. Example: local USA at 5 and USSR at 2 set usaAbilityUsed[4] from
			// player_used_coup_reroll. Writing index 4 needs at least five alternate slots.
			if (bIsUSA)
			{
				if (ussrSpaceRaceTrack > usaSpaceRaceTrack)
				{
					if (ussrSpaceRaceTrack >= 4 && usaSpaceRaceTrack < 4)
					{
						ussrAbilityUsed[4] = spaceRaceState.opponent_used_coup_reroll != 0;
					}
				}
				else if(usaSpaceRaceTrack > ussrSpaceRaceTrack)
				{
					if (usaSpaceRaceTrack >= 4 && ussrSpaceRaceTrack < 4)
					{
						usaAbilityUsed[4] = spaceRaceState.player_used_coup_reroll != 0;
					}
				}
			}
			else
			{
				if (ussrSpaceRaceTrack > usaSpaceRaceTrack)
				{
					if (ussrSpaceRaceTrack >= 4 && usaSpaceRaceTrack < 4)
					{
						ussrAbilityUsed[4] = spaceRaceState.player_used_coup_reroll != 0;
					}
				}
				else if(usaSpaceRaceTrack > ussrSpaceRaceTrack)
				{
					if (usaSpaceRaceTrack >= 4 && ussrSpaceRaceTrack < 4)
					{
						usaAbilityUsed[4] = spaceRaceState.opponent_used_coup_reroll != 0;
					}
				} 
			}

			// Example with USA at 3 and USSR at 1: slot 3 shows the USA marker and slot 1 the USSR
			// marker. Slots 2 and 3 show USA active abilities, covering every slot above the
			// trailing level up to the leader's own. Equal levels show only the Both marker and no
			// active abilities. A level outside the array lights no marker.
			for (int i = 0; i < m_AlternateSpaceRaceSpaces.Length; i++) {
				if( m_AlternateSpaceRaceSpaces[i].Both != null ) m_AlternateSpaceRaceSpaces[i].Both.SetActive( i == usaSpaceRaceTrack && i == ussrSpaceRaceTrack );
				if( m_AlternateSpaceRaceSpaces[i].USA != null ) m_AlternateSpaceRaceSpaces[i].USA.SetActive( i == usaSpaceRaceTrack && !( i == ussrSpaceRaceTrack ) );
				if( m_AlternateSpaceRaceSpaces[i].USSR != null ) m_AlternateSpaceRaceSpaces[i].USSR.SetActive( i !=usaSpaceRaceTrack && i == ussrSpaceRaceTrack );
				
				if( m_AlternateSpaceRaceSpaces[i].ActiveAbilityUSSR != null ) m_AlternateSpaceRaceSpaces[i].ActiveAbilityUSSR.SetActive(i <= ussrSpaceRaceTrack && i > usaSpaceRaceTrack );
				if( m_AlternateSpaceRaceSpaces[i].ActiveAbilityUSA != null ) m_AlternateSpaceRaceSpaces[i].ActiveAbilityUSA.SetActive(i <= usaSpaceRaceTrack && i > ussrSpaceRaceTrack );

				if( m_AlternateSpaceRaceSpaces[i].AbilityUsedUSSR != null ) m_AlternateSpaceRaceSpaces[i].AbilityUsedUSSR.SetActive( ussrAbilityUsed[i] );
				if( m_AlternateSpaceRaceSpaces[i].AbilityUsedUSA != null ) m_AlternateSpaceRaceSpaces[i].AbilityUsedUSA.SetActive( usaAbilityUsed[i] );
			}
		}
		else
		{
			if( m_AlternateTrack != null ) m_AlternateTrack.SetActive( false );
			if( m_StandardTrack != null ) m_StandardTrack.SetActive( true );

			// Same marker and active ability rules as on the alternate track.
			for (int i = 0; i < m_spaceRaceSpaces.Length; i++) {
				if( m_spaceRaceSpaces[i].Both != null ) m_spaceRaceSpaces[i].Both.SetActive( i == usaSpaceRaceTrack && i == ussrSpaceRaceTrack );
				if( m_spaceRaceSpaces[i].USA != null ) m_spaceRaceSpaces[i].USA.SetActive( i == usaSpaceRaceTrack && !( i == ussrSpaceRaceTrack ) );
				if( m_spaceRaceSpaces[i].USSR != null ) m_spaceRaceSpaces[i].USSR.SetActive( i !=usaSpaceRaceTrack && i == ussrSpaceRaceTrack );
				
				if( m_spaceRaceSpaces[i].ActiveAbilityUSSR != null ) m_spaceRaceSpaces[i].ActiveAbilityUSSR.SetActive(i <= ussrSpaceRaceTrack && i > usaSpaceRaceTrack );
				if( m_spaceRaceSpaces[i].ActiveAbilityUSA != null ) m_spaceRaceSpaces[i].ActiveAbilityUSA.SetActive(i <= usaSpaceRaceTrack && i > ussrSpaceRaceTrack );
				
				// Note: these abilities are unused in the standard space race
				if( m_spaceRaceSpaces[i].AbilityUsedUSSR != null ) m_spaceRaceSpaces[i].AbilityUsedUSSR.SetActive( false );
				if( m_spaceRaceSpaces[i].AbilityUsedUSA != null ) m_spaceRaceSpaces[i].AbilityUsedUSA.SetActive( false );
			}
		}



		// The pinned handle is released only after the structure has been read.
		gch.Free();
	}
}
