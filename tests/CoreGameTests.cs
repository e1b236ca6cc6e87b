// Tests of the core game as the game screen plays it with the rules engine: a game against the AI
// to its end, the hot-seat hand-over, a coup, a realignment, a space race attempt and a scoring card
// shown by their popups, undo and commit, a saved game resumed from the game list, and an online
// game between two accounts. The local player acts as on screen (Act): glowing countries clicked,
// cards dragged onto the action banners, the popups' and the screen's buttons pressed.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

public class CoreGameTests
{
	static int s_Clicks;

	public CoreGameTests()
	{
		GameScene.Reset();
		// as the settings menu stores "no announcements" and the fast animations
		PlayerPrefs.SetInt("Option_Announcements", (int)MedalAndAnnouncementManager.AnnouncementOption.ANN_None);
		PlayerPrefs.SetInt("Option_AnimSpeeds", (int)GameManager.AnimSpeed.FAST);
		s_Clicks = 0;
	}

	// Runs frames of a quarter second, the local player answering what the screen shows, until the
	// condition holds after one.
	static bool PlayUntil(TwilightStruggle ts, Func<bool> condition, int maxFrames = 4000)
	{
		for (int frame = 0; frame < maxFrames; frame++)
		{
			Host.RunFrame(0.25f);
			if (condition())
			{
				return true;
			}
			Act(ts);
		}
		return false;
	}

	static bool IsCountry(ushort id)
	{
		return id >= 3 && id < (int)ECountry.MAX;
	}

	static GameObject Card(TwilightStruggle ts, ushort id)
	{
		return ts.m_GameWorld.GetCardObject((ECard)(id - GameOptions.k_gameObjectInstanceIDOffset));
	}

	// The options with the hint that the screen shows: their country or card glows.
	static GameOption[] Shown(TwilightStruggle ts, ushort hint)
	{
		return GameOptions.m_GameOption.Take(GameOptions.m_OptionCount).Where(o => o.isHidden == 0 && o.selectionHint == hint &&
			(IsCountry(o.selectionID) ? ts.m_GameWorld.GetCountry((ECountry)o.selectionID).m_goGlow.activeSelf :
			GameScene.Get<GameObject>(Card(ts, o.selectionID).GetComponent<TwilightCard>(), "m_ActiveGlowDisplay").activeSelf)).ToArray();
	}

