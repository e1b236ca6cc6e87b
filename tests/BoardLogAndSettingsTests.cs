// Tests, each through the job a player does with it:
// an in-play card (and the game log) kept when the board is rebuilt, the game log's DEFCON and VP
// lines, the discard tray's order and the map choice in the settings.
using System;
using System.Linq;
using System.Runtime.InteropServices;
using UnityEngine;
using Xunit;

public class BoardLogAndSettingsTests
{
	public BoardLogAndSettingsTests()
	{
		GameScene.Reset();
	}

	// Plays the local side (the US) of an offline game against the AI as the player does until done
	// holds: lets each announcement and result go, commits each decision and takes the option
	// prefer picks, else a scoring card (one held to the turn's end loses the game), else the first
	// option that is a move (not the cue to open a card's popup).
	static void PlayUntil(TwilightStruggle ts, Func<bool> done, Predicate<GameOption> prefer = null)
	{
		PopupManager popups = ts.m_PopupManager;
		for (int frame = 0; ; frame++)
		{
			Assert.True(frame < 12000, "stalled at: " + GameOptions.m_OptionPrompt + ", popup " + popups.GetActivePopup());
			Host.RunFrame();
			if (done())
			{
				return;
			}
			EPopups popup = popups.GetActivePopup();
			if (popup == EPopups.YES_NO && GameOptions.m_OptionCount == 0)
			{
				popups.GetPopup(popup).OnActionButtonCheck();
			}
			else if (popup >= EPopups.ANNOUNCE_TURN || (popup != EPopups.NONE && GameOptions.m_OptionCount == 0))
			{
				popups.GetPopup(popup).OnActionButtonGeneric();
			}
			else if (ts.m_ActionConfirmButton_Commit.activeSelf)
			{
				ts.OnActionConfirmButtonCommitPressed();
			}
			else if (GameOptions.m_OptionCount > 0)
			{
				Predicate<GameOption>[] choices = { prefer ?? (o => false), o => o.selectionHint == SelectionHint.PLAY_SCORING_CARD, o => o.selectionHint != SelectionHint.SPECIAL_CARD_INTERFACE };
				GameOptions.SelectOption(choices.Select(choice => Array.FindIndex(GameOptions.m_GameOption, 0, GameOptions.m_OptionCount, choice)).First(i => i >= 0));
			}
		}
	}

	[Fact]
	public void CardInPlayIsKeptWhenTheBoardIsRebuilt()
	{
		// a game whose deal gives the player Containment (new games until one does)
		TwilightStruggle ts = null;
		for (int game = 0; ts == null || ts.m_GameWorld.GetCardLocation(ECard.CONTAINMENT) != ECardLocation.USHAND; game++)
		{
			Assert.True(game < 40);
			GameScene.Reset();
			ts = GameScene.StartOfflineGame();
			PlayUntil(ts, () => GameOptions.m_OptionCount > 0 && GameOptions.m_GameOption[0].selectionHint == SelectionHint.SELECT_HEADLINE_EVENT);
		}
		// its headline event puts it in play for the turn
		PlayUntil(ts, () => ts.m_GameWorld.m_CardInPlayList.Count > 0, o => o.selectionID == GameOptions.k_gameObjectInstanceIDOffset + (int)ECard.CONTAINMENT);
		TwilightCardInPlay containment = ts.m_GameWorld.m_CardInPlayList[0];
		Transform log = GameObject.Find(GameScene.HUD + "HUD_Lower/LogTray").GetComponent<GameLog>().m_grid.transform;
		Func<string[]> logNames = () => Enumerable.Range(0, log.childCount).Select(i => log.GetChild(i).GetComponent<GameLogItem>().m_LogItemName.text).ToArray();

		// twice the player takes back a decision: each time the board is rebuilt from the engine
		for (int undo = 0; undo < 2; undo++)
		{
			PlayUntil(ts, () => ts.m_ActionConfirmButton_Undo.activeSelf);
			ts.OnActionConfirmButtonUndoPressed();
		}
		Assert.Same(containment, ts.m_GameWorld.GetCardInPlay(containment.GetCardInPlayInstanceID()));
		Assert.Equal(new[] { containment }, ts.m_CardsInPlayTurnDisplayUS.GetComponentsInChildren<TwilightCardInPlay>());
		// the game log is rebuilt too: the turn's header after its headline, as first written
		Host.RunFrame();
		Assert.Equal(new[] { "SETUP", "Turn 1, Headline Phase", "TURN 1" }, logNames().Take(3));
		GameScene.AssertNoExceptions();
	}

