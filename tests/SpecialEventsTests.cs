// Tests of the rules engine's special events through the popups that show them on the game screen
// (tests/GameScene.cs builds it): bidding for sides, a war, a trap, a yes/no event, a DEFCON choice,
// a Turn Zero crisis, and the first tutorial played from its start to its end. Games against the AI
// are started on the engine with a known seed (the create-game screen draws one at random), so the
// player holds the card each test plays; the player's other decisions take the first option.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using Steamworks;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

public class SpecialEventsTests
{
	const int k_Player = 123;
	static readonly EPopups[] s_RollPopups = { EPopups.COUP, EPopups.REALIGN, EPopups.WAR, EPopups.SPACE_RACE, EPopups.SCORING, EPopups.TRAP, EPopups.RESULTS };

	static TwilightStruggle StartGame(int scenario, int chooseSidesMethod, uint seed, int additionalInfluence = 0, int opponentType = 2)
	{
		GameScene.Reset();
		PlayerPrefs.SetInt("Option_Announcements", 0);		// announcements close themselves
		var players = new AppPlayerData[2];
		for (int i = 0; i < 2; i++)
		{
			players[i].name = (i == 0) ? "Player" : "AI Player";
			players[i].id = (i == 0) ? k_Player : 456;
			players[i].playerType = i * opponentType;
			players[i].userAvatars = new ushort[2];
			players[i].userRatings = new ushort[2];
		}
		GCHandle handle = GCHandle.Alloc(new GameParameters { scenario = scenario, chooseSidesMethod = chooseSidesMethod, additionalInfluence = additionalInfluence }, GCHandleType.Pinned);
		TwilightLib.StartGame(handle.AddrOfPinnedObject(), 2, players, seed);
		handle.Free();
		return GameScene.BuildGameScreen();
	}

	// Runs frames until done holds: hands a hot-seat screen over, commits the player's moves, takes the
	// option choose gives (-1 or no choose: none) when no popup is up, and closes the result popups of
	// the AI's rolls.
	static void Play(TwilightStruggle ts, Func<bool> done, Func<int> choose = null)
	{
		Assert.True(GameScene.RunFramesUntil(() =>
		{
			if (done())
			{
				return true;
			}
			PopupManager popups = ts.m_PopupManager;
			if (ts.m_HotseatScreen.m_HotseatBase.activeSelf)
			{
				ts.OnHotseatScreenPressed();
			}
			else if (ts.m_ActionConfirmButton_Commit.activeSelf)
			{
				ts.OnActionConfirmButtonCommitPressed();
			}
			else if (Array.IndexOf(s_RollPopups, popups.GetActivePopup()) >= 0)
			{
				popups.GetPopup(popups.GetActivePopup()).OnActionButtonCheck();
			}
			else if (GameOptions.m_OptionCount > 0 && !popups.HasActiveOrHiddenPopup() && choose != null && choose() is int i && i >= 0)
			{
				GameOptions.SelectOption(i);
			}
			return false;
		}, 20000));
	}

	static int Option(ushort hint, int id = -1)
	{
		return Array.FindIndex(GameOptions.m_GameOption, 0, GameOptions.m_OptionCount, o => o.selectionHint == hint && (id < 0 || o.selectionID == id));
	}

	// The player's choices up to the card played: the first option, a headline other than the card.
	static Func<int> UpToCard(int card)
	{
		return () => Option(SelectionHint.SELECT_HEADLINE_EVENT) == 0 ? Array.FindIndex(GameOptions.m_GameOption, 0, GameOptions.m_OptionCount, o => o.selectionID != card) :
			Option(SelectionHint.PLAY_EVENT_CARD) == 0 ? -1 : 0;
	}