	static void Click(TwilightStruggle ts, ushort country)
	{
		Country target = ts.m_GameWorld.GetCountry((ECountry)country);
		Assert.True(target.GetComponent<Collider>().enabled);
		typeof(Country).GetMethod("OnMouseUpAsButton", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(target, null);
	}

	// Drags the card onto the action banner of its option with the hint, once the screen shows it.
	static void Drag(TwilightStruggle ts, ushort card, ushort hint)
	{
		DragObject drag = Card(ts, card).GetComponent<DragObject>();
		drag.OnBeginDrag(new PointerEventData(null));
		Assert.True(ts.GetDragManager().IsDraggingObject());
		DragTargetZone banner = ts.GetDragManager().m_DragTargetZones[InterfaceSelectionHints.m_DragSelectionHintMapping.First(d => d.m_SelectionHint == hint).m_DragTargetZoneIndex];
		Assert.True((banner.enabled && banner.gameObject.activeInHierarchy) || GameScene.RunFramesUntil(() => banner.enabled && banner.gameObject.activeInHierarchy, 120));
		drag.OnEndDrag(new PointerEventData(null) { pointerEnter = banner.gameObject });
	}

	static readonly ushort[] k_CardPlays = { SelectionHint.PLAY_SCORING_CARD, SelectionHint.SELECT_HEADLINE_EVENT, SelectionHint.PLAY_EVENT_CARD };

	// One action of the local player on what the screen shows: a popup's button, the hot-seat
	// overlay, the commit or "none" button, a country (in turn), a card played for its influence,
	// or else the first other option.
	static void Act(TwilightStruggle ts)
	{
		Popup_Base popup = ts.m_PopupManager.GetPopup(ts.m_PopupManager.GetActivePopup());
		ActionPopup_YesNo choice = popup as ActionPopup_YesNo;
		GameOption[] options = GameOptions.m_GameOption.Take(GameOptions.m_OptionCount).Where(o => o.isHidden == 0).ToArray();
		GameOption[] countries = options.SelectMany(o => IsCountry(o.selectionID) ? Shown(ts, o.selectionHint) : new GameOption[0]).Distinct().ToArray();
		GameOption card = k_CardPlays.SelectMany(hint => Shown(ts, hint)).FirstOrDefault();
		int other = Array.FindIndex(GameOptions.m_GameOption, 0, GameOptions.m_OptionCount, o => o.isHidden == 0 && !IsCountry(o.selectionID) &&
			!k_CardPlays.Contains(o.selectionHint) && o.selectionHint != SelectionHint.SPECIAL_CARD_INTERFACE && o.selectionHint != SelectionHint.CANCEL);
		if (popup is DetailsPopup_GameOver)
		{
			return;
		}
		if (popup is DetailsPopup_FinalScoring)
		{
			ts.OnMapDetailsPopupFinalScoringDonePressed(0);
		}
		else if (choice != null && choice.m_buttons[0].m_base.activeSelf)
		{
			choice.OnButtonPressed(0);
		}
		else if (popup != null)
		{
			Press(popup);
		}
		else if (ts.m_HotseatScreen.m_HotseatBase.activeSelf && TwilightLib.GetIsHotseatGame())
		{
			ts.OnHotseatScreenPressed();
		}
		else if (ts.m_ActionConfirmButton_Commit.activeSelf)
		{
			ts.OnActionConfirmButtonCommitPressed();
		}
		else if (ts.m_ActionConfirmButton_None.activeSelf)
		{
			ts.OnActionButtonNonePressed();
		}
		else if (countries.Length > 0)
		{
			Click(ts, countries[s_Clicks++ % countries.Length].selectionID);
		}
		else if (card.selectionID != 0)
		{
			Drag(ts, card.selectionID, card.selectionHint == SelectionHint.PLAY_EVENT_CARD ? SelectionHint.SELECT_OPERATIONS_INFLUENCE : card.selectionHint);
		}
		else if (other >= 0)
		{
			GameOptions.SelectOption(other);
		}
	}

	// Presses the popup's button that goes on: check the result, commit, roll.
	static void Press(Popup_Base popup)
	{
		foreach (string button in new[] { "Check", "Commit", "Roll" })
		{
			FieldInfo field = popup.GetType().GetField("m_ActionButton_" + button, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			if (field != null && ((GameObject)field.GetValue(popup)).activeSelf)
			{
				popup.GetType().GetMethod("OnActionButton" + button).Invoke(popup, null);
				return;
			}
		}
		popup.OnActionButtonCheck();
	}

	// The popup's preview of a choice (its result part hidden) rolled with its Roll button: the
	// popup showing the result.
	static T RollFromPreview<T>(TwilightStruggle ts, EPopups which, string result) where T : Popup_Base
	{
		T popup = (T)ts.m_PopupManager.GetPopup(which);
		GameObject shown = GameScene.Get<GameObject>(popup, result);
		Assert.True(GameScene.RunFramesUntil(() => popup.gameObject.activeSelf));
		Assert.False(shown.activeSelf);
		popup.OnActionButtonRoll();
		Assert.True(GameScene.RunFramesUntil(() => popup.gameObject.activeSelf && shown.activeSelf));
		return popup;
	}

	// The die a popup's image shows.
	static int Die(Popup_Base popup, string image)
	{
		Sprite[] dice = GameScene.Get<Sprite[]>(popup, "m_dieSprites");
		return Array.IndexOf(dice, GameScene.Get<GameObject>(popup, image).GetComponent<Image>().sprite) + 1;
	}

	// The influence on the map once the markers on their way have arrived.
	static (int, int)[] Influence(TwilightStruggle ts)
	{
		Assert.True(GameScene.RunFramesUntil(() => !ts.GetAnimationManager().IsAnimationToDestination((int)EAnimationLocator.COUNTRY)));
		return Enumerable.Range((int)ECountry.CANADA, ECountry.CHINA - ECountry.CANADA).Select(c => ts.m_GameWorld.GetCountry((ECountry)c)).Select(c => (c.USSRInfluence, c.USInfluence)).ToArray();
	}

	// Plays on until the player (the US) may play a card, then drags the card of his side (or
	// neither side) with the most operations onto the banner of the use (for the space race, a card
	// of two operations or more first, of either side).
	static void PlayCardFor(TwilightStruggle ts, ushort use)
	{
		Assert.True(PlayUntil(ts, () => Shown(ts, SelectionHint.PLAY_EVENT_CARD).Length > 0));
		Func<ushort, TwilightCardDefinition> card = id => TwilightCardDefinitions.GetCardDefinition(id - GameOptions.k_gameObjectInstanceIDOffset);
		Drag(ts, Shown(ts, SelectionHint.PLAY_EVENT_CARD).Select(o => o.selectionID).Where(id => id != GameOptions.k_gameObjectInstanceIDOffset + (int)ECard.THECHINACARD)
			.OrderBy(id => use == SelectionHint.SELECT_SPACE_RACE && card(id).OperationsPoints < 2).ThenBy(id => card(id).Faction == TwilightCardDefinition.ECardFaction.E_CARDFACTION_USSR)
			.ThenByDescending(id => card(id).OperationsPoints).First(), use);
	}

	[Fact]
	public void GameAgainstTheAIIsPlayedThroughItsOptionsToGameOver()
	{
		TwilightStruggle ts = GameScene.StartOfflineGame();
		Assert.True(PlayUntil(ts, () => ts.m_PopupManager.GetActivePopup() == EPopups.DETAILS_GAME_OVER, 20000));
		DetailsPopup_GameOver over = (DetailsPopup_GameOver)ts.m_PopupManager.GetPopup(EPopups.DETAILS_GAME_OVER);
		Assert.Equal(new[] { "AI Player", "Player" }, new[] { over.m_NameWinner.text, over.m_NameLoser.text }.OrderBy(name => name));
		Assert.InRange(over.GetEndType(), (int)GameOverType.VictoryPoints, (int)GameOverType.HeldCards);
		Assert.NotEqual("The Game has Ended!", over.m_WinConditionText.text);
		if (over.GetEndType() == (int)GameOverType.VictoryPoints)
		{
			Assert.Equal(over.GetIsWinnerUSA(), ts.m_GameWorld.m_VPTrack >= 20);
		}
		Assert.Equal("Game Over", GameOptions.m_OptionPrompt);
		// the winner's music plays alone: the DEFCON tracks are not started again over it
		Host.RunFrames(2);
		Assert.True(ts.m_musicHandler.m_audio[over.GetIsWinnerUSA() ? 1 : 0].isPlaying);
		Assert.DoesNotContain(ts.m_musicHandler.m_audio.Skip(2).Take(4), track => track.isPlaying);
		GameScene.AssertNoExceptions();
	}

	[Fact]
	public void HotSeatScreenGoesToThePlayerWhoDecidesNext()
	{
		UI_OfflineCreateGame create = GameScene.BuildScreen<UI_OfflineCreateGame>();
		Host.RunFrame();
		create.OnEnterMenu();
		create.OnPlayerRPressed();
		create.CreateGame();
		Host.RunFrame();
		TwilightStruggle ts = GameScene.BuildGameScreen();
		HotseatOverlay overlay = ts.m_HotseatScreen;

		// the USSR sets up first: its player is called to the screen
		Assert.True(GameScene.RunFramesUntil(() => LoadLevelSplashScreen.instance.IsLoadSequenceComplete()));
		Assert.True(overlay.m_HotseatBase.activeSelf && overlay.m_USSRPhasingPlayerBase.activeSelf && !overlay.m_USAPhasingPlayerBase.activeSelf);
		Assert.Equal("SETUP", overlay.m_USSR_RoundText.text);
		int ussr = ts.GetLocalPlayerIndex();
		ts.OnHotseatScreenPressed();
		Assert.True(GameScene.RunFramesUntil(() => Shown(ts, SelectionHint.PLACE_INFLUENCE_COUNTRY).Any(o => o.selectionID == (ushort)ECountry.POLAND)));

		// once the USSR has placed and committed, the screen is handed to the US player
		Assert.True(PlayUntil(ts, () => overlay.m_HotseatBase.activeSelf));
		Assert.True(overlay.m_USAPhasingPlayerBase.activeSelf && !overlay.m_USSRPhasingPlayerBase.activeSelf);
		Assert.NotEqual(ussr, ts.GetLocalPlayerIndex());
		ts.OnHotseatScreenPressed();
		Assert.True(GameScene.RunFramesUntil(() => Shown(ts, SelectionHint.PLACE_INFLUENCE_COUNTRY).Any(o => o.selectionID == (ushort)ECountry.UK)));
		Assert.DoesNotContain(GameOptions.m_GameOption.Take(GameOptions.m_OptionCount), o => o.selectionID == (ushort)ECountry.POLAND);
		GameScene.AssertNoExceptions();
	}

	[Fact]
	public void CoupPopupShowsTheDieAndTheBoardTakesItsResult()
	{
		TwilightStruggle ts = GameScene.StartOfflineGame();
		PlayCardFor(ts, SelectionHint.SELECT_OPERATIONS_COUP);
		GameOption[] targets = null;
		Assert.True(GameScene.RunFramesUntil(() => (targets = Shown(ts, SelectionHint.SELECT_COUP_COUNTRY)).Length > 0));
		ushort target = targets.Select(o => o.selectionID).OrderBy(id => ts.m_GameWorld.GetCountry((ECountry)id).m_goBattleground.activeSelf).First();
		int stability = int.Parse(ts.m_GameWorld.GetCountry((ECountry)target).m_StabilityText.text);
		(int ussr, int us) = Influence(ts)[target - (int)ECountry.CANADA];
		int milops = ts.m_GameWorld.m_MilitaryOps[(int)EPlayer.US];
		Click(ts, target);

		// the die and the operations with their modifiers against twice the stability
		ActionPopup_Coup popup = RollFromPreview<ActionPopup_Coup>(ts, EPopups.COUP, "m_DisplayResult");
		Assert.Equal((2 * stability).ToString(), popup.m_centerText.text);
		int result = Die(popup, "m_DisplayResultDie") + int.Parse(popup.m_leftText.text) - 2 * stability;
		int gain = int.Parse(popup.m_rightText.text);
		Assert.Equal(result > 0 ? "SUCCESS!" : "FAILURE...", GameScene.Get<TextMeshProUGUI>(popup, "m_DisplayResultMessageText").text);
		popup.OnActionButtonCheck();
		Assert.True(GameScene.RunFramesUntil(() => ts.m_ActionConfirmButton_Commit.activeSelf));
		int removed = Math.Max(0, Math.Min(result, ussr));
		Assert.Equal((ussr - removed, us + Math.Max(0, result - removed)), Influence(ts)[target - (int)ECountry.CANADA]);
		Assert.Equal(Math.Min(5, milops + gain), ts.m_GameWorld.m_MilitaryOps[(int)EPlayer.US]);
		GameScene.AssertNoExceptions();
	}

	[Fact]
	public void RealignmentPopupShowsBothDiceAndTheLoserGivesUpTheDifference()
	{
		TwilightStruggle ts = GameScene.StartOfflineGame();
		PlayCardFor(ts, SelectionHint.SELECT_OPERATIONS_REALIGNMENT);
		GameOption[] targets = null;
		Assert.True(GameScene.RunFramesUntil(() => (targets = Shown(ts, SelectionHint.SELECT_REALIGNMENT_COUNTRY)).Length > 0));
		(int ussr, int us) = Influence(ts)[targets[0].selectionID - (int)ECountry.CANADA];
		Click(ts, targets[0].selectionID);

		ActionPopup_Realignment popup = RollFromPreview<ActionPopup_Realignment>(ts, EPopups.REALIGN, "m_rightSideResult");
		int difference = Die(popup, "m_blueDie") + int.Parse(popup.m_leftText.text) - Die(popup, "m_redDie") - int.Parse(popup.m_rightText.text);
		int lost = Math.Min(difference > 0 ? ussr : us, Math.Abs(difference));
		Assert.Equal(lost == 0 ? "NO CHANGE" : (difference > 0 ? "USSR LOSES " : "USA LOSES ") + lost, popup.m_dieMessage.text);
		popup.OnActionButtonCheck();
		Assert.True(GameScene.RunFramesUntil(() => Shown(ts, SelectionHint.SELECT_REALIGNMENT_COUNTRY).Length > 0 || ts.m_ActionConfirmButton_Commit.activeSelf));
		Assert.Equal(difference > 0 ? (ussr - lost, us) : (ussr, us - lost), Influence(ts)[targets[0].selectionID - (int)ECountry.CANADA]);
		GameScene.AssertNoExceptions();
	}

	[Fact]
	public void SpaceRaceIsRolledFromItsPopupAndTheTrackShowsTheResult()
	{
		TwilightStruggle ts = GameScene.StartOfflineGame();
		PlayCardFor(ts, SelectionHint.SELECT_SPACE_RACE);
		(int vp, int ussrLevel) = (ts.m_GameWorld.m_VPTrack, ts.m_GameWorld.m_SpaceRaceTrack[(int)EPlayer.USSR]);
		ActionPopup_SpaceRace popup = RollFromPreview<ActionPopup_SpaceRace>(ts, EPopups.SPACE_RACE, "m_Results_DieRoll");
		bool success = Die(popup, "m_Results_DieRoll_DieDisplay") <= 3;
		Assert.Equal(success ? "Key_RollSuccess" : "Key_RollFailure", GameScene.Get<UILocalizedText>(popup, "m_Results_DieRoll_MessageText").KeyText);
		popup.OnActionButtonCheck();
		Assert.True(GameScene.RunFramesUntil(() => ts.m_ActionConfirmButton_Commit.activeSelf));
		Assert.Equal(success ? 1 : 0, ts.m_GameWorld.m_SpaceRaceTrack[(int)EPlayer.US]);
		Assert.Equal(vp + (success ? (ussrLevel >= 1 ? 1 : 2) : 0), ts.m_GameWorld.m_VPTrack);
		Assert.Equal(success ? "2 OPS: Roll 1-4" : "2 OPS: Roll 1-3", GameObject.Find(GameScene.HUD + "HUD_Upper/SpaceRace").GetComponent<HUD_SpaceRaceTrack>().m_NextSpaceRaceText.GetComponent<Text>().text);
		GameScene.AssertNoExceptions();
	}

	[Fact]
	public void ScoringPopupShowsTheRegionsVictoryPointsThatTheTrackThenTakes()
	{
		TwilightStruggle ts = GameScene.StartOfflineGame();
		Assert.True(PlayUntil(ts, () => ts.m_PopupManager.GetActivePopup() == EPopups.SCORING));
		ActionPopup_Scoring popup = (ActionPopup_Scoring)ts.m_PopupManager.GetPopup(EPopups.SCORING);
		int vp = ts.m_GameWorld.m_VPTrack;
		int delta = popup.m_finalVP_Base_USA.activeSelf ? int.Parse(popup.m_finalVP_Text_USA.text) : popup.m_finalVP_Base_USSR.activeSelf ? -int.Parse(popup.m_finalVP_Text_USSR.text) : 0;
		Assert.Equal(int.Parse(popup.m_USA_FinalText.text) - int.Parse(popup.m_USSR_FinalText.text), delta);
		Press(popup);
		Assert.True(GameScene.RunFramesUntil(() => ts.m_GameWorld.m_VPTrack == vp + delta));
		GameScene.AssertNoExceptions();
	}

	[Fact]
	public void UndoRestoresTheBoardAndCommitKeepsItAndGoesOn()
	{
		TwilightStruggle ts = GameScene.StartOfflineGame();
		Assert.True(PlayUntil(ts, () => Shown(ts, SelectionHint.PLACE_INFLUENCE_COUNTRY).Length > 0));
		(int, int)[] before = Influence(ts);
		Click(ts, (ushort)ECountry.UK);
		Assert.True(GameScene.RunFramesUntil(() => ts.m_ActionConfirmButton_Undo.activeSelf));
		Assert.Equal((0, 6), Influence(ts)[ECountry.UK - ECountry.CANADA]);

		ts.OnActionConfirmButtonUndoPressed();
		Assert.Equal(before, Influence(ts));
		Assert.True(GameScene.RunFramesUntil(() => Shown(ts, SelectionHint.PLACE_INFLUENCE_COUNTRY).Length > 0));
		Assert.False(ts.m_ActionConfirmButton_Undo.activeSelf);
		Assert.Equal("Place 7 Influence in Western Europe", GameOptions.m_OptionPrompt);

		Assert.True(PlayUntil(ts, () => ts.m_ActionConfirmButton_Commit.activeSelf));
		(int, int)[] placed = Influence(ts);
		Assert.Equal(7, placed.Sum(c => c.Item2) - before.Sum(c => c.Item2));
		ts.OnActionConfirmButtonCommitPressed();
		Assert.True(GameScene.RunFramesUntil(() => Shown(ts, SelectionHint.SELECT_HEADLINE_EVENT).Length > 0));
		Assert.False(ts.m_ActionConfirmButton_Undo.activeSelf);
		Assert.Equal(placed, Influence(ts));
		GameScene.AssertNoExceptions();
	}

	[Fact]
	public void SavedGameIsListedAndResumedAsItWasLeft()
	{
		TwilightStruggle ts = GameScene.StartOfflineGame();
		Assert.True(PlayUntil(ts, () => Shown(ts, SelectionHint.SELECT_HEADLINE_EVENT).Length > 0));
		(int, int)[] left = Influence(ts);
		ts.PauseButtonPressed();
		ts.MainMenuButtonPressed();
		Host.RunFrame();

		UIC_OfflineGameList list = GameScene.BuildScreen<UIC_OfflineGameList>(("m_gameSlotPrefab", GameScene.Prefab("GameSlot", typeof(UIP_GameSlot))));
		list.OnEnterMenu();
		Assert.Equal(1, list.m_contentContainer.childCount);
		list.m_contentContainer.GetChild(0).GetComponent<UIP_GameSlot>().OnPressSlot();
		Host.RunFrame();
		Assert.Equal("GameScreen", UnityEngine.SceneManagement.SceneManager.LoadedScenes.Last());

		ts = GameScene.BuildGameScreen();
		Assert.True(GameScene.RunFramesUntil(() => Shown(ts, SelectionHint.SELECT_HEADLINE_EVENT).Length > 0));
		Assert.Equal(left, Influence(ts));
		Assert.Equal(1, ts.m_GameWorld.m_Turn);
		GameScene.AssertNoExceptions();
	}

	// The online server with the accounts Bob and then Alice (logged in), the front end's managers
	// awake. The server keeps its data in the engine's data folder: a copy of the shipped tables.
	static uint StartServer()
	{
		string folder = Application.persistentDataPath;
		foreach (string file in Directory.GetFiles(Path.Combine(Application.streamingAssetsPath, "Lua")))
		{
			File.Copy(file, Path.Combine(folder, Path.GetFileName(file)));
		}
		TwilightLib.Shutdown();
		TwilightLib.Initialize(folder, 1);
		GameScene.BuildManagers();
		GameScene.Wake();
		uint bob = 0;
		foreach (string name in new[] { "Bob", "Alice" })
		{
			TwilightLib.NetworkCreateAccount(name + "@example.com", "secret", name, "");
			bob = (bob != 0) ? bob : TwilightLib.NetworkGetLocalID();
		}
		return bob;
	}

	static void LogInAs(string name)
	{
		Network.Disconnect();
		Network.SetLogin(name + "@example.com", "secret");
		Host.RunFrame();
	}

	[Fact]
	public void OnlineMovesOfOnePlayerAreHandedToTheOther()
	{
		// Alice opens a game for the US side, Bob joins it and Alice launches it
		StartServer();
		Network.CreateGame(2, new uint[] { 0, 0 }, 3600, new GameParameters { chooseSidesMethod = (int)EChooseSidesMethod.CREATORUS });
		IntPtr games = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(ShortSaveStruct)));
		Assert.Equal(1, TwilightLib.NetworkGetActiveGames(games, 1));
		int game = ((ShortSaveStruct)Marshal.PtrToStructure(games, typeof(ShortSaveStruct))).gameID;
		Marshal.FreeHGlobal(games);
		LogInAs("Bob");
		TwilightLib.NetworkJoinGame(game);
		LogInAs("Alice");
		Assert.True(TwilightLib.NetworkLaunchGame((uint)game));

		// the USSR (Bob) sets up, then the US (Alice); each finds the other's move on the board
		(int, int)[] left = null;
		foreach (string name in new[] { "Bob", "Alice", "Bob" })
		{
			LogInAs(name);
			TwilightLib.NetworkResumeGame(game);
			TwilightStruggle ts = GameScene.BuildGameScreen();
			Assert.True(GameScene.RunFramesUntil(() => LoadLevelSplashScreen.instance.IsLoadSequenceComplete()));
			Assert.Equal(left ?? Influence(ts), Influence(ts));
			if (left == null || name == "Alice")
			{
				Assert.True(PlayUntil(ts, () => ts.m_ActionConfirmButton_Commit.activeSelf));
				ts.OnActionConfirmButtonCommitPressed();
				left = Influence(ts);
			}
			else
			{
				Assert.True(GameScene.RunFramesUntil(() => Shown(ts, SelectionHint.SELECT_HEADLINE_EVENT).Length > 0));
			}
		}
		GameScene.AssertNoExceptions();
	}