	[Fact]
	public void GameLogTellsOfTheFirstDefconDropAndVictoryPoints()
	{
		TwilightStruggle ts = GameScene.StartOfflineGame();
		Host.RunFrame();
		GameWorld world = ts.m_GameWorld;
		Transform items = GameObject.Find(GameScene.HUD + "HUD_Lower/LogTray").GetComponent<GameLog>().m_grid.transform;
		Func<string> log = () => string.Concat(Enumerable.Range(0, items.childCount).Select(i => items.GetChild(i).GetComponent<GameLogItem>()?.m_LogItemDetail.text));
		int defcon = 5, vp = 0;
		// the player coups in battlegrounds (which lowers DEFCON) while that is safe
		PlayUntil(ts, () =>
		{
			defcon = (defcon < 5) ? defcon : world.m_DefconLevel;
			vp = (vp != 0) ? vp : world.m_VPTrack;
			return log().Contains("DEFCON") && log().Contains(" VP. ");
		}, o => world.m_DefconLevel > 2 && (o.selectionHint == SelectionHint.SELECT_OPERATIONS_COUP
			|| (o.selectionHint == SelectionHint.SELECT_COUP_COUNTRY && world.GetCountry((ECountry)o.selectionID).m_goBattleground.activeSelf)));

		Assert.Contains("DEFCON degrades to " + defcon + "\n", log());
		string side = (vp > 0) ? "US" : "USSR";
		Assert.Contains(side + " gains " + Math.Abs(vp) + " VP. Score is " + side + " " + Math.Abs(vp) + ".\n", log());
		GameScene.AssertNoExceptions();
	}

	[Fact]
	public void DiscardTraySortsACardDiscardedWhileAnotherIsOnItsWay()
	{
		TwilightStruggle ts = GameScene.StartOfflineGame();
		// the scene's discard tray sorts, and the discard pile on the board places into it
		TwilightAnimationLocatorSorted tray = GameScene.Add<TwilightAnimationLocatorSorted>(GameScene.HUD + "HUD_Lower/DiscardTray");
		GameScene.Wake();
		ts.m_DiscardedCardsTray = tray;
		ts.m_DiscardedCardsLocator.m_OverridePlaceLocator = tray;
		Assert.True(GameScene.RunFramesUntil(() => GameOptions.m_OptionCount > 0));

		// Asia Scoring goes to the discard pile, its placeholder waiting in the tray; meanwhile
		// Blockade is discarded, and goes before it: event cards come before scoring cards
		AnimateObject scoring = ts.m_GameWorld.GetCardObject(ECard.ASIASCORING).GetComponent<AnimateObject>();
		Assert.True(ts.GetAnimationManager().StartAnimation(scoring, (int)EAnimationLocator.DRAW, 0, (int)EAnimationLocator.DISCARD, 0));
		ts.m_GameWorld.SetCardLocation(ECard.BLOCKADE, ECardLocation.DISCARDED, true);
		Func<string[]> order = () => Enumerable.Range(0, tray.transform.childCount).Select(i => tray.transform.GetChild(i).name).ToArray();
		Assert.Equal(new[] { "Card: Blockade*", "Placeholder: Card: Asia Scoring" }, order());
		Host.RunFrames(120);
		Assert.Equal(new[] { "Card: Blockade*", "Card: Asia Scoring" }, order());
		GameScene.AssertNoExceptions();
	}

	[Fact]
	public void CollectorMapChoiceIsKeptAcrossVisitsToTheSettings()
	{
		UI_SettingsMenu settings = GameScene.BuildScreen<UI_SettingsMenu>();
		Host.RunFrames(2);
		// the map is owned only as a reward (no store package has it): the test marks it so
		GameScene.Set(GameObject.Find("/InAppPurchase Manager").GetComponent<InAppPurchaseWrapper>(), "m_RewardContentFlags", 0x2u);
		settings.OnEnterMenu();
		Assert.True(settings.m_mapTypeCollectors.interactable);
		settings.m_mapTypeStandard.isOn = false;
		settings.m_mapTypeCollectors.isOn = true;
		settings.OnExitMenu(false);

		settings.OnEnterMenu();
		Assert.True(settings.m_mapTypeCollectors.isOn);
		Assert.False(settings.m_mapTypeStandard.isOn);
		GameScene.AssertNoExceptions();
	}
}
