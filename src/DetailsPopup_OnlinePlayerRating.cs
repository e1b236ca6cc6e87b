/*
 * Shows both players' names and, once the game's result data can be read, each side's previous
 * rating, new rating, absolute change and an up or down arrow. UpdateDisplay reads the names from
 * TwilightLib through a pinned buffer, then tries to read the result data. If that read fails, the
 * rating fields are blanked and Update retries every frame until a read succeeds. Opening, closing
 * and hiding are driven by the animator's IsOpen, InTrans and IsHidden parameters. The popup
 * manager must first accept any hide or restore request.
 */
using UnityEngine;
using System;
using System.Runtime.InteropServices;
using TMPro;

public class DetailsPopup_OnlinePlayerRating : Popup_Base {

	public const int k_maxDataSize = 256;

	public TextMeshProUGUI m_PlayerNameUS;
	public TextMeshProUGUI m_PreviousRatingUS;
	public TextMeshProUGUI m_NewRatingUS;
	public TextMeshProUGUI m_RatingChangeUS;
	public GameObject m_RatingArrowUpUS;
	public GameObject m_RatingArrowDownUS;

	public TextMeshProUGUI m_PlayerNameUSSR;
	public TextMeshProUGUI m_PreviousRatingUSSR;
	public TextMeshProUGUI m_NewRatingUSSR;
	public TextMeshProUGUI m_RatingChangeUSSR;
	public GameObject m_RatingArrowUpUSSR;
	public GameObject m_RatingArrowDownUSSR;

	/// <summary>
	/// Set true only after result data has been read; while it is false, Update polls for that data
	/// every frame.
	/// </summary>
	private bool m_bHasPlayerRating = false;

	/// <summary>
	/// Mirrors the animator's IsHidden value so GetIsHidden can report it.
	/// </summary>
	private bool m_bIsHidden = false;
	public Animator m_animator;

	public GameObject m_showButton;
	public GameObject m_checkButton;
	/// <summary>
	/// Initial ratings from the last successful read; ClearPlayerRating resets both to 0.
	/// </summary>
	public int m_USSR_OldRating;
	public int m_USA_OldRating;



	public override void ActivatePopup()
	{
		SetActive(true);
	}

	public override void DismissPopup() 
	{
		SetActive(false);
	}

	void LateUpdate() {

	}

	/// <summary>
	/// Opening and closing both clear the hidden state and keep the GameObject enabled; closing
	/// happens only through the animator's IsOpen becoming false.
	/// </summary>
	public void SetActive(bool bActive)
	{
		HidePopup(false);

		gameObject.SetActive(true);

		m_animator.SetBool("IsOpen", bActive);
		m_animator.SetTrigger("InTrans");
	}
	
	/// <summary>
	/// The show button's visibility follows the hidden flag.
	/// </summary>
	private void HidePopup(bool bIsHidden)
	{
		m_animator.SetBool("IsHidden", bIsHidden);

		m_bIsHidden = bIsHidden;
		
		if(m_showButton != null)
		{
			m_showButton.SetActive(bIsHidden);
		}
	}

	/// <summary>
	/// The manager must accept the hide or restore first; if it refuses, neither the animator nor
	/// the stored flag changes.
	/// </summary>
	public void SetHideValue(bool bIsHidden)
	{
		if(bIsHidden)
		{
			if( ! m_PopupManager.HideActivePopup(this))
			{
				return;
			}
		} 
		else
		{
			if( ! m_PopupManager.RestoreHiddenPopup(this))
			{
				return;
			}
		}

		HidePopup(bIsHidden);
	}

	public override bool GetIsHidden()
	{
		return m_bIsHidden;
	}

	public void UpdateDisplay()
	{ 
		// Resetting the flag makes Update poll for results again if the read below fails.
		m_bHasPlayerRating = false;
		if (m_checkButton != null)
		{
			m_checkButton.SetActive(true);
		}

		TwilightStruggle ts = GameObject.Find("/TwilightStruggle").GetComponent<TwilightStruggle>();

		// Player Info
		GCHandle gch;
		
		// allocate byte[] for the  data
		byte[] buffer = new byte[k_maxDataSize];
		
		// pin the managed buffer that the  object will be marshalled into. 
		gch = GCHandle.Alloc( buffer, GCHandleType.Pinned );
		// The address stays valid only while the handle is pinned, so the garbage collector cannot
		// move the buffer under the native writes. The same buffer serves both player reads and is
		// freed after the second.
		IntPtr pData = gch.AddrOfPinnedObject( );

		// Update Player Info
		TwilightLib.GetGamePlayerInfo(ts.m_GameWorld.m_PlayerID[(int)EPlayer.RUSSIA], pData, k_maxDataSize);
		// Each native call overwrites the buffer, so each structure is marshalled out before the
		// next call.
		GamePlayerInfo ussrPlayerInfo = (GamePlayerInfo) Marshal.PtrToStructure( pData, typeof(GamePlayerInfo) );

		if(m_PlayerNameUSSR != null) m_PlayerNameUSSR.text = ussrPlayerInfo.displayName;
		
		// Player B Display
		TwilightLib.GetGamePlayerInfo(ts.m_GameWorld.m_PlayerID[(int)EPlayer.US], pData, k_maxDataSize);
		GamePlayerInfo usaPlayerInfo = (GamePlayerInfo) Marshal.PtrToStructure( pData, typeof(GamePlayerInfo) );
		if(m_PlayerNameUS != null) m_PlayerNameUS.text = usaPlayerInfo.displayName;

		// free gc handle
		gch.Free();

		// Without valid result data, any rating text left on screen is blanked instead of shown.
		if (!UpdatePlayerRating())
		{
			ClearPlayerRating();
		}


	}