	static void ClickCountry(TwilightStruggle ts, int country)
	{
		typeof(Country).GetMethod("OnMouseUpAsButton", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(ts.m_GameWorld.GetCountry((ECountry)country), null);
	}

	// A state the engine writes (Get*State), or null when it has none.
	static T? State<T>(Func<IntPtr, int, int> get) where T : struct
	{
		GCHandle handle = GCHandle.Alloc(new byte[256], GCHandleType.Pinned);
		try
		{
			return get(handle.AddrOfPinnedObject(), 256) != 0 ? (T)Marshal.PtrToStructure(handle.AddrOfPinnedObject(), typeof(T)) : (T?)null;
		}
		finally
		{
			handle.Free();
		}
	}

	static bool Shows(TwilightStruggle ts, EPopups popup)
	{
		return ts.m_PopupManager.GetActivePopup() == popup;
	}

	static T Popup<T>(TwilightStruggle ts, EPopups popup) where T : Popup_Base
	{
		return (T)ts.m_PopupManager.GetPopup(popup);
	}

	[Fact]
	public void BidWinsTheSideAndThePopupShowsTheBids()
	{
		TwilightStruggle ts = StartGame(0, 3, 11);
		ActionPopup_Bidding bidding = Popup<ActionPopup_Bidding>(ts, EPopups.BIDDING);
		Play(ts, () => Shows(ts, EPopups.BIDDING) && bidding.m_baseNodeAction.activeSelf);
		bidding.OnUpArrowPress();
		bidding.OnUpArrowPress();
		bidding.OnArrowRelease();
		bidding.m_toggleUSA.isOn = true;
		bidding.OnActionButtonCheck();

		Play(ts, () => bidding.m_baseNodeResults.activeSelf);
		Assert.Equal("Player", bidding.m_player1Name.text);
		Assert.Equal("2", bidding.m_player1Bid.text);
		Assert.Equal("USA", bidding.m_localPlayerSideText.text);
		Assert.Equal(EPlayer.US, ts.m_GameWorld.GetSuperpowerFromPlayerID(k_Player));
		// outbid for the USSR while bidding for the USA, the player is the USA
		bidding.UpdateDisplayResults("AI Player", "Player", 3, 2, (int)ETwilightEnums.ESuperpower.SUPERPOWER_SOVIET, (int)ETwilightEnums.ESuperpower.SUPERPOWER_US, 0);
		Assert.Equal("AI Player", bidding.m_winnerName.text);
		Assert.Equal("USA", bidding.m_localPlayerSideText.text);
		GameScene.AssertNoExceptions();
	}

	[Fact]
	public void WarIsPreviewedRolledAndResolved()
	{
		TwilightStruggle ts = StartGame(0, 0, 4);
		ActionPopup_War war = Popup<ActionPopup_War>(ts, EPopups.WAR);
		Play(ts, () => Option(SelectionHint.PLAY_EVENT_CARD, 111) >= 0, UpToCard(111));
		GameOptions.SelectOptionByInstanceIDAndHint(111, SelectionHint.PLAY_EVENT_CARD);
		Play(ts, () => Option(SelectionHint.SELECT_PLAY_EVENT) >= 0);
		GameOptions.SelectOptionByInstanceIDAndHint(111, SelectionHint.SELECT_PLAY_EVENT);
		Play(ts, () => Option(SelectionHint.SELECT_WAR_COUNTRY, (int)ECountry.SOUTHKOREA) >= 0);
		ClickCountry(ts, (int)ECountry.SOUTHKOREA);

		Play(ts, () => Shows(ts, EPopups.WAR));
		Assert.Equal("W A R   I N   S O U T H   K O R E A", war.m_titleText.text.TrimEnd());
		Assert.Equal("4", war.m_rollTargetText.text);
		Assert.True(war.m_rightSidePreview.activeSelf);
		war.OnActionButtonRoll();
		Play(ts, () => Shows(ts, EPopups.WAR) && war.m_rightSideResult.activeSelf);
		GameData.PlayerWarCountryState s = State<GameData.PlayerWarCountryState>((p, size) => TwilightLib.GetGamePlayerWarCountryState(k_Player, (int)ECountry.SOUTHKOREA, p, size)).Value;
		bool won = s.war_die_result + s.war_die_adjust_adjacent_control + s.war_die_adjust_opponent_control + s.war_die_adjust_chinese_civil_war >= s.war_success_roll_target;
		Assert.Equal(won ? "SUCCESS!" : "FAILURE...", war.m_dieDisplayMessageText.text);

		war.OnActionButtonCheck();
		Play(ts, () => ts.m_GameWorld.m_MilitaryOps[(int)EPlayer.USSR] == 2);
		Country korea = ts.m_GameWorld.GetCountry(ECountry.SOUTHKOREA);
		Assert.Equal((s.war_country_after_influence_ussr, s.war_country_after_influence_usa), (korea.USSRInfluence, korea.USInfluence));
		GameScene.AssertNoExceptions();

		// hot-seat (the second player local too): the US places its 3 additional influence in Israel,
		// takes Jordan and Egypt with the Marshall Plan's operations and Lebanon with NATO's while the
		// USSR spends its own cards elsewhere; its Arab-Israeli War then needs an 8, out of a die's reach
		ts = StartGame(0, 0, 5, 3, 1);
		war = Popup<ActionPopup_War>(ts, EPopups.WAR);
		war.m_FailureDiceLocators = war.m_FailureDiceLocators.Take(6).ToArray();		// a die's six faces, as the scene has them
		war.m_SuccessDiceLocators = war.m_SuccessDiceLocators.Take(6).ToArray();
		var moves = new Queue<(ushort Hint, int ID)>(new (ushort, int)[] {
			(SelectionHint.SELECT_HEADLINE_EVENT, 115), (SelectionHint.SELECT_HEADLINE_EVENT, 110),
			(SelectionHint.PLAY_EVENT_CARD, 130), (SelectionHint.SELECT_OPERATIONS_INFLUENCE, 130),
			(SelectionHint.PLAY_EVENT_CARD, 123), (SelectionHint.SELECT_OPERATIONS_INFLUENCE, 123),
			(SelectionHint.OPERATIONS_INFLUENCE_COUNTRY, (int)ECountry.JORDAN), (SelectionHint.OPERATIONS_INFLUENCE_COUNTRY, (int)ECountry.JORDAN),
			(SelectionHint.OPERATIONS_INFLUENCE_COUNTRY, (int)ECountry.EGYPT), (SelectionHint.OPERATIONS_INFLUENCE_COUNTRY, (int)ECountry.EGYPT),
			(SelectionHint.PLAY_EVENT_CARD, 107), (SelectionHint.SELECT_OPERATIONS_INFLUENCE, 107),
			(SelectionHint.PLAY_EVENT_CARD, 121), (SelectionHint.SELECT_OPERATIONS_INFLUENCE, 121),
			(SelectionHint.OPERATIONS_INFLUENCE_COUNTRY, (int)ECountry.LEBANON),
			(SelectionHint.PLAY_EVENT_CARD, 113), (SelectionHint.SELECT_PLAY_EVENT, 113), (SelectionHint.SELECT_WAR_COUNTRY, (int)ECountry.ISRAEL) });
		Play(ts, () => Shows(ts, EPopups.WAR), () =>
		{
			int i = moves.Count > 0 ? Option(moves.Peek().Hint, moves.Peek().ID) : -1;
			if (i >= 0)
			{
				moves.Dequeue();
				return i;
			}
			return Math.Max(0, Option(SelectionHint.PLACE_INFLUENCE_COUNTRY, (int)ECountry.ISRAEL));
		});
		Assert.Equal("-4", war.m_modifierText.text);
		Assert.Equal("100%", war.m_FailureChanceText.text);
		Assert.All(war.m_FailureDiceLocators, die => Assert.True(die.activeSelf));
		Assert.All(war.m_SuccessDiceLocators, die => Assert.False(die.activeSelf));
		GameScene.AssertNoExceptions();
	}

	[Fact]
	public void TrapHoldsThePlayerUntilTheDiscardRollsItsEscape()
	{
		// the USSR plays Bear Trap for its operations: the US event traps the USSR
		TwilightStruggle ts = StartGame(2, 0, 5);
		ActionPopup_Trap trap = Popup<ActionPopup_Trap>(ts, EPopups.TRAP);
		Play(ts, () => Option(SelectionHint.PLAY_EVENT_CARD, 144) >= 0, UpToCard(144));
		GameOptions.SelectOptionByInstanceIDAndHint(144, SelectionHint.PLAY_EVENT_CARD);
		Play(ts, () => Option(SelectionHint.SELECT_OPERATIONS_INFLUENCE) >= 0);
		GameOptions.SelectOptionByInstanceIDAndHint(144, SelectionHint.SELECT_OPERATIONS_INFLUENCE);

		Play(ts, () => Shows(ts, EPopups.TRAP), () => Option(SelectionHint.OPERATIONS_INFLUENCE_COUNTRY));
		Assert.Equal("B E A R   T R A P", trap.m_titleText.text.TrimEnd());
		Assert.False(trap.m_skipButton.activeSelf);
		// shown as the side that is not trapped (a hot-seat hand-over), it still shows the USSR's trap
		trap.ReturnCard(false);
		trap.UpdateDisplay(456, 0);
		Assert.Equal("B E A R   T R A P", trap.m_titleText.text.TrimEnd());
		Assert.True(GameScene.Get<GameObject>(trap, "m_USSR_Display").activeSelf);
		// a card dragged onto the popup's drop zone: its option is taken and the popup cleared (TwilightCard)
		GameOption discard = GameOptions.m_GameOption[Option(SelectionHint.DISCARD_CARD_FOR_TRAP)];
		DragObject card = ts.m_GameWorld.GetCardObject((ECard)(discard.selectionID - GameOptions.k_gameObjectInstanceIDOffset)).GetComponent<DragObject>();
		var pointer = new PointerEventData(null) { pointerEnter = trap.transform.Find("DropZone").gameObject };
		card.OnBeginDrag(pointer);
		card.OnEndDrag(pointer);
		Assert.Equal(EPopups.NONE, ts.m_PopupManager.GetActivePopup());

		Play(ts, () => Shows(ts, EPopups.TRAP) && trap.m_rightSideResult.activeSelf);
		bool escaped = trap.m_dieMessage.text == "SUCCESS!";
		Assert.Equal(escaped, State<GameData.PlayerTrapState>((p, size) => TwilightLib.GetGamePlayerTrapState(k_Player, p, size)) == null);
		trap.OnActionButtonCheck();
		Play(ts, () => ts.m_GameWorld.m_CardLocation[discard.selectionID - GameOptions.k_gameObjectInstanceIDOffset] == ECardLocation.DISCARDED);
		GameScene.AssertNoExceptions();
	}

	// Late war, the USSR holds How I Learned to Stop Worrying and Wargames: the DEFCON choice of the first.
	static TwilightStruggle SetDefcon(int level)
	{
		TwilightStruggle ts = StartGame(2, 0, 49);
		ActionPopup_Defcon defcon = Popup<ActionPopup_Defcon>(ts, EPopups.DEFCON);
		Play(ts, () => Option(SelectionHint.PLAY_EVENT_CARD, 146) >= 0, UpToCard(146));
		GameOptions.SelectOptionByInstanceIDAndHint(146, SelectionHint.PLAY_EVENT_CARD);
		Play(ts, () => Option(SelectionHint.SELECT_PLAY_EVENT) >= 0);
		GameOptions.SelectOptionByInstanceIDAndHint(146, SelectionHint.SELECT_PLAY_EVENT);
		Play(ts, () => Shows(ts, EPopups.DEFCON));
		defcon.DefconButtonPressed(level - 1);
		defcon.OnActionButtonCheck();
		Play(ts, () => ts.m_GameWorld.m_DefconLevel == level && ts.m_ActionConfirmButton_Commit.activeSelf);
		return ts;
	}

	[Fact]
	public void DefconChoiceSetsTheLevel()
	{
		TwilightStruggle ts = SetDefcon(3);
		Assert.Equal(5, ts.m_GameWorld.m_MilitaryOps[(int)EPlayer.USSR]);
		GameScene.AssertNoExceptions();
	}

	[Fact]
	public void YesEndsTheGameOnWargames()
	{
		TwilightStruggle ts = SetDefcon(2);
		ActionPopup_YesNo yesNo = Popup<ActionPopup_YesNo>(ts, EPopups.YES_NO);
		Play(ts, () => Option(SelectionHint.PLAY_EVENT_CARD, 200) >= 0);
		GameOptions.SelectOptionByInstanceIDAndHint(200, SelectionHint.PLAY_EVENT_CARD);
		Play(ts, () => Option(SelectionHint.SELECT_PLAY_EVENT) >= 0);
		GameOptions.SelectOptionByInstanceIDAndHint(200, SelectionHint.SELECT_PLAY_EVENT);

		Play(ts, () => Shows(ts, EPopups.YES_NO));
		Assert.Equal("End the Game", yesNo.m_buttonsLarge[0].m_text.text);
		int vp = ts.m_GameWorld.m_VPTrack;
		yesNo.OnButtonPressedLarge(0);
		DetailsPopup_GameOver gameOver = Popup<DetailsPopup_GameOver>(ts, EPopups.DETAILS_GAME_OVER);
		Play(ts, () => Shows(ts, EPopups.DETAILS_GAME_OVER));
		Assert.Equal(vp + 6, ts.m_GameWorld.m_VPTrack);
		Assert.Equal((int)GameOverType.Wargames, gameOver.GetEndType());
		GameScene.AssertNoExceptions();
	}

	[Fact]
	public void TurnZeroCrisisIsRolledWithTheStatecraftCards()
	{
		HashSet<uint> owned = (HashSet<uint>)typeof(SteamApps).GetField("s_ownedAppIds", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
		owned.Add(558480);
		try
		{
			GameScene.Reset();
			UI_OfflineCreateGame create = GameScene.BuildScreen<UI_OfflineCreateGame>();
			Host.RunFrame();
			create.OnEnterMenu();
			create.m_StandardGame.isOn = false;
			create.m_turnZero.isOn = true;
			create.CreateGame();
			Host.RunFrame();
		}
		finally
		{
			owned.Remove(558480);
		}
		TwilightStruggle ts = GameScene.BuildGameScreen();
		ActionPopup_Crisis crisis = Popup<ActionPopup_Crisis>(ts, EPopups.TURN_ZERO);
		GameObject check = GameScene.Get<GameObject>(crisis, "m_ActionButton_Check");
		check.SetActive(false);		// as the scene has it: shown with a result
		Play(ts, () => Option(SelectionHint.SELECT_STATECRAFT_CARD) >= 0, () => 0);
		Assert.True(crisis.gameObject.activeSelf);
		ushort statecraft = GameOptions.m_GameOption[Option(SelectionHint.SELECT_STATECRAFT_CARD)].selectionID;
		DragObject card = ts.m_GameWorld.GetCardObject((ECard)(statecraft - GameOptions.k_gameObjectInstanceIDOffset)).GetComponent<DragObject>();
		var pointer = new PointerEventData(null) { pointerEnter = ts.GetDragManager().m_DragTargetZones[(int)InterfaceSelectionHints.EDragTargetType.E_DRAGTARGET_STATECRAFT].gameObject };
		card.OnBeginDrag(pointer);
		card.OnEndDrag(pointer);

		Play(ts, () => check.activeSelf);
		var s = State<GameData.CrisisCardResolutionState>(TwilightLib.GetCrisisCardResolutionState).Value;
		Assert.Equal((int)ECard.YALTAANDPOTSDAMCONFERENCES + GameOptions.k_gameObjectInstanceIDOffset, s.crisis_card_instance_id);
		Assert.Equal(statecraft, GameWorld.m_LocalPlayerSuperpower == EPlayer.US ? s.statecraft_card_usa : s.statecraft_card_ussr);
		CrisisCardResultDisplay slot = GameScene.Get<CrisisCardResultDisplay[]>(GameScene.Get<CrisisCardResultPanel>(ts, "m_CrisisCardResultPanel"), "m_CrisisCardResultDisplays")[0];
		Assert.Equal((int)ECard.YALTAANDPOTSDAMCONFERENCES, slot.m_CrisisCardNumber);
		Assert.Equal(GameScene.Get<TMP_Text>(crisis, "m_ResultValue").text, slot.m_CrisisCardResult.ToString());
		// the popup's buttons shown again show its check button
		crisis.OnActionButtonCheck();
		Assert.False(check.activeSelf);
		crisis.ShowPopupButtons();
		Assert.True(check.activeSelf);
		GameScene.AssertNoExceptions();
	}

	[Fact]
	public void FirstTutorialIsPlayedToItsEnd()
	{
		GameScene.Reset();
		PlayerPrefs.SetInt("Option_Announcements", 0);
		UIC_OfflineGameList list = GameScene.BuildScreen<UIC_OfflineGameList>();
		Host.RunFrame();
		list.OnTutorialPressed(0);
		Host.RunFrame();
		TwilightStruggle ts = GameScene.BuildGameScreen();
		Assert.True(GameScene.RunFramesUntil(() => ts.GetTutorial() != null));
		Tutorial tutorial = ts.GetTutorial();
		DragObject dragged = null;
		TutorialStep shown = null;
		int frames = 0;
		// the player does what each step asks once its option (or popup) is there
		Assert.True(GameScene.RunFramesUntil(() =>
		{
			if (ts.GetTutorial() == null)
			{
				return true;
			}
			TutorialStep step = tutorial.GetCurrentStep();
			frames = (step == shown) ? frames + 1 : 0;
			shown = step;
			if (frames < 10)
			{
				return false;
			}
			ushort hint = step.m_SelectionHint, id = step.m_SelectionID;
			Popup_Base popup = ts.m_PopupManager.GetPopup(ts.m_PopupManager.GetActivePopup());
			if (step.m_StepType == TutorialStepType.TextPopup)
			{
				ts.OnActionConfirmButtonTutorialPressed();
			}
			else if (step.m_StepType != TutorialStepType.UserAction)
			{
				return false;
			}
			else if ((step.m_StepFlags & 0xC00) != 0)		// the popup's Roll or Commit button
			{
				if (popup != null && hint == SelectionHint.PLAY_SCORING_CARD)
				{
					popup.OnActionButtonCommit();
				}
				else if (popup != null)
				{
					popup.OnActionButtonRoll();
				}
			}
			else if (GameOptions.IsSelectableInstanceIDWithHint(id, hint) && id < GameOptions.k_gameObjectInstanceIDOffset)
			{
				ClickCountry(ts, id);
			}
			else if (GameOptions.IsSelectableInstanceIDWithHint(id, hint) && (hint == SelectionHint.PLAY_EVENT_CARD || hint == SelectionHint.PLAY_EVENT_CARD_REVEALED))
			{
				dragged = ts.m_GameWorld.GetCardObject((ECard)(id - GameOptions.k_gameObjectInstanceIDOffset)).GetComponent<DragObject>();
				dragged.OnBeginDrag(new PointerEventData(null));
			}
			else if (GameOptions.IsSelectableInstanceIDWithHint(id, hint))
			{
				// dropped on the banner of the option (a card played goes on from its drag)
				DragSelectionHintDefinition zone = InterfaceSelectionHints.m_DragSelectionHintMapping.First(d => d.m_SelectionHint == hint);
				var pointer = new PointerEventData(null) { pointerEnter = ts.GetDragManager().m_DragTargetZones[zone.m_DragTargetZoneIndex].gameObject };
				dragged = dragged ?? ts.m_GameWorld.GetCardObject((ECard)(id - GameOptions.k_gameObjectInstanceIDOffset)).GetComponent<DragObject>();
				if (hint == SelectionHint.SELECT_HEADLINE_EVENT || hint == SelectionHint.PLAY_SCORING_CARD)
				{
					dragged.OnBeginDrag(pointer);
				}
				dragged.OnEndDrag(pointer);
				dragged = null;
			}
			return false;
		}, 20000));
		Assert.True(tutorial.IsCompleted());
		Assert.Equal(1, PlayerPrefs.GetInt("CompletedTutorial", 0));
		Assert.Equal(2, ts.m_GameWorld.m_Turn);
		GameScene.AssertNoExceptions();
	}
}
