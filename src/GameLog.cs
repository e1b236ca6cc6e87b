/*
 * Builds a horizontal, scrollable game log from the native library's turn log. UpdateGameLog asks
 * the library how many entries exist and calls UpdateSingleGameLogEntry for each entry not yet
 * fully shown. That method reads the entry's packed events into a pinned buffer and turns them
 * into a title, a short description and a multi-line detail text on one GameLogItem. NewLogItem
 * creates entry items on demand, and it also makes a "TURN n" header item the first time an
 * action-round event names turn n. DisplayTurnLog then shows the chosen turn's entries, keeps
 * every other turn collapsed into its header, and resizes and scrolls the grid. m_logItemCurrent,
 * the newest entry item, is shared by these methods and must exist before DisplayTurnLog runs.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.IO;
using System.Runtime.InteropServices;
using UnityEngine.UI;


/// <summary>
/// Lives on a scene object whose ScrollRect holds m_grid; header items call back into it through
/// their parent property.
/// </summary>
public class GameLog : MonoBehaviour {

	public UnityEngine.UI.HorizontalLayoutGroup m_grid;
	public UnityEngine.UI.ScrollRect m_scrollRect;
	/// <summary>
	/// Content rect whose width DisplayTurnLog recomputes from the number of visible items.
	/// </summary>
	public RectTransform m_gridTransform;

	/// <summary>
	/// Byte size of the buffer that UpdateSingleGameLogEntry pins and passes to the native library
	/// as the limit for one log entry.
	/// </summary>
	public const int k_maxDataSize = 4096;
	 
	/// <summary>
	/// One item per native log index, in index order, so m_logItemList[i] shows entry i;
	/// UpdateSingleGameLogEntry relies on this.
	/// </summary>
	List<GameLogItem> m_logItemList = new List<GameLogItem>();
	/// <summary>
	/// Turn header items, at most one per turn number because NewLogItem skips duplicates.
	/// </summary>
	List<GameLogItem> m_logItemListTurns = new List<GameLogItem>();
	
	/// <summary>
	/// Newest entry item; a begin-action-round event writes the turn number into it, and its
	/// LayoutElement supplies the item width for the grid size.
	/// </summary>
	private GameLogItem m_logItemCurrent;

	/// <summary>
	/// Turn last passed to DisplayTurnLog; new entry items are shown under this turn instead of
	/// switching the view.
	/// </summary>
	private int m_displayTurn;

	void Start () {
		// A sensitivity of zero stops scroll-wheel input from moving the view, so position changes
		// come from dragging or from code setting horizontalNormalizedPosition.
		m_scrollRect.scrollSensitivity = 0;
	}
	
	// Update is called once per frame
	void Update () {
	}

	/// <summary>
	/// Expands one turn: entry items tagged with that turn or still at turn 0 are active, that
	/// turn's header is hidden, and headers of all other turns stay visible as collapsed
	/// placeholders. NewLogItem and a clicked header both call it.
	/// </summary>
	public void DisplayTurnLog(int turnNumber)
	{
		m_displayTurn = turnNumber;
		
		int visibleItemCount = 0;

		// Make only current turn visible
		foreach(GameLogItem item in m_logItemList)
		{
			// Turn 0 marks items not yet tied to a turn, such as the pending newest item, so they
			// show under every turn.
			if (item.turnNumber == 0 || item.turnNumber == turnNumber)
			{
				visibleItemCount++;
				item.gameObject.SetActive (true);
			} else {
				item.gameObject.SetActive (false);
			}
		}

		foreach(GameLogItem item in m_logItemListTurns)
		{
			// The expanded turn's header is hidden because its entries are shown in its place.
			if (item.turnNumber != turnNumber)
			{
				visibleItemCount++;
				item.gameObject.SetActive (true);
			} else {
				item.gameObject.SetActive (false);
			}
		}


		// Width comes from the newest entry's LayoutElement, so m_logItemCurrent must not be null
		// here, and every item is sized as if it shared that minWidth.
		LayoutElement itemLayoutElement = m_logItemCurrent.gameObject.GetComponent<LayoutElement> ();
		Vector2 gridTransformSize  = m_gridTransform.sizeDelta;
		// Example: minWidth 200, 7 visible items and a 1024-pixel-wide screen give a sizeDelta.x
		// of 1400 - 1024 = 376; the height is kept.
		m_gridTransform.sizeDelta = new Vector2(0+itemLayoutElement.minWidth*visibleItemCount - Screen.width,gridTransformSize.y);

		// 1 is the right end of the row, where the newest items sit.
		m_scrollRect.horizontalNormalizedPosition = 1;
	}

	/// <summary>
	/// Creates either a turn header (bIsTurn) or a new pending entry item appended to
	/// m_logItemList; each item is parented under m_grid so the layout group places it at the end
	/// of the row.
	/// </summary>
	void NewLogItem(bool bIsTurn, int turnNumber)
	{
		if (bIsTurn == true) 
		{
			// One header per turn: a repeated begin-action-round event for the same turn, for
			// example when an entry is rebuilt, adds nothing and leaves the displayed turn alone.
			foreach(GameLogItem logItem in m_logItemListTurns)
			{
				if (logItem.turnNumber == turnNumber)
				{
					return;
				}
			}

			var item = GameLogItem.Create (null).GetComponent<GameLogItem> ();
			// Only headers get the back-reference, since ToggleOpen calls DisplayTurnLog through
			// it only when isTurnRoot is set.
			item.parent = this;

			m_logItemListTurns.Add(item);
			item.turnNumber = turnNumber;
			item.isTurnRoot = true;

			item.SetItemName("TURN "+turnNumber.ToString(), 0);	
			item.SetItemDesc("Click to Expand");
			
			Transform itemTransform = item.gameObject.transform;
			// Passing false keeps the prefab's local layout values instead of its world position;
			// the local position is then zeroed for the layout group.
			itemTransform.SetParent (m_grid.transform, false);
			itemTransform.localPosition = Vector3.zero;
			// A new header switches the view to its turn, so the log follows play into the new
			// turn.
			DisplayTurnLog(turnNumber);
			return;
		}

		var itemCurrent = GameLogItem.Create (null);

		// If the previous newest item was never tagged with a turn by a begin-action-round event,
		// it is filed as the cleanup of the turn before the current one. For example, with m_Turn
		// 4 it becomes "Turn 3, Cleanup". The Count > 1 check means the first item is never
		// relabeled here.
		if (m_logItemCurrent != null && m_logItemCurrent.turnNumber == 0 && m_logItemList.Count > 1)
		{
			m_logItemCurrent.turnNumber = turnNumber-1;
			m_logItemCurrent.SetItemName("Turn "+(turnNumber-1).ToString()+", Cleanup",0);
		}

		m_logItemCurrent = itemCurrent.GetComponent<GameLogItem> ();

		m_logItemList.Add(m_logItemCurrent);
		m_logItemCurrent.isTurnRoot = false;
		// Turn 0 keeps the pending item visible whatever turn is displayed, until an event or the
		// next NewLogItem call assigns one.
		m_logItemCurrent.turnNumber = 0;

		// Default: Current events go into a pending/nameless item
		m_logItemCurrent.SetItemName("...", 0);
		m_logItemCurrent.SetItemDesc("");

		// Refreshes visibility and grid width for the turn already on display, now counting the
		// new item.
		DisplayTurnLog (m_displayTurn);

		Transform itemCurrentTransform = m_logItemCurrent.gameObject.transform;
		itemCurrentTransform.SetParent (m_grid.transform, false);
		itemCurrentTransform.localPosition = Vector3.zero;
	}

	/// <summary>
	/// Rebuilds the item for native log entry log_index from scratch. All three texts are
	/// regenerated from every event in the entry, so calling it again for the same index replaces
	/// the texts rather than appending to them.
	/// </summary>
	public void UpdateSingleGameLogEntry(int log_index)
	{
		TwilightStruggle ts = GameObject.Find ("/TwilightStruggle").GetComponent<TwilightStruggle> ();

		// Creates pending items until the list reaches log_index, keeping indices and items
		// one-to-one. For example, with 3 items and log_index 4, two items are added, each passed
		// the world's current turn for the cleanup relabeling in NewLogItem.
		while (log_index >= m_logItemList.Count)
		{
			NewLogItem (false, ts.m_GameWorld.m_Turn);
		}

		GameLogItem logItem = m_logItemList [log_index];

		if (logItem == null)
		{
			return;
		}

		// The buffer is pinned so the native call can write through a fixed address; the handle is
		// freed after the texts are set.
		byte[] logbuf = new byte[k_maxDataSize];
		GCHandle handle = GCHandle.Alloc(logbuf, GCHandleType.Pinned);
		IntPtr addr = handle.AddrOfPinnedObject();
		// The return value is the number of events written, which bounds the loop over
		// gtl.entries.
		int numEvents = TwilightLib.GetGameTurnLogBuffer (log_index, addr, k_maxDataSize);

		string logItemName = "";
		string logItemDesc = "";
		string logItemDetail = "";

		// 0 leaves the item's colour unchanged in SetItemName; an action round sets -1 for USSR or
		// 1 for US.
		int logPlayerID = 0;

		// PtrToStructure copies the filled bytes into a managed GameTurnLog, so events are read
		// from gtl rather than from the buffer.
		GameData.GameTurnLog gtl = (GameData.GameTurnLog)Marshal.PtrToStructure(addr, typeof(GameData.GameTurnLog));
		for (int eventIndex = 0; eventIndex < numEvents; eventIndex++)
		{
			GameEvent.EventType eventType = (GameEvent.EventType)(gtl.entries [eventIndex].logType);
			// Only action rounds, headlines and setup change the name or description; the other
			// events append lines to the detail text.
			switch (eventType)
			{
			// Turn and round boundary markers add no text.
			case GameEvent.EventType.LogBeginTurn:
				continue;
			case GameEvent.EventType.LogEndTurn:
				continue;
			case GameEvent.EventType.LogEndActionRound:
				continue;
			case GameEvent.EventType.LogBeginActionRound:
				Int32 logSourceInstanceID = gtl.entries [eventIndex].logSourceInstanceID;
				Int32 logTargetInstanceID = gtl.entries [eventIndex].logTargetInstanceID;
				Int32 logData = gtl.entries [eventIndex].logData;
				// logData holds the turn in bits 8..15 and the action index in bits 0..7; for
				// example, 0x0302 is turn 3, action 2.
				Int32 turnIndex = (logData >> 8) & 0xFF;
				Int32 actionIndex = (logData >> 0) & 0xFF;
				m_logItemCurrent.turnNumber = turnIndex; //Hack so log items are under turn names
				// Action index 0 is the headline phase, which also ensures the turn's header
				// exists and switches the view to that turn.
				if (actionIndex == 0)
				{
					logItemName = "Turn " + turnIndex.ToString() + ", Headline Phase";
					logItemDesc = "";
					NewLogItem (true, turnIndex);
				} else{
					// Superpower 0 is shown as USSR (-1) and any other value as US (1); the same
					// value picks the item's colour.
					logPlayerID = ( ts.m_GameWorld.GetSuperpowerFromPlayerID( logSourceInstanceID ) == 0 ? -1 : 1);
					logItemName = "Turn " + turnIndex.ToString() + ", " + (logPlayerID == -1 ? "USSR " : "US ") + "AR" + actionIndex.ToString();
					// The target id is a card object id; subtracting the instance-id offset gives
					// the index GetCardName expects, and the card cases below use the same
					// conversion.
					logItemDesc = TwilightCardDefinitions.GetCardName (logTargetInstanceID - GameOptions.k_gameObjectInstanceIDOffset);
				}
				continue;
			case GameEvent.EventType.LogBeginCardEvent:
				{
					int cardIndex = gtl.entries [eventIndex].logTargetInstanceID - GameOptions.k_gameObjectInstanceIDOffset;
					logItemDetail = logItemDetail + "Event: " + TwilightCardDefinitions.GetCardName(cardIndex) + "\n";
				}
				continue;
			case GameEvent.EventType.LogEndCardEvent:
				logItemDetail = logItemDetail + "\n";
				continue;
			case GameEvent.EventType.LogBeginOps:
				{
					string[] opsTypeMeaning = new string[]{ "Place Influence", "Coup", "Realignment", "Space Race" };
					Int32 opsType = gtl.entries [eventIndex].logData;
					Int32 opsPoints = gtl.entries [eventIndex].logTargetInstanceID;
					// An out-of-range type prints its number instead of a name.
					string opsTypeName = (opsType >= 0 && opsType < opsTypeMeaning.Length) ? opsTypeMeaning [opsType] : opsType.ToString ();
					logItemDetail = logItemDetail + opsTypeName + " (" + opsPoints.ToString () + " Ops):\n";
				}
				continue;
			case GameEvent.EventType.LogEndOps:
				logItemDetail = logItemDetail + "\n";
				continue;
			case GameEvent.EventType.LogInfluenceChange:
				{
					Int32 logSourceCountryID = gtl.entries [eventIndex].logSourceInstanceID;
					Int32 logTargetPlayerID = gtl.entries [eventIndex].logTargetInstanceID;
					Int32 logPacked_InfluenceHistory = gtl.entries [eventIndex].logData;
					// Bits 0..6 hold the amount, bit 7 set means removal, bits 8..15 hold the
					// round and bits 16..23 the turn. For example, 0x00030283 with target player 1
					// gives "US -3 in <country> [3][2]".
					Int32 logValue = logPacked_InfluenceHistory & 0x7F;
					Int32 logType = (logPacked_InfluenceHistory >> 7) & 0x1;
					Int32 logRound = (logPacked_InfluenceHistory >> 8) & 0xFF;
					Int32 logTurn = (logPacked_InfluenceHistory >> 16) & 0xFF;
					logItemDetail = logItemDetail + ((logTargetPlayerID == 0) ? "USSR " : "US ") + ((logType == 1) ? "-" : "+") + logValue.ToString ();
					logItemDetail = logItemDetail + " in " + Country.GetCountryDisplayName (logSourceCountryID);
					logItemDetail = logItemDetail + " [" + logTurn.ToString () + "][" + logRound.ToString () + "]" + "\n";
					continue;
				}
			case GameEvent.EventType.LogRevealHeadline:
				{
					Int32 logPlayerIndex = gtl.entries [eventIndex].logSourceInstanceID;
					Int32 logCardLabel = gtl.entries [eventIndex].logTargetInstanceID;
					Int32 logSuperpower = (int)ts.m_GameWorld.GetSuperpowerFromPlayerID (logPlayerIndex);
					string hlName = TwilightCardDefinitions.GetCardName (logCardLabel - GameOptions.k_gameObjectInstanceIDOffset);
					// Headlines are joined in the description, giving "A & B" after both sides'
					// headlines.
					logItemDesc = logItemDesc + (logItemDesc == "" ? "" : " & ") + hlName;

					logItemDetail = logItemDetail + ((logSuperpower == 0) ? "USSR " : "US ") + "Headlines " + hlName + "\n";
					continue;
				}
			case GameEvent.EventType.LogCoupResult:
				{
					Int32 logTargetCountryID = gtl.entries [eventIndex].logTargetInstanceID;
					Int32 packData0 = gtl.entries [eventIndex].logData; //sizeOfGameEventData-resultData0 [bit31 = reroll][bit24..30 = die roll][bit16..23 = ops][bit8..14 = modifer][bit15=modifySign][bit0..7=victoryMargin]
					// The roll uses only 7 bits because bit 31 is the reroll flag.
					Int32 isReroll = (packData0 >> 31) & 0x1;
					Int32 roll = (packData0 >> 24) & 0x7F;
					Int32 ops = (packData0 >> 16) & 0xFF;
					Int32 modifier = (packData0 >> 8) & 0x7F;
					Int32 modifierSign = (packData0 >> 15) & 0x01;
					Int32 victoryMargin = (packData0 >> 0) & 0xFF;

					if (isReroll == 0)
					{
						logItemDetail = logItemDetail + "Target: " + Country.GetCountryDisplayName (logTargetCountryID) + "\n";
					} else {
						// A reroll prints "REROLL! " in place of the target line.
						logItemDetail = logItemDetail + "REROLL! ";
					}

					Int32 signedModifier = (modifierSign == 1) ? -modifier : modifier;
					// Success needs a total above zero. For example, roll 4, ops 3, modifier +1
					// and victoryMargin 3 give 4 + 3 + 1 - 6 = 2, a SUCCESS.
					int realValue = roll + ops + signedModifier - (2 * victoryMargin);
					logItemDetail = logItemDetail + ((realValue > 0) ? "SUCCESS: " : "FAILURE: ") + roll.ToString () + " [ + " + ops.ToString ();
					if (modifier != 0)
					{
						logItemDetail = logItemDetail + " (" + ((modifierSign==1)?"-":"+") + modifier.ToString () + ") ";
					}
					logItemDetail = logItemDetail + " - 2x" + victoryMargin.ToString () + " = " + realValue.ToString () + " ]" + "\n";
					continue;
				}
			case GameEvent.EventType.LogRealignmentResult:
				{
					Int32 logCountryID = gtl.entries [eventIndex].logSourceInstanceID;
					Int32 logPackedData0 = gtl.entries [eventIndex].logData; //resultData0 [bits 24..31 = sourceRoll]+[bits 16..23 = sourceModifier]+[bit 23 = isSourceModuleNegatve]+[bits 8..15 -= destRoll]+[bits 0..7 = destModifier]+[bit 7 = isDestModuleNegatve]
					Int32 sourceRoll = (logPackedData0 >> 24) & 0xFF;
					// Each modifier takes 7 bits, and the top bit of its byte (bit 23 or bit 7) is
					// the sign, hence the 0x7F masks.
					Int32 sourceModifier = (logPackedData0 >> 16) & 0x7F;
					Int32 isSourceModifierNeg = (logPackedData0 >> 23) & 0x1;
					Int32 destRoll = (logPackedData0>>8) & 0xFF;
					Int32 destModifier = (logPackedData0 >> 0) & 0x7F;
					Int32 isDestModifierNeg = (logPackedData0 >> 7) & 0x1;
					Int32 signedSourceModifier = (isSourceModifierNeg==1)?-sourceModifier:sourceModifier;
					Int32 signedDestModifier = (isDestModifierNeg==1)?-destModifier:destModifier;
					logItemDetail = logItemDetail + "Target: " + Country.GetCountryDisplayName (logCountryID) + "\n";
					// The source roll is labelled USSR and the destination roll US; a total is
					// printed only when the modifier is nonzero.
					logItemDetail = logItemDetail + "USSR rolls " + sourceRoll.ToString ();
					if (sourceModifier != 0)
					{
						logItemDetail = logItemDetail + " (" + ((isSourceModifierNeg == 1) ? "-" : "+") + sourceModifier.ToString () + ") = " + (sourceRoll + signedSourceModifier).ToString ();
					}
					logItemDetail = logItemDetail + "\n";

					logItemDetail = logItemDetail+"US rolls " + destRoll.ToString ();
					if (destModifier != 0)
					{
						logItemDetail = logItemDetail + " (" + ((isDestModifierNeg == 1) ? "-" : "+") + destModifier.ToString () + ") = " + (destRoll + signedDestModifier).ToString ();
					}
					logItemDetail = logItemDetail + "\n";
					continue;
				}
			case GameEvent.EventType.LogWarResult:
				{
					Int32 logCountryID = gtl.entries [eventIndex].logTargetInstanceID;
					Int32 logPackedData0 = gtl.entries [eventIndex].logData; //resultData0 [bits 16..23 = roll]+[bits 8..15 = modifier]+[bit 15 = isModifierNegative]+[bits 0..7 = battleValue]
					Int32 roll = (logPackedData0>>16) & 0xFF;
					Int32 modifier = (logPackedData0>>8) & 0x7F;
					Int32 isModifierNeg = (logPackedData0 >> 15) & 0x1;
					Int32 battleValue = (logPackedData0 >> 0) & 0xFF;
					logItemDetail = logItemDetail + "War in " + Country.GetCountryDisplayName (logCountryID) + "\n";
					Int32 signedModifier = (isModifierNeg == 1) ? -modifier : modifier;
					Int32 adjustedResult = roll + signedModifier;
					// Victory needs roll plus signed modifier at or above battleValue. For
					// example, roll 3, modifier 1 with bit 15 set and battleValue 2 give 2 >= 2, a
					// VICTORY.
					logItemDetail = logItemDetail+((adjustedResult>=battleValue)?"VICTORY: ":"DEFEAT: ") + roll.ToString ();
					if (modifier != 0)
					{
						logItemDetail = logItemDetail + " (" + ((isModifierNeg == 1) ? "-" : "+") + modifier.ToString () + ") " ;
					}
					logItemDetail = logItemDetail+((adjustedResult>=battleValue)?" >= ":" < ")+battleValue.ToString()+"\n";
					continue;
				}
			case GameEvent.EventType.LogMilitaryOps:
				{
					Int32 logSource = gtl.entries [eventIndex].logSourceInstanceID;
					Int32 logOps = gtl.entries [eventIndex].logTargetInstanceID;
					// Here the raw source value is compared with 0, not mapped through
					// GetSuperpowerFromPlayerID.
					logItemDetail = logItemDetail + ((logSource == 0) ? "USSR " : "US ") + "Military Ops to " + logOps.ToString () + "\n";
					continue;
				}
			case GameEvent.EventType.LogDefconLevel:
				{
					Int32 logOldDefconLevel = gtl.entries [eventIndex].logSourceInstanceID;
					Int32 logNewDefconLevel = gtl.entries [eventIndex].logTargetInstanceID;
					// A lower new level is reported as degrading.
					logItemDetail = logItemDetail + "DEFCON " + (logOldDefconLevel > logNewDefconLevel ? "degrades to " : "improves to ") + logNewDefconLevel.ToString () + "\n";
					continue;
				}
			case GameEvent.EventType.LogVPTrack:
				{
					Int32 logOldVPTrack = gtl.entries [eventIndex].logSourceInstanceID;
					Int32 logNewVPTrack = gtl.entries [eventIndex].logTargetInstanceID;
					// Positive track values favour US and negative ones USSR, so a drop is a USSR
					// gain. For example, 2 to -1 gives "USSR gains 3 VP. Score is USSR 1."
					if (logOldVPTrack == logNewVPTrack)
					{
						logItemDetail = logItemDetail + "No VP awarded. ";
					} else {
						logItemDetail = logItemDetail + ((logOldVPTrack > logNewVPTrack) ? "USSR gains " : "US gains ") + Math.Abs(logOldVPTrack - logNewVPTrack).ToString () + " VP. ";
					}
					if (logNewVPTrack > 0)
					{
						logItemDetail = logItemDetail + "Score is US " + logNewVPTrack.ToString () + ".\n";
					}
					else if (logNewVPTrack < 0)
					{
						logItemDetail = logItemDetail + "Score is USSR " + (-logNewVPTrack).ToString () + ".\n";
					}
					else
					{
						logItemDetail = logItemDetail + "Score is even.\n";
					}
					continue;
				}

			case GameEvent.EventType.LogSpaceRaceResult:
				{
					Int32 logRoll = gtl.entries [eventIndex].logTargetInstanceID;
					Int32 logRequirement = gtl.entries [eventIndex].logData;

					// Success when the roll is at or below the requirement.
					logItemDetail = logItemDetail + "Die roll: " + logRoll.ToString () + ((logRoll<=logRequirement) ? " -- Success! " : " -- Failed! ") + "(Needed "+logRequirement.ToString()+" or less)\n";
					continue;
				}

			case GameEvent.EventType.LogSpaceRaceAdvance:
				{
					Int32 logPlayer = gtl.entries [eventIndex].logSourceInstanceID;
					Int32 logNewTrack = gtl.entries [eventIndex].logTargetInstanceID;
					Int32 logSuperpower = (int)ts.m_GameWorld.GetSuperpowerFromPlayerID (logPlayer);
					logItemDetail = logItemDetail + ((logSuperpower == 0) ? "USSR " : "US ") + "advances to " + logNewTrack.ToString () + " in the Space Race.\n";
					continue;
				}

			case GameEvent.EventType.LogDiscard:
				{
					Int32 logPlayer = gtl.entries [eventIndex].logSourceInstanceID;
					Int32 cardLabel = gtl.entries [eventIndex].logTargetInstanceID;

					Int32 logSuperpower = (int)ts.m_GameWorld.GetSuperpowerFromPlayerID (logPlayer);
					// Card label 0 means the player had no card to discard.
					if (cardLabel == 0)
					{
						logItemDetail = logItemDetail + ((logSuperpower == 0) ? "USSR" : "US") + " has no cards to discard\n";
					} else {
						int cardIndex = cardLabel - GameOptions.k_gameObjectInstanceIDOffset;
						logItemDetail = logItemDetail + ((logSuperpower == 0) ? "USSR" : "US") + " discards " + TwilightCardDefinitions.GetCardName( cardIndex ) + "\n";
					}
					continue;
				}

			case GameEvent.EventType.LogCardInPlayStatus:
				{
					Int32 logCard = gtl.entries [eventIndex].logSourceInstanceID;
					Int32 logStatus = gtl.entries [eventIndex].logData;
					int cardIndex = logCard - GameOptions.k_gameObjectInstanceIDOffset;
					// Any nonzero status means the card is in play.
					logItemDetail = logItemDetail + TwilightCardDefinitions.GetCardName( cardIndex ) + ((logStatus!=0)?" is now in play.\n":" is no longer in play.\n");
					continue;
				}
			case GameEvent.EventType.LogCancelAction:
				logItemDetail = logItemDetail + "Action Cancelled.\n";
				continue;

			case GameEvent.EventType.LogReportSides:
				{
					int logAdditionalBid = gtl.entries [eventIndex].logData; // [bits 0..31 = additionalBid]

					// One pinned buffer is reused for both players' info and freed at the end of
					// this case.
					byte[] pinfo_buffer = new byte[512];
					GCHandle pinfo_handle = GCHandle.Alloc(pinfo_buffer, GCHandleType.Pinned);
					IntPtr pinfo_addr = pinfo_handle.AddrOfPinnedObject();

					logItemName = "SETUP";

					// A player id of -1 marks an empty seat, which gets no line.
					if (ts.m_GameWorld.m_PlayerID[0] != -1)
					{
						TwilightLib.GetGamePlayerInfo (ts.m_GameWorld.m_PlayerID[0], pinfo_addr, pinfo_buffer.Length);
						GamePlayerInfo pinfo0 = (GamePlayerInfo)Marshal.PtrToStructure(pinfo_addr, typeof(GamePlayerInfo));
						logItemDetail = logItemDetail + pinfo0.displayName + " will play as USSR.\n";
					}

					if (ts.m_GameWorld.m_PlayerID[1] != -1)
					{
						TwilightLib.GetGamePlayerInfo (ts.m_GameWorld.m_PlayerID[1], pinfo_addr, pinfo_buffer.Length);
						GamePlayerInfo pinfo1 = (GamePlayerInfo)Marshal.PtrToStructure(pinfo_addr, typeof(GamePlayerInfo));
						logItemDetail = logItemDetail + pinfo1.displayName + " will play as USA.\n";
					}

					IntPtr gameParams = TwilightLib.GetGameParameters();
					GameParameters gPars = (GameParameters)Marshal.PtrToStructure(gameParams, typeof(GameParameters));

					// The bid part is logData minus the handicap from the game parameters, and a
					// positive result goes to US. For example, logData 2 with handicap 0 reports
					// "US +2", while with handicap 2 nothing is reported.
					int logAdditionalInfluence = logAdditionalBid - gPars.additionalInfluence;

					if (logAdditionalInfluence != 0) {
						logItemDetail = logItemDetail + "Additional Influence from bidding: " + ((logAdditionalInfluence > 0) ? "US +" : "USSR +") + Math.Abs(logAdditionalInfluence).ToString () + "\n";
					}

					if (gPars.additionalInfluence != 0) {
						logItemDetail = logItemDetail + "Handicap influence: " + ((gPars.additionalInfluence > 0) ? "US +" : "USSR +") + Math.Abs(gPars.additionalInfluence).ToString () + "\n";
					}

					if (gPars.scenario == (int)GameData.EScenario.STANDARD_GAME)
					{
						logItemDetail = logItemDetail + "Scenario: Standard\n";
					}
					else if (gPars.scenario == (int)GameData.EScenario.EARLY_WAR_SHORT_GAME)
					{
						logItemDetail = logItemDetail + "Scenario: Chinese Civil War\n";
					}
					else if (gPars.scenario == (int)GameData.EScenario.LATE_WAR_SHORT_GAME)
					{
						logItemDetail = logItemDetail + "Scenario: Late War\n";
					}
					else if (gPars.scenario == (int)GameData.EScenario.TURN_ZERO_SHORT_GAME)
					{
						logItemDetail = logItemDetail + "Scenario: Turn Zero\n";
					}

					// Each bit of additionalCardFlags is tested on its own and adds its own line.
					if ((gPars.additionalCardFlags & 8u) != 0)
					{
						logItemDetail = logItemDetail + "Alternative Space Race Track\n";
					}

					if ((gPars.additionalCardFlags & 1u) != 0)
					{
						logItemDetail = logItemDetail + "Optional Cards Added\n";
					}
					if ((gPars.additionalCardFlags & 2u) != 0)
					{
						logItemDetail = logItemDetail + "Promo Pack 1 Added\n";
					}
					if ((gPars.additionalCardFlags & 4u) != 0)
					{
						logItemDetail = logItemDetail + "Promo Pack 2 Added\n";
					}

					// The timer line is added only for online games.
					if (TwilightLib.GetIsOnlineGame())
					{
						Int32 seconds_per_player = TwilightLib.NetworkGetGameStartingTimer(TwilightLib.GetCurrentGameID());
						logItemDetail = logItemDetail + "Time per Player: " + PlayerTimers.GetTimeStringFromSeconds( seconds_per_player ) + "\n";
					}

					pinfo_handle.Free();
					continue;
				}
			case GameEvent.EventType.LogRevealCard:
				{
					Int32 logPlayer = gtl.entries [eventIndex].logSourceInstanceID;
					Int32 cardLabel = gtl.entries [eventIndex].logTargetInstanceID;

					Int32 logSuperpower = (int)ts.m_GameWorld.GetSuperpowerFromPlayerID (logPlayer);
					if (cardLabel == 0)
					{
						logItemDetail = logItemDetail + ((logSuperpower == 0) ? "USSR " : "US ") + "has no cards to reveal\n";
					} else {
						int cardIndex = cardLabel - GameOptions.k_gameObjectInstanceIDOffset;
						logItemDetail = logItemDetail + ((logSuperpower == 0) ? "USSR " : "US ") + "reveals " + TwilightCardDefinitions.GetCardName( cardIndex ) + "\n";
					}
					continue;
				}

			case GameEvent.EventType.LogPlayAdditionalCard:
				{
					Int32 logPlayer = gtl.entries [eventIndex].logSourceInstanceID;
					Int32 cardLabel = gtl.entries [eventIndex].logTargetInstanceID;

					Int32 logSuperpower = (int)ts.m_GameWorld.GetSuperpowerFromPlayerID (logPlayer);
					int cardIndex = cardLabel - GameOptions.k_gameObjectInstanceIDOffset;
					logItemDetail = logItemDetail + ((logSuperpower == 0) ? "USSR" : "US") + " plays " + TwilightCardDefinitions.GetCardName(cardIndex) + "\n";
					continue;
				}

			case GameEvent.EventType.LogTrapResult:
				{
					Int32 logPlayer = gtl.entries [eventIndex].logSourceInstanceID;
					Int32 cardLabel = gtl.entries [eventIndex].logTargetInstanceID;
					Int32 logRollResult = gtl.entries [eventIndex].logData;

					Int32 logSuperpower = (int)ts.m_GameWorld.GetSuperpowerFromPlayerID (logPlayer);
					int cardIndex = cardLabel - GameOptions.k_gameObjectInstanceIDOffset;
					logItemDetail = logItemDetail + ((logSuperpower == 0) ? "USSR " : "US ") + "discards " + TwilightCardDefinitions.GetCardName(cardIndex) + "\n";
					// A roll above 4 keeps the trap in effect.
					logItemDetail = logItemDetail + "Trap Roll: " + logRollResult.ToString() + ((logRollResult>4)?" > 4 -- Trap Remains in Effect\n":" <= 4 -- Trap Escaped\n");
					continue;
				}


			case GameEvent.EventType.LogBiddingResult:
				{
					Int32 bid0 = gtl.entries [eventIndex].logSourceInstanceID;
					Int32 bid1 = gtl.entries [eventIndex].logTargetInstanceID;
					// Bits 0 and 1 of logData tell whether player 0 and player 1 bid for the USA.
					bool usps0 = (gtl.entries [eventIndex].logData & 0x1) != 0;
					bool usps1 = (gtl.entries [eventIndex].logData & 0x2) != 0;

					Int32 playerID0 = ts.m_GameWorld.m_PlayerID [0];
					Int32 playerID1 = ts.m_GameWorld.m_PlayerID [1];

					byte[] pinfo_buffer = new byte[256];
					GCHandle pinfo_handle = GCHandle.Alloc(pinfo_buffer, GCHandleType.Pinned);
					IntPtr pinfo_addr = pinfo_handle.AddrOfPinnedObject();

					{
						TwilightLib.GetGamePlayerInfo (playerID0, pinfo_addr, pinfo_buffer.Length);
						GamePlayerInfo pinfo0 = (GamePlayerInfo)Marshal.PtrToStructure(pinfo_addr, typeof(GamePlayerInfo));
						logItemDetail = logItemDetail + pinfo0.displayName + " bids " + bid0.ToString () + " Influence for " + ((usps0 == true) ? "USA" : "USSR") + "\n";
					}

					{
						TwilightLib.GetGamePlayerInfo (playerID1, pinfo_addr, pinfo_buffer.Length);
						GamePlayerInfo pinfo1 = (GamePlayerInfo)Marshal.PtrToStructure(pinfo_addr, typeof(GamePlayerInfo));
						logItemDetail = logItemDetail + pinfo1.displayName + " bids " + bid1.ToString () + " Influence for " + ((usps1 == true) ? "USA" : "USSR") + "\n";
					}

					// Same side and same bid is reported as a tie.
					if (usps0 == usps1 && bid0 == bid1)
					{
						logItemDetail = logItemDetail + "TIE! Sides chosen randomly\n";
					}
					pinfo_handle.Free();
					continue;
				}

			case GameEvent.EventType.LogGrainSalesResult:
				{
					// Result of grain sales card
					Int32 logSource = gtl.entries [eventIndex].logSourceInstanceID;
					Int32 cardLabel = gtl.entries [eventIndex].logTargetInstanceID;
					Int32 logPlayed = gtl.entries [eventIndex].logData;

					// The revealing side is named as the opposite of the source's superpower, and
					// the source's own side plays the card or returns it; a nonzero logData means
					// it was played.
					Int32 logSuperpower = (int)ts.m_GameWorld.GetSuperpowerFromPlayerID (logSource);
					if (cardLabel == 0)
					{
						logItemDetail = logItemDetail + ((logSuperpower == 0) ? "US" : "USSR") + " has no cards in hand to reveal\n";
					} else {
						string cardName = TwilightCardDefinitions.GetCardName (cardLabel - GameOptions.k_gameObjectInstanceIDOffset);
						logItemDetail = logItemDetail + ((logSuperpower == 0) ? "US" : "USSR") + " reveals " + cardName + " from hand\n";
						if (logPlayed!=0)
						{
							logItemDetail = logItemDetail+((logSuperpower == 0)?"USSR":"US")+" plays "+cardName+"\n";
						} else {
							logItemDetail = logItemDetail+((logSuperpower == 0)?"USSR":"US")+" returns "+cardName+" to "+((logSuperpower == 0)?"US":"USSR")+"\n";
						}
					}
					continue;
				}

			case GameEvent.EventType.LogChernobyl:
				{
					Int32 logSource = gtl.entries [eventIndex].logSourceInstanceID;
					Int32 continentFlags = gtl.entries [eventIndex].logTargetInstanceID;
					Int32 logSuperpower = (int)ts.m_GameWorld.GetSuperpowerFromPlayerID (logSource);
					// Zero or negative flags add no text.
					if (continentFlags > 0)
					{
						logItemDetail = logItemDetail + ((logSuperpower == 0) ? "USSR" : "US") + " chooses ";
						switch (continentFlags)
						{
						case 3:
							logItemDetail = logItemDetail + "Europe\n";
							break;
						case 12:
							logItemDetail = logItemDetail + "Asia\n";
							break;
						case 16:
							logItemDetail = logItemDetail + "Middle East\n";
							break;
						case 32:
							logItemDetail = logItemDetail + "Africa\n";
							break;
						case 64:
							logItemDetail = logItemDetail + "Central America\n";
							break;
						case 128:
							logItemDetail = logItemDetail + "South America\n";
							break;
						default:
							break;
						}
					}
					continue;
				}

			case GameEvent.EventType.LogOlympics:
				{
					Int32 logSource = gtl.entries [eventIndex].logSourceInstanceID;
					Int32 logChoice = gtl.entries [eventIndex].logTargetInstanceID;
					Int32 logSuperpower = (int)ts.m_GameWorld.GetSuperpowerFromPlayerID (logSource);
					// As in grain sales, the chooser is named as the opposite of the source's
					// superpower; choice 1 means participate.
					logItemDetail = logItemDetail + ((logSuperpower == 0) ? "US" : "USSR") + " chooses to " + ((logChoice == 1) ? "participate in" : "boycott") + " the Olympics\n";
					continue;
				}
			case GameEvent.EventType.LogReshuffle:
				logItemDetail = logItemDetail + "*RESHUFFLE*\n";
				continue;
			default:
				// break leaves only the switch, so the loop still moves on to the next event.
				logItemDetail = logItemDetail + "UNKNOWN LOG ENTRY, TYPE: " + ((int)eventType).ToString () + "\n";
				break;
			}
		}

		// The texts are set once, after all events; an entry with no action-round or setup event
		// gets an empty name.
		logItem.SetItemName (logItemName, logPlayerID);
		logItem.SetItemDesc (logItemDesc);
		logItem.SetItemDetail (logItemDetail);

		handle.Free();
	}

	public void ScrollLogToRight()
	{
		m_scrollRect.horizontalNormalizedPosition = 1;
	}

	/// <summary>
	/// Syncs items with the native log count; nothing happens until both player seats are filled.
	/// </summary>
	public void UpdateGameLog()
	{
		TwilightStruggle ts = GameObject.Find ("/TwilightStruggle").GetComponent<TwilightStruggle> ();

		if (ts.m_GameWorld.m_PlayerID[0] == -1 || ts.m_GameWorld.m_PlayerID[1] == -1)
		{
			return; //No log entries anyway
		}

		int numLogEntries = TwilightLib.GetGameTurnLogCount ();

		// Restarts at the newest existing item so that it is rebuilt with any events added since
		// the last pass, while older items are not reread. For example, 5 items and 7 native
		// entries process indices 4, 5 and 6.
		int start_log_index = (m_logItemList.Count > 0)? (m_logItemList.Count-1) : (0);

		for (int logIndex = start_log_index; logIndex < numLogEntries; logIndex++)
		{
			UpdateSingleGameLogEntry (logIndex);
		}
	}

	/// <summary>
	/// Destroys every entry and header object and clears both lists before rebuilding from index 0;
	/// m_logItemCurrent is cleared so NewLogItem does not relabel a destroyed item.
	/// </summary>
	public void ResetGameLog()
	{
		foreach( GameLogItem logItem in m_logItemList )
		{
			Destroy (logItem.gameObject);
		}
		m_logItemList.Clear ();
		foreach( GameLogItem logItem in m_logItemListTurns )
		{
			Destroy (logItem.gameObject);
		}
		m_logItemListTurns.Clear ();
		m_logItemCurrent = null;

		UpdateGameLog ();
	}


}