	[Fact]
	public void LobbyListAcceptsLaunchesAndOpensAnInvitedGame()
	{
		// Alice invites Bob to a game in which she takes the US
		uint bob = StartServer();
		Network.CreateGame(2, new uint[] { bob, 0 }, 3600, new GameParameters { chooseSidesMethod = (int)EChooseSidesMethod.CREATORUS });
		UIC_OnlineGameList lobby = null;
		// the lobby the login loads
		Func<string, UIP_GameSlot> row = name =>
		{
			LogInAs(name);
			Host.RunFrame();
			lobby = GameScene.BuildScreen<UIC_OnlineGameList>(("m_gameSlotPrefab", GameScene.Prefab("GameSlot", typeof(UIP_GameSlot))));
			lobby.OnEnterMenu();
			Assert.Equal(1, lobby.m_contentContainer.childCount);
			return lobby.m_contentContainer.GetChild(0).GetComponent<UIP_GameSlot>();
		};

		// Bob accepts from his row on the game details screen; Alice launches from hers
		row("Bob").OnPressSlot();
		Assert.Equal("ViewAndJoinGameScreen", UnityEngine.SceneManagement.SceneManager.LoadedScenes.Last());
		lobby.m_joinGameScreen.OnEnterMenu();
		lobby.m_joinGameScreen.OnJoinGameButtonPressed();
		UIP_GameSlot launch = row("Alice");
		Assert.EndsWith("LAUNCH GAME!", launch.m_gameIDText.text);
		launch.OnPressSlot();
		Assert.EndsWith(")", lobby.m_contentContainer.GetChild(lobby.m_contentContainer.childCount - 1).GetComponent<UIP_GameSlot>().m_gameIDText.text);

		// the USSR (Bob) is to set up: his row shows it, and opens the game on his side
		UIP_GameSlot open = row("Bob");
		Assert.True(open.m_playerInfoGameObjects[1].m_activePlayerObject.activeSelf);
		// the lobby asks for Alice's online status; she logged out, and her row shows her offline
		Assert.True(GameScene.RunFramesUntil(() => open.m_playerInfoGameObjects[0].m_playerStatusIndicatorRoot.activeSelf, 2));
		Assert.True(open.m_playerInfoGameObjects[0].m_playerStatusOffline.activeSelf);
		open.OnPressSlot();
		Host.RunFrame();
		Assert.Equal("GameScreen", UnityEngine.SceneManagement.SceneManager.LoadedScenes.Last());
		TwilightStruggle ts = GameScene.BuildGameScreen();
		Assert.True(GameScene.RunFramesUntil(() => LoadLevelSplashScreen.instance.IsLoadSequenceComplete()));
		Assert.Equal(EPlayer.USSR, GameWorld.m_LocalPlayerSuperpower);
		Assert.True(PlayUntil(ts, () => Shown(ts, SelectionHint.PLACE_INFLUENCE_COUNTRY).Any(o => o.selectionID == (ushort)ECountry.POLAND)));
		GameScene.AssertNoExceptions();
	}
}
