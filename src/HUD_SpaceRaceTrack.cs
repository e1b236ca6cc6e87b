/*
 * Colors the two superpowers' space race grids and shows the local player's space race marker and
 * the cost of its next attempt. A dirty flag set by SetNeedsUpdate makes Update look up the
 * TwilightStruggle object and its GameWorld. If either is missing, Update returns with the flag
 * still set, so it tries again next frame. Each side's grid reads a player state struct that the
 * native library fills through a pinned buffer. The local marker and the requirement text come
 * from the GameWorld space race track entry for the local superpower.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Runtime.InteropServices;

public class HUD_SpaceRaceTrack : MonoBehaviour
{
	public Color	m_GridLitUSSR;
	public Color	m_GridUnlitUSSR;
	public Color	m_GridLitUS;
	public Color	m_GridUnlitUS;
	public GameObject[]	m_SpaceRaceGridUSSR;
	public GameObject[]	m_SpaceRaceGridUS;
	public GameObject	m_LocalPlayerSpaceRaceIcon;
	public GameObject	m_NextSpaceRaceText;

	public Sprite[]		m_SpaceRaceSprites;
	public Sprite[]     m_AlternateSpaceRaceSprites;
	/// <summary>
	/// Amber (255,200,0) for grid slots the player may still attempt; it is set in Awake because,
	/// being private, Unity does not serialize it.
	/// </summary>
	private Color   	m_GridAvailableAttempt;

    /// <summary>
    /// Byte size of the buffer handed to the native space race query; the unmarshalled struct must
    /// fit inside it.
    /// </summary>
    public const int    k_maxDataSize = 256;

	/// <summary>
	/// Both tables are indexed by space race position: position 4 gives "3 OPS: Roll 1-3" and
	/// position 7 gives "4 OPS: Roll 1-2".
	/// </summary>
	private static int[] s_SpaceRaceOpsRequirement = { 2, 2, 2, 2, 3, 3, 3, 4, 0 };
	private static int[] s_SpaceRaceRollRequirement = { 3, 4, 3, 4, 3, 4, 3, 2, 0 };

	private bool		m_bNeedsUpdate;

	void Awake()
	{
		m_GridAvailableAttempt = new Color32( 255, 200, 0, 255 );
		// Starts dirty so the first Update after load fills the HUD.
		m_bNeedsUpdate = true;
	}

	void Update()
	{
		if ( m_bNeedsUpdate )
		{
			GameObject gameObj;
			gameObj = GameObject.Find( "/TwilightStruggle" );
			if (gameObj == null) return;

			TwilightStruggle script = gameObj.GetComponent<TwilightStruggle>();
			if (script == null) return;

			GameWorld gw = script.m_GameWorld;
			if (gw == null) return;

			SetSpaceRaceUSSR( gw.m_PlayerID[(int)EPlayer.USSR] );
			SetSpaceRaceUS( gw.m_PlayerID[(int)EPlayer.US] );

			// The index is checked against the track length; if it falls outside, the marker and
			// text keep whatever they showed before.
			if ( (int)GameWorld.m_LocalPlayerSuperpower >= 0 && (int)GameWorld.m_LocalPlayerSuperpower < gw.m_SpaceRaceTrack.Length )
			{
				int space_race = gw.m_SpaceRaceTrack[(int)GameWorld.m_LocalPlayerSuperpower];
				SetLocalPlayerSpaceRace( space_race, script );
			}

			m_bNeedsUpdate = false;
		}
	}

	public void SetNeedsUpdate()		{ m_bNeedsUpdate = true; }

	/// <summary>
	/// The buffer is pinned so the native call writes to a fixed address. The handle is freed on
	/// every path, including a player id of -1, where no query is made and the grid is left
	/// unchanged.
	/// </summary>
	private void SetSpaceRaceUSSR( int space_race_player_id )
	{
        var playerStateData = new byte[k_maxDataSize];
        GCHandle pinnedMemoryHandle = GCHandle.Alloc(playerStateData, GCHandleType.Pinned);
        System.IntPtr pinnedPlayerData = pinnedMemoryHandle.AddrOfPinnedObject();

        if (space_race_player_id != -1)
        {
            TwilightLib.GetGamePlayerSpaceRaceState(space_race_player_id, pinnedPlayerData, k_maxDataSize);
            var playerState = (GamePlayerSpaceRaceState)Marshal.PtrToStructure(pinnedPlayerData, typeof(GamePlayerSpaceRaceState));

            for (int slot = 0; slot < m_SpaceRaceGridUSSR.Length; ++slot)
		    {
			    if ( m_SpaceRaceGridUSSR[slot] == null )
				    continue;

			    Image icon = m_SpaceRaceGridUSSR[slot].GetComponent<Image>();
			    if ( icon != null )
			    {
				    // Example: current level 3 with 1 remaining attempt lights slots 0-2, paints
				    // slot 3 amber and leaves slot 4 and up unlit.
				    if ( slot < playerState.space_race_current_level )
					    icon.color = m_GridLitUSSR;
				    else if ( slot < ( playerState.space_race_current_level + playerState.space_race_remaining_attempts ) )
					    icon.color = m_GridAvailableAttempt;
				    else
					    icon.color = m_GridUnlitUSSR;
			    }
            }
        }
        pinnedMemoryHandle.Free();
	}

	/// <summary>
	/// Same steps as SetSpaceRaceUSSR, using the US grid and the US colors.
	/// </summary>
	private void SetSpaceRaceUS( int space_race_player_id )
	{
        var playerStateData = new byte[k_maxDataSize];
        GCHandle pinnedMemoryHandle = GCHandle.Alloc(playerStateData, GCHandleType.Pinned);
        System.IntPtr pinnedPlayerData = pinnedMemoryHandle.AddrOfPinnedObject();

        if (space_race_player_id != -1)
        {
            TwilightLib.GetGamePlayerSpaceRaceState(space_race_player_id, pinnedPlayerData, k_maxDataSize);
            var playerState = (GamePlayerSpaceRaceState)Marshal.PtrToStructure(pinnedPlayerData, typeof(GamePlayerSpaceRaceState));

            for (int slot = 0; slot < m_SpaceRaceGridUS.Length; ++slot)
		    {
			    if ( m_SpaceRaceGridUS[slot] == null )
				    continue;

			    Image icon = m_SpaceRaceGridUS[slot].GetComponent<Image>();
			    if ( icon != null )
			    {
				    if ( slot < playerState.space_race_current_level )
					    icon.color = m_GridLitUS;
				    else if ( slot < ( playerState.space_race_current_level + playerState.space_race_remaining_attempts ) )
					    icon.color = m_GridAvailableAttempt;
				    else
					    icon.color = m_GridUnlitUS;
			    }
            }
        }
        pinnedMemoryHandle.Free();
	}

	private void SetLocalPlayerSpaceRace( int space_race, TwilightStruggle ts )
	{
		if ( m_LocalPlayerSpaceRaceIcon != null )
		{
			
			Image icon = m_LocalPlayerSpaceRaceIcon.GetComponent<Image>();
			if ( icon != null )
			{
                // Bit 8 of the game parameters' additional card flags selects the alternate sprite
                // set. The sprite index is the track position, so both sprite arrays need an entry
                // for each position.
                if ((ts.m_GameWorld.m_GameParameters.additionalCardFlags & 8u) != 0)
                    icon.sprite = m_AlternateSpaceRaceSprites[space_race];
                else
					icon.sprite = m_SpaceRaceSprites[space_race];
			}
		}

		// The text changes only for a position covered by both requirement tables.
		if ( space_race >= 0 && space_race < s_SpaceRaceOpsRequirement.Length && space_race < s_SpaceRaceRollRequirement.Length && m_NextSpaceRaceText != null )
		{
			Text txtComp = m_NextSpaceRaceText.GetComponent<Text>();
			if ( txtComp != null )
			{
				txtComp.text = s_SpaceRaceOpsRequirement[space_race].ToString() + " OPS: Roll 1-" + s_SpaceRaceRollRequirement[space_race].ToString();
			}
		}
	}
}
