/*
 * Drives a popup that previews or reports a realignment roll in one country. UpdateDisplay copies
 * the country's realignment state from the native library into a pinned buffer. It then fills the
 * title, flags, modifiers and card icons. It shows either the odds of each outcome before the roll
 * or the dice and influence change after it. The popup keeps the spawned country and card objects
 * and the selected country index between calls, and Reset or DismissPopup destroys and clears
 * them.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using TMPro;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;

public class ActionPopup_Realignment : Popup_Base
{
	[Serializable]
	public struct CountryFlag
	{
		public Image flagImage;

		public Tooltip_Location tooltip;
	}

	/// <summary>
	/// One outcome of the odds preview. chances counts dice pairs out of 36, infLost is already
	/// capped at the losing side's influence, and bDisplayUSA is true when the USA side loses or
	/// the roll is a tie.
	/// </summary>
	public struct ProbRes
	{
		public int chances;

		public bool bDisplayUSA;

		public int infLost;
	}

	[Serializable]
	public struct ProbabilityResult
	{
		public GameObject group;

		public TextMeshProUGUI text;

		public GenericInfluence influenceDisplay;
	}

	/// <summary>
	/// Odds rows filled in sorted order. Rows beyond the number of distinct outcomes are hidden.
	/// </summary>
	public ProbabilityResult[] m_rolls;

	/// <summary>
	/// Both flag arrays are indexed 0 to 5 by UpdateDisplay, so each needs at least six entries.
	/// </summary>
	public CountryFlag[] m_USAflags;

	public CountryFlag[] m_USSRflags;

	/// <summary>
	/// Card slots used in order for the cards that change the die rolls. Unused slots are hidden.
	/// </summary>
	public AnimationLocator[] m_affectingCardLocators;

	public GameObject m_USSR_Display;

	public GameObject m_USA_Display;

	public TextMeshProUGUI m_titleText;

	public TextMeshProUGUI m_leftText;

	public TextMeshProUGUI m_rightText;

	public GameObject m_centerCountryLocator;

	public GameObject m_rightCountryLocator;

	public GameObject m_rightSidePreview;

	public GameObject m_rightSideResult;

	public GameObject m_blueDie;

	public GameObject m_redDie;

	public GameObject m_centerDie;

	public Color m_colorBlue;

	public Color m_colorRed;

	/// <summary>
	/// Indexed by die face minus one, so faces 1 to 6 need six sprites.
	/// </summary>
	public Sprite[] m_dieSprites;

	public GameObject m_dieMessageObj;

	public TextMeshProUGUI m_dieMessage;

	[SerializeField]
	private GameObject m_ActionButton_Cancel;

	[SerializeField]
	private GameObject m_ActionButton_Check;

	[SerializeField]
	private GameObject m_ActionButton_Roll;

	[SerializeField]
	private GameObject m_ActionButton_DefconWarning;

	/// <summary>
	/// Parallel to m_affectingCardLocators and created at that length on first use. Entries are
	/// destroyed in Reset or when a slot is reused.
	/// </summary>
	private GameObject[] m_affectingCards;

	private GameObject m_countryBefore;

	private GameObject m_countryAfter;

	/// <summary>
	/// Holds the country index passed to UpdateDisplay. Zero means no selection, so the Roll button
	/// then only closes the popup.
	/// </summary>
	private ushort m_SelectedRealignCountry;

	/// <summary>
	/// Byte size of the pinned buffer that the native call fills and that is marshaled into the
	/// state struct.
	/// </summary>
	public const int k_maxDataSize = 256;

	public override void ActivatePopup()
	{
		base.gameObject.SetActive(value: true);
	}

	public override void DismissPopup()
	{
		// Buttons are hidden and spawned objects destroyed before deactivating, so a later
		// UpdateDisplay starts with no stale cards or countries.
		HidePopupButtons();
		Reset();
		base.gameObject.SetActive(value: false);
	}

	public override void HandleTutorialFlags(uint tutorialFlags)
	{
		// Each tested bit hides particular buttons.
		if ((tutorialFlags & 0x10) != 0 && m_ActionButton_Cancel != null)
		{
			m_ActionButton_Cancel.SetActive(value: false);
		}
		if ((tutorialFlags & 0x80) != 0)
		{
			if (m_ActionButton_Roll != null)
			{
				m_ActionButton_Roll.SetActive(value: false);
			}
			if (m_ActionButton_DefconWarning != null)
			{
				m_ActionButton_DefconWarning.SetActive(value: false);
			}
		}
		if ((tutorialFlags & 0x20) != 0 && m_ActionButton_Check != null)
		{
			m_ActionButton_Check.SetActive(value: false);
		}
		// Checked after the 0x80 bit, so when both bits are set the Roll button ends up visible
		// and the DEFCON warning hidden.
		if ((tutorialFlags & 0x800) != 0)
		{
			if (m_ActionButton_Roll != null)
			{
				m_ActionButton_Roll.SetActive(value: true);
			}
			if (m_ActionButton_DefconWarning != null)
			{
				m_ActionButton_DefconWarning.SetActive(value: false);
			}
		}
	}

	public void HidePopupButtons()
	{
		if (m_ActionButton_Cancel != null)
		{
			m_ActionButton_Cancel.SetActive(value: false);
		}
		if (m_ActionButton_Roll != null)
		{
			m_ActionButton_Roll.SetActive(value: false);
		}
		if (m_ActionButton_Check != null)
		{
			m_ActionButton_Check.SetActive(value: false);
		}
	}

	/// <summary>
	/// Result mode shows only the Check button. Preview mode shows Cancel and Roll, plus the DEFCON
	/// warning when bDefconWarning is true.
	/// </summary>
	public void ShowPopupButtons(bool bIsResult, bool bDefconWarning)
	{
		if (bIsResult)
		{
			if (m_ActionButton_Check != null)
			{
				m_ActionButton_Check.SetActive(value: true);
			}
			if (m_ActionButton_Cancel != null)
			{
				m_ActionButton_Cancel.SetActive(value: false);
			}
			if (m_ActionButton_Roll != null)
			{
				m_ActionButton_Roll.SetActive(value: false);
			}
			if (m_ActionButton_DefconWarning != null)
			{
				m_ActionButton_DefconWarning.SetActive(value: false);
			}
		}
		else
		{
			if (m_ActionButton_Cancel != null)
			{
				m_ActionButton_Cancel.SetActive(value: true);
			}
			if (m_ActionButton_Roll != null)
			{
				m_ActionButton_Roll.SetActive(value: true);
			}
			if (m_ActionButton_DefconWarning != null)
			{
				m_ActionButton_DefconWarning.SetActive(bDefconWarning);
			}
			if (m_ActionButton_Check != null)
			{
				m_ActionButton_Check.SetActive(value: false);
			}
		}
	}

	public override void OnActionButtonCancel()
	{
		if (GameOptions.IsSelectableHint(SelectionHint.CANCEL))
		{
			GameOptions.SelectOptionByHint(SelectionHint.CANCEL);
		}
		m_PopupManager.SetPopup(EPopups.NONE);
	}

	public override void OnActionButtonCheck()
	{
		m_PopupManager.SetPopup(EPopups.NONE);
	}

	public override void OnActionButtonRoll()
	{
		// Zero is the cleared state from Reset, so it is never submitted as a selection.
		if (m_SelectedRealignCountry != 0 && GameOptions.IsSelectableInstanceID(m_SelectedRealignCountry))
		{
			GameOptions.SelectOptionByInstanceID(m_SelectedRealignCountry);
		}
		m_PopupManager.SetPopup(EPopups.NONE);
	}

	public void Reset()
	{
		if (m_affectingCards != null)
		{
			for (int i = 0; i < m_affectingCards.Length; i++)
			{
				if (m_affectingCards[i] != null)
				{
					UnityEngine.Object.DestroyImmediate(m_affectingCards[i]);
					m_affectingCards[i] = null;
				}
			}
		}
		if (m_countryBefore != null)
		{
			UnityEngine.Object.DestroyImmediate(m_countryBefore);
			m_countryBefore = null;
		}
		if (m_countryAfter != null)
		{
			UnityEngine.Object.DestroyImmediate(m_countryAfter);
			m_countryAfter = null;
		}
		// Clearing the selection stops a later Roll press from picking a country shown earlier.
		m_SelectedRealignCountry = 0;
	}

	public void DisplaySingle(int dieResult, bool bIsUSA, string message)
	{
		m_blueDie.SetActive(value: false);
		m_redDie.SetActive(value: false);
		m_centerDie.SetActive(value: true);
		// Values outside 1 to 6 leave the previous sprite and colour in place. message must not be
		// null because its Length is read.
		if (dieResult > 0 && dieResult < 7)
		{
			Image dieImage = m_centerDie.GetComponent<Image>();
			dieImage.color = ((!bIsUSA) ? m_colorRed : m_colorBlue);
			dieImage.sprite = m_dieSprites[dieResult - 1];
		}
		if (message.Length > 0)
		{
			m_dieMessageObj.SetActive(value: true);
			m_dieMessage.text = message;
		}
		else
		{
			m_dieMessageObj.SetActive(value: false);
		}
	}

	public void DisplayDouble(int dieResultUS, int dieResultUSSR)
	{
		m_blueDie.SetActive(value: true);
		m_redDie.SetActive(value: true);
		m_centerDie.SetActive(value: false);
		// Each die's sprite is only replaced for faces 1 to 6, so a zero result keeps the old
		// sprite.
		if (dieResultUS > 0 && dieResultUS < 7)
		{
			m_blueDie.GetComponent<Image>().sprite = m_dieSprites[dieResultUS - 1];
		}
		if (dieResultUSSR > 0 && dieResultUSSR < 7)
		{
			m_redDie.GetComponent<Image>().sprite = m_dieSprites[dieResultUSSR - 1];
		}
	}

	public void UpdateDisplay(int currentPlayerID, int countryDefIndex, TwilightStruggle ts)
	{
		// A player ID of -1 leaves the popup unchanged.
		if (currentPlayerID == -1)
		{
			return;
		}
		m_SelectedRealignCountry = (ushort)countryDefIndex;
		// The array is pinned so the native call can write through the raw pointer. Every later
		// return path frees the handle.
		GCHandle dataHandle = GCHandle.Alloc(new byte[k_maxDataSize], GCHandleType.Pinned);
		IntPtr dataPtr = dataHandle.AddrOfPinnedObject();
		// A zero return means no state was written, so the display is left as it was. The selected
		// country has already been stored at this point.
		if (TwilightLib.GetGamePlayerRealignmentCountryState(currentPlayerID, countryDefIndex, dataPtr, k_maxDataSize) == 0)
		{
			dataHandle.Free();
			return;
		}
		GameData.PlayerRealignmentCountryState playerRealignmentCountryState = (GameData.PlayerRealignmentCountryState)Marshal.PtrToStructure(dataPtr, typeof(GameData.PlayerRealignmentCountryState));
		int pendingDefconLevel = TwilightLib.GetPendingDefconLevel(currentPlayerID);
		// Dice are treated as rolled only when both results are nonzero. The DEFCON warning shows
		// when the pending level is 1 or lower.
		ShowPopupButtons(playerRealignmentCountryState.realign_die_result_ussr != 0 && playerRealignmentCountryState.realign_die_result_usa != 0, pendingDefconLevel <= 1);
		// The realignment sound plays during the preview, or when showing the result of a roll
		// made by a player who is not the local superpower.
		if (playerRealignmentCountryState.realign_die_result_ussr == 0 || playerRealignmentCountryState.realign_die_result_usa == 0 || ts.m_GameWorld.GetSuperpowerFromPlayerID(playerRealignmentCountryState.realign_player_index) != GameWorld.m_LocalPlayerSuperpower)
		{
			ts.m_musicHandler.PlaySoundEffect(SoundEffects.Realignment);
		}
		bool bIsUSA = ts.m_GameWorld.GetSuperpowerFromPlayerID(playerRealignmentCountryState.realign_player_index) == EPlayer.US;
		Colorize(bIsUSA);
		if (m_USSR_Display != null)
		{
			m_USSR_Display.SetActive(!bIsUSA);
		}
		if (m_USA_Display != null)
		{
			m_USA_Display.SetActive(bIsUSA);
		}
		string countryName = Country.GetCountryDisplayName(countryDefIndex).ToUpper();
		string spacer = " ";
		int length = countryName.Length;
		// A space is inserted after every character. For example, "CUBA" becomes "C U B A " with a
		// trailing space, matching the spaced-out title.
		for (int i = 0; i < length; i++)
		{
			countryName = countryName.Insert(2 * i + 1, spacer);
		}
		m_titleText.text = "R E A L I G N M E N T  I N  " + countryName;
		TwilightCardManager cardManager = ts.gameObject.GetComponent<TwilightCardManager>();
		if (m_countryBefore != null)
		{
			UnityEngine.Object.DestroyImmediate(m_countryBefore);
		}
		m_countryBefore = Country.CreateTemporaryCountry(countryDefIndex);
		if (m_countryBefore != null)
		{
			Country beforeCountry = m_countryBefore.GetComponent<Country>();
			if (beforeCountry != null)
			{
				beforeCountry.SetInfluence(playerRealignmentCountryState.realign_country_before_influence_ussr, playerRealignmentCountryState.realign_country_before_influence_usa);
			}
			m_countryBefore.transform.SetParent(m_centerCountryLocator.transform, worldPositionStays: false);
			m_countryBefore.transform.localPosition = Vector3.zero;
		}
		TempCountryManager tempCountryManager = GameObject.Find("/TempCountryManager").GetComponent<TempCountryManager>();
		// Six adjacency slots per side. A zero entry hides that flag, otherwise the entry is a
		// country index whose display name selects the sprite and tooltip.
		for (int j = 0; j < 6; j++)
		{
			if (playerRealignmentCountryState.realign_adjacent_control_usa[j] == 0)
			{
				m_USAflags[j].flagImage.gameObject.SetActive(value: false);
			}
			else
			{
				m_USAflags[j].flagImage.gameObject.SetActive(value: true);
				string countryDisplayName = Country.GetCountryDisplayName(playerRealignmentCountryState.realign_adjacent_control_usa[j]);
				m_USAflags[j].flagImage.sprite = tempCountryManager.GetFlag(countryDisplayName);
				m_USAflags[j].tooltip.m_tooltipText = countryDisplayName;
			}
			if (playerRealignmentCountryState.realign_adjacent_control_ussr[j] == 0)
			{
				m_USSRflags[j].flagImage.gameObject.SetActive(value: false);
				continue;
			}
			m_USSRflags[j].flagImage.gameObject.SetActive(value: true);
			string countryDisplayName2 = Country.GetCountryDisplayName(playerRealignmentCountryState.realign_adjacent_control_ussr[j]);
			m_USSRflags[j].flagImage.sprite = tempCountryManager.GetFlag(countryDisplayName2);
			m_USSRflags[j].tooltip.m_tooltipText = countryDisplayName2;
		}
		// Each side's modifier is adjust plus bonus. Zero is shown as "+0", and negative values
		// show only their own minus sign.
		int usaModifier = playerRealignmentCountryState.realign_die_roll_adjust_usa + playerRealignmentCountryState.realign_die_roll_bonus_usa;
		int ussrModifier = playerRealignmentCountryState.realign_die_roll_adjust_ussr + playerRealignmentCountryState.realign_die_roll_bonus_ussr;
		m_leftText.text = ((usaModifier < 0) ? "" : "+") + usaModifier;
		m_rightText.text = ((ussrModifier < 0) ? "" : "+") + ussrModifier;
		int cardIndex = 0;
		if (playerRealignmentCountryState.realign_die_roll_adjust_count > 0)
		{
			if (m_affectingCards == null)
			{
				m_affectingCards = new GameObject[m_affectingCardLocators.Length];
			}
			for (; cardIndex < playerRealignmentCountryState.realign_die_roll_adjust_count; cardIndex++)
			{
				// Each entry packs the card ID in the low 16 bits and a player ID in the high 16
				// bits. For example, 0x00020105 gives card 0x105 and player 2.
				int cardId = playerRealignmentCountryState.realign_die_roll_adjust_id[cardIndex] & 0xFFFF;
				int cardPlayerID = (playerRealignmentCountryState.realign_die_roll_adjust_id[cardIndex] >> 16) & 0xFFFF;
				// IDs below the offset get no card, and their slot is hidden.
				if (cardId >= GameOptions.k_gameObjectInstanceIDOffset)
				{
					if (m_affectingCards[cardIndex] != null)
					{
						UnityEngine.Object.DestroyImmediate(m_affectingCards[cardIndex]);
					}
					GameObject tempCard = cardManager.CreateTemporaryCard(cardId);
					if (tempCard != null)
					{
						// A player ID of zero keeps the card's default icon background.
						if (cardPlayerID != 0)
						{
							TwilightCard twilightCard = tempCard.GetComponent<TwilightCard>();
							if (twilightCard != null)
							{
								EPlayer cardSuperpower = ts.m_GameWorld.GetSuperpowerFromPlayerID(cardPlayerID);
								cardManager.SetCardIconBackground(twilightCard, cardSuperpower);
							}
						}
						m_affectingCardLocators[cardIndex].PlaceAnimateObject(tempCard.GetComponent<AnimateObject>());
						tempCard.SetActive(value: true);
						m_affectingCardLocators[cardIndex].gameObject.SetActive(value: true);
					}
					m_affectingCards[cardIndex] = tempCard;
				}
				else
				{
					m_affectingCardLocators[cardIndex].gameObject.SetActive(value: false);
				}
			}
		}
		// Continues from the last filled slot to hide every remaining locator.
		for (; cardIndex < m_affectingCardLocators.Length; cardIndex++)
		{
			m_affectingCardLocators[cardIndex].gameObject.SetActive(value: false);
		}
		if (playerRealignmentCountryState.realign_die_result_ussr != 0 && playerRealignmentCountryState.realign_die_result_usa != 0)
		{
			m_rightSidePreview.SetActive(value: false);
			m_rightSideResult.SetActive(value: true);
			int usaTotal = usaModifier + playerRealignmentCountryState.realign_die_result_usa;
			int ussrTotal = ussrModifier + playerRealignmentCountryState.realign_die_result_ussr;
			// A positive difference means the USA total is higher, so the USSR loses influence. A
			// tie counts as a USA loss of zero.
			int difference = usaTotal - ussrTotal;
			bool bUSSRLoses = difference > 0;
			if (m_countryAfter != null)
			{
				UnityEngine.Object.DestroyImmediate(m_countryAfter);
			}
			m_countryAfter = Country.CreateTemporaryCountry(countryDefIndex);
			if (m_countryAfter != null)
			{
				m_countryAfter.transform.SetParent(m_rightCountryLocator.transform, worldPositionStays: false);
				m_countryAfter.transform.localPosition = Vector3.zero;
				Country afterCountry = m_countryAfter.GetComponent<Country>();
				int absDifference = Mathf.Abs(difference);
				if (bUSSRLoses)
				{
					if (afterCountry != null)
					{
						afterCountry.SetInfluence(playerRealignmentCountryState.realign_country_before_influence_ussr - absDifference, playerRealignmentCountryState.realign_country_before_influence_usa);
					}
					// The displayed loss is capped at the influence present before the roll. For
					// example, USA 4+1=5 against USSR 2+0=2 gives 3, but with 2 USSR influence the
					// message reads "USSR LOSES 2".
					difference = Math.Min(playerRealignmentCountryState.realign_country_before_influence_ussr, absDifference);
				}
				else
				{
					if (afterCountry != null)
					{
						afterCountry.SetInfluence(playerRealignmentCountryState.realign_country_before_influence_ussr, playerRealignmentCountryState.realign_country_before_influence_usa - absDifference);
					}
					difference = Math.Min(playerRealignmentCountryState.realign_country_before_influence_usa, absDifference);
				}
			}
			DisplayDouble(playerRealignmentCountryState.realign_die_result_usa, playerRealignmentCountryState.realign_die_result_ussr);
			if (m_dieMessageObj != null)
			{
				m_dieMessageObj.SetActive(value: true);
			}
			if (m_dieMessage != null)
			{
				if (difference != 0)
				{
					// When bIsUSA equals bUSSRLoses, the loser is the opponent of the realigning
					// player, and that case gets its own sound.
					ts.m_musicHandler.PlaySoundEffect((bIsUSA == bUSSRLoses) ? SoundEffects.IntelReveal : SoundEffects.ActionDeferred);
					m_dieMessage.text = (bUSSRLoses ? "USSR LOSES " : "USA LOSES ") + difference;
				}
				else
				{
					ts.m_musicHandler.PlaySoundEffect(SoundEffects.DieRollFailure);
					m_dieMessage.text = "NO CHANGE";
				}
			}
		}
		else
		{
			m_rightSidePreview.SetActive(value: true);
			m_rightSideResult.SetActive(value: false);
			List<ProbRes> list = new List<ProbRes>();
			// k is the USA die minus the USSR die. A difference of k occurs in 6-|k| of the 36
			// pairs, so the counts over -5 to 5 sum to 36. Only the positive part of k is added to
			// the side it favours.
			for (int k = -5; k <= 5; k++)
			{
				int usaRoll = usaModifier + ((k > 0) ? k : 0);
				int ussrRoll = ussrModifier + ((k < 0) ? Mathf.Abs(k) : 0);
				int infLost;
				bool bDisplayUSA;
				// With USA +1, USSR 0 and k=0, usaRoll 1 beats 0, so the USSR loses 1, or less if
				// it has less influence. Ties fall to the else branch with a loss of zero.
				if (usaRoll > ussrRoll)
				{
					infLost = usaRoll - ussrRoll;
					if (infLost > playerRealignmentCountryState.realign_country_before_influence_ussr)
					{
						infLost = playerRealignmentCountryState.realign_country_before_influence_ussr;
					}
					bDisplayUSA = false;
				}
				else
				{
					infLost = ussrRoll - usaRoll;
					if (infLost > playerRealignmentCountryState.realign_country_before_influence_usa)
					{
						infLost = playerRealignmentCountryState.realign_country_before_influence_usa;
					}
					bDisplayUSA = true;
				}
				// Zero-loss outcomes merge no matter which side they name. Other outcomes merge
				// only when both side and amount match, so each row is one distinct result.
				int existingIndex = list.FindIndex((ProbRes test) => (test.infLost == infLost && infLost == 0) || (test.bDisplayUSA == bDisplayUSA && test.infLost == infLost));
				if (existingIndex == -1)
				{
					ProbRes item = new ProbRes
					{
						bDisplayUSA = bDisplayUSA,
						infLost = infLost,
						chances = 6 - Mathf.Abs(k)
					};
					list.Add(item);
				}
				else
				{
					ProbRes value = list[existingIndex];
					value.chances += 6 - Mathf.Abs(k);
					list[existingIndex] = value;
				}
			}
			// Sorted by descending chance count. Rows with equal counts have no guaranteed order.
			list.Sort(SortProbabilities);
			for (int l = 0; l < m_rolls.GetLength(0); l++)
			{
				if (l >= list.Count || list[l].chances == 0)
				{
					m_rolls[l].group.SetActive(value: false);
					continue;
				}
				m_rolls[l].group.SetActive(value: true);
				// Chance counts become percentages of 36. For example, 6 pairs shows "16.7%".
				float percent = (float)((double)list[l].chances / 36.0 * 100.0);
				m_rolls[l].text.text = percent.ToString("F1") + "%";
				if (list[l].infLost == 0)
				{
					m_rolls[l].influenceDisplay.SetZeroInfluence();
				}
				else if (list[l].bDisplayUSA)
				{
					m_rolls[l].influenceDisplay.SetInfluenceUSA(-1 * list[l].infLost, false);
				}
				else
				{
					m_rolls[l].influenceDisplay.SetInfluenceUSSR(-1 * list[l].infLost, false);
				}
			}
		}
		dataHandle.Free();
	}

	private static int SortProbabilities(ProbRes i1, ProbRes i2)
	{
		// Returns a positive value when i2 is more likely, which puts higher counts first.
		return i2.chances - i1.chances;
	}
}