	private void ClearPlayerRating()
	{
		m_USSR_OldRating = m_USA_OldRating = 0;

		if (m_PreviousRatingUSSR != null)
		{
			m_PreviousRatingUSSR.text = string.Empty;
		}

		if (m_NewRatingUSSR != null)
		{
			m_NewRatingUSSR.text = string.Empty;
		}

		if (m_RatingChangeUSSR != null)
		{
			m_RatingChangeUSSR.text = string.Empty;
		}

		if (m_RatingArrowUpUSSR != null)
		{
			m_RatingArrowUpUSSR.SetActive(false);
		}

		if (m_RatingArrowDownUSSR != null)
		{
			m_RatingArrowDownUSSR.SetActive(false);
		}


		if (m_PreviousRatingUS != null)
		{
			m_PreviousRatingUS.text = string.Empty;
		}

		if (m_NewRatingUS != null)
		{
			m_NewRatingUS.text = string.Empty;
		}

		if (m_RatingChangeUS != null)
		{
			m_RatingChangeUS.text = string.Empty;
		}

		if (m_RatingArrowUpUS != null)
		{
			m_RatingArrowUpUS.SetActive(false);
		}

		if (m_RatingArrowDownUS != null)
		{
			m_RatingArrowDownUS.SetActive(false);
		}
	}
	/// <summary>
	/// Returns whether result data for the current game was available. Each of the two result
	/// entries is matched to a side by comparing its userID with the stored player IDs; an entry
	/// matching neither is ignored.
	/// </summary>
	private bool UpdatePlayerRating()
	{
		bool bIsValid = false;

		TwilightStruggle ts = GameObject.Find("/TwilightStruggle").GetComponent<TwilightStruggle>();

		// Player Info
		GCHandle gch;
		
		// allocate byte[] for the  data
		byte[] buffer = new byte[k_maxDataSize];
		
		// pin the managed buffer that the  object will be marshalled into. 
		gch = GCHandle.Alloc( buffer, GCHandleType.Pinned );
		IntPtr pData = gch.AddrOfPinnedObject( );

		// Update Player Rating
		bIsValid = TwilightLib.NetworkGetGameResultData(TwilightLib.GetCurrentGameID(), pData, k_maxDataSize);

		if (bIsValid)
		{
			NetworkGameResultData resultData = ( NetworkGameResultData) Marshal.PtrToStructure( pData, typeof(NetworkGameResultData) );

			for (int i = 0; i < 2; ++i)
			{
				int initialRating = resultData.result_player_data[i].initialRating;
				int updatedRating = resultData.result_player_data[i].updatedRating;
				// Example: initial 1500 and updated 1488 give a diff of -12, so the change text
				// reads 12, the down arrow shows and the up arrow hides. A diff of 0 hides both
				// arrows.
				int diff = updatedRating - initialRating;

				// determine player using their online ID
				if (ts.m_GameWorld.m_PlayerID[(int)EPlayer.RUSSIA] == (long)resultData.result_player_data[i].userID) // ussr
				{
					m_USSR_OldRating = initialRating;

					if (m_PreviousRatingUSSR != null)
					{
						m_PreviousRatingUSSR.text = initialRating.ToString();
					}

					if (m_NewRatingUSSR != null)
					{
						m_NewRatingUSSR.text = updatedRating.ToString();
					}

					if (m_RatingChangeUSSR != null)
					{
						m_RatingChangeUSSR.text = Math.Abs(diff).ToString();
					}

					if (m_RatingArrowUpUSSR != null)
					{
						m_RatingArrowUpUSSR.SetActive(diff > 0);
					}

					if (m_RatingArrowDownUSSR != null)
					{
						m_RatingArrowDownUSSR.SetActive(diff < 0);
					}
				}
				else if (ts.m_GameWorld.m_PlayerID[(int)EPlayer.US] == (long)resultData.result_player_data[i].userID)  // usa
				{
					m_USA_OldRating = initialRating;


					if (m_PreviousRatingUS != null)
					{
						m_PreviousRatingUS.text = initialRating.ToString();
					}
					
					if (m_NewRatingUS != null)
					{
						m_NewRatingUS.text = updatedRating.ToString();
					}
					
					if (m_RatingChangeUS != null)
					{
						m_RatingChangeUS.text = Math.Abs(diff).ToString();
					}
					
					if (m_RatingArrowUpUS != null)
					{
						m_RatingArrowUpUS.SetActive(diff > 0);
					}
					
					if (m_RatingArrowDownUS != null)
					{
						m_RatingArrowDownUS.SetActive(diff < 0);
					}
				}
			}

			// Set only on success, which stops the per-frame polling in Update.
			m_bHasPlayerRating = true;

		} // if game result data is valid

		// free gc handle
		gch.Free();

		// The handle is freed on both paths before returning.
		return bIsValid;
	}

	// Update is called once per frame
	public void Update () {
		// Retries every frame until a read succeeds.
		if( ! m_bHasPlayerRating)
		{
			UpdatePlayerRating();
		}

	}
}
