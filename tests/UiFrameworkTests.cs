// Tests of the game's UI framework (popups, animation, drag and drop, the map's hover glow,
// screens, localized text, avatars) as the game screen and the front end join it, on scenes built
// by GameScene.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using Xunit;

public class UiFrameworkTests
{
	public UiFrameworkTests()
	{
		// xUnit creates a new instance of the class for each test, so this reset runs before every
		// test and each one builds its own scene on a cleared GameScene.
		GameScene.Reset();
	}

	[Fact]
	public void LoadingScreenStartsTheGameAndGoesWhenTheEngineHasReplayedIt()
	{
		TwilightStruggle ts = GameScene.StartOfflineGame();
		// The splash screen's first display is up as soon as the offline game starts, before any
		// frame has run.
		GameObject display = LoadLevelSplashScreen.instance.m_Displays[0];
		Assert.True(display.activeSelf);

		// Three frames are enough here for the load sequence to finish. Only then is the display
		// hidden and the map's 84 countries found under GameMap.
		Host.RunFrames(3);
		Assert.True(LoadLevelSplashScreen.instance.IsLoadSequenceComplete());
		Assert.False(display.activeSelf);
		Assert.Equal(84, GameObject.Find("/MapCanvas/Map/GameMap").GetComponentsInChildren<Country>().Length);
		// The engine's first options arrive only after more frames. The prompt bar then shows the
		// same text as GameOptions.m_OptionPrompt.
		Assert.True(GameScene.RunFramesUntil(() => GameOptions.m_OptionCount > 0));
		Assert.Equal(GameOptions.m_OptionPrompt, ts.m_OptionPromptBar.GetComponent<UnityEngine.UI.Text>().text);
		GameScene.AssertNoExceptions();
	}

	[Fact]
	public void CoupPopupOpensOverTheBoardHoldsTheGameAndClosesOnItsButton()
	{
		TwilightStruggle ts = GameScene.BuildGameScreen();
		Host.RunFrame();
		PopupManager popups = ts.m_PopupManager;
		var changes = new List<(EPopups, EPopups)>();
		// The callback records each change as a (now, before) pair. Opening and closing the coup
		// popup must give exactly two pairs, in that order.
		popups.AddOnCurrentPopupChangedCallback((now, before) => changes.Add((now, before)));
		ActionPopup_Coup coup = (ActionPopup_Coup)popups.GetPopup(EPopups.COUP);

		// The screen is built without a running game, so the popup is filled directly (no player,
		// Iran) before SetPopup shows it.
		coup.UpdateDisplay(-1, (int)ECountry.IRAN, 0);
		popups.SetPopup(EPopups.COUP);
		Assert.True(coup.gameObject.activeSelf);
		Assert.True(popups.m_base.activeSelf);
		Assert.Equal(EPopups.COUP, popups.GetActivePopup());
		// While a popup is current, BlockGameUpdate reports true and the game's update waits; it
		// turns false again once the check button closes it.
		Assert.True(popups.BlockGameUpdate());

		coup.OnActionButtonCheck();
		Assert.False(coup.gameObject.activeSelf);
		Assert.False(popups.m_base.activeSelf);
		Assert.False(popups.HasActiveOrHiddenPopup());
		Assert.False(popups.BlockGameUpdate());
		Assert.Equal(new[] { (EPopups.COUP, EPopups.NONE), (EPopups.NONE, EPopups.COUP) }, changes);
		GameScene.AssertNoExceptions();
	}

	[Fact]
	public void OnlyTheOpenPopupHidesAndItStaysCurrentUntilRestored()
	{
		TwilightStruggle ts = GameScene.StartOfflineGame();
		Host.RunFrames(3);
		PopupManager popups = ts.m_PopupManager;
		DetailsPopup_GameOver gameOver = (DetailsPopup_GameOver)popups.GetPopup(EPopups.DETAILS_GAME_OVER);
		ActionPopup_YesNo yesNo = (ActionPopup_YesNo)popups.GetPopup(EPopups.YES_NO);
		gameOver.UpdateDisplay(ts.m_GameWorld.m_PlayerID[0], (int)GameOverType.VictoryPoints);
		popups.SetPopup(EPopups.DETAILS_GAME_OVER);

		// The yes/no popup was never opened, so asking it to hide changes nothing. Only the open
		// game-over popup hides.
		yesNo.SetHideValue(true);
		Assert.False(yesNo.GetIsHidden());
		gameOver.SetHideValue(true);
		Assert.True(gameOver.GetIsHidden());
		Assert.True(gameOver.m_showButton.activeSelf);
		// A hidden popup stops being the active one but is kept as the hidden one. The popup base
		// stays up and the game stays held.
		Assert.Equal(EPopups.NONE, popups.GetActivePopup());
		Assert.Equal(EPopups.DETAILS_GAME_OVER, popups.GetHiddenPopup());
		Assert.True(popups.m_base.activeSelf);
		Assert.True(popups.BlockGameUpdate());

		// Restoring it swaps the two back: it is active again and nothing is hidden.
		gameOver.SetHideValue(false);
		Assert.False(gameOver.GetIsHidden());
		Assert.Equal(EPopups.DETAILS_GAME_OVER, popups.GetActivePopup());
		Assert.Equal(EPopups.NONE, popups.GetHiddenPopup());
		GameScene.AssertNoExceptions();
	}

	[Fact]
	public void CardDraggedOntoTheCoupBannerSelectsItsCoupOption()
	{
		TwilightStruggle ts = GameScene.StartOfflineGame();
		Assert.True(GameScene.RunFramesUntil(() => GameOptions.m_OptionCount > 0));
		ECard handCard = ts.m_GameWorld.m_CardList[(int)ECardLocation.DECK][0];
		// The first card of the deck is moved into the US hand. Its option ID is that card's
		// number plus k_gameObjectInstanceIDOffset.
		ts.m_GameWorld.SetCardLocation(handCard, ECardLocation.USHAND, true);
		ushort id = (ushort)(GameOptions.k_gameObjectInstanceIDOffset + handCard);
		DragObject card = ts.m_GameWorld.GetCardObject(handCard).GetComponent<DragObject>();
		GameObject coupBanner = GameScene.Get<GameObject>(ts.GetComponent<ActionBannerManager>(), "m_BannerOpsCoupUS");
		GameObject influenceBanner = GameScene.Get<GameObject>(ts.GetComponent<ActionBannerManager>(), "m_BannerOpsInfluenceUS");
		// Only coup and space race options are sent for the card, so the coup banner shows and the
		// influence banner has no option behind it.
		GameScene.SendOptions("Play a card",
			new GameOption { selectionID = id, selectionHint = SelectionHint.SELECT_OPERATIONS_COUP, optionText = "Coup" },
			new GameOption { selectionID = id, selectionHint = SelectionHint.SELECT_SPACE_RACE, optionText = "Space Race" });
		Host.RunFrame();
		Assert.True(coupBanner.activeSelf);

		// a banner without an option for the card takes no drop: the card goes back to the hand
		influenceBanner.SetActive(true);
		var pointer = new PointerEventData(null) { pointerEnter = influenceBanner };
		card.OnBeginDrag(pointer);
		// On drag start the influence banner's drop zone is disabled because no option matches it.
		// The drag itself is still live.
		Assert.False(influenceBanner.GetComponent<DragTargetZone>().enabled);
		Assert.True(ts.GetDragManager().IsDraggingObject());
		card.OnEndDrag(pointer);
		// Sixty frames let the card travel back to the hand tray. Both options are still there,
		// since the drop took none.
		Host.RunFrames(60);
		Assert.Same(ts.m_LocalPlayerHandTray.transform, card.transform.parent);
		Assert.Equal(2, GameOptions.m_OptionCount);

		coupBanner.SetActive(true);
		pointer.pointerEnter = coupBanner;
		card.OnBeginDrag(pointer);
		card.OnEndDrag(pointer);
		// Dropping on the coup banner takes the coup option. The options are cleared, the prompt
		// turns to waiting, the banner hides, and the card later lands in the resolving tray.
		Assert.Equal(SelectionHint.SELECT_OPERATIONS_COUP, card.GetDragSelectionHint());
		Assert.Equal(0, GameOptions.m_OptionCount);
		Assert.Equal("Waiting for Opponent to decide...", ts.m_OptionPromptBar.GetComponent<UnityEngine.UI.Text>().text);
		Assert.False(coupBanner.activeSelf);
		Host.RunFrames(60);
		Assert.Same(ts.m_ResolvingCardsTray.transform, card.transform.parent);
		GameScene.AssertNoExceptions();
	}

	[Fact]
	public void PointerOnASuperpowerLightsTheCountriesNextToIt()
	{
		TwilightStruggle ts = GameScene.StartOfflineGame();
		Assert.True(GameScene.RunFramesUntil(() => GameOptions.m_OptionCount > 0));
		// the US space on the map, with its neighbours
		Country[] neighbours = new[] { ECountry.CANADA, ECountry.MEXICO, ECountry.CUBA }.Select(c => ts.m_GameWorld.GetCountry(c)).ToArray();
		// The component is added at the US map node with its neighbour list and US flag set by
		// field name. Wake and one frame must run before the hover handlers are called.
		Country_SuperpowerHighlight usa = GameScene.Add<Country_SuperpowerHighlight>("/MapCanvas/Map/GameMap/USA", ("m_adjacentCountries", neighbours), ("m_bIsUSA", true));
		GameScene.Wake();
		Host.RunFrame();
		// OnMouseEnter and OnMouseExit are non-public, so they are called through reflection.
		// Entering lights each neighbour's glow and leaving clears it.
		typeof(Country_SuperpowerHighlight).GetMethod("OnMouseEnter", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(usa, null);
		Assert.All(neighbours, c => Assert.True(c.m_adjacentGlow.activeSelf));
		typeof(Country_SuperpowerHighlight).GetMethod("OnMouseExit", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(usa, null);
		Assert.All(neighbours, c => Assert.False(c.m_adjacentGlow.activeSelf));
		GameScene.AssertNoExceptions();
	}

	[Fact]
	public void CardAnimatesBetweenLocatorsAndTellsItsListeners()
	{
		TwilightStruggle ts = GameScene.StartOfflineGame();
		Assert.True(GameScene.RunFramesUntil(() => GameOptions.m_OptionCount > 0));
		AnimationManager animation = ts.GetAnimationManager();
		ECard drawn = ts.m_GameWorld.m_CardList[(int)ECardLocation.DECK][0];
		AnimateObject card = ts.m_GameWorld.GetCardObject(drawn).GetComponent<AnimateObject>();
		var heard = new List<string>();
		card.AddOnBeginAnimationCallback((o, from, to) => heard.Add("begin " + to.name));
		card.AddOnReachDestinationCallback((o, from, to) => heard.Add("reach " + to.name));
		card.AddOnEndAnimationCallback((o, from, to) => heard.Add("end " + to.name));
		// The manager's callback fires for every animated object, so entries from other objects
		// are tagged "other" and filtered out below.
		animation.AddOnEndAnimationCallback((o, fromKind, fromID, toKind, toID) => heard.Add((o == card) ? "manager " + toKind + " " + toID : "other"));

		Assert.True(animation.StartAnimation(card, (int)EAnimationLocator.DRAW, 0, (int)EAnimationLocator.HAND, ts.GetLocalPlayerInstanceID(), 0, 0.5f));
		// A second StartAnimation on a card that is already moving returns false. The queued move
		// below is how a follow-up is chained.
		Assert.False(animation.StartAnimation(card, (int)EAnimationLocator.DRAW, 0, (int)EAnimationLocator.VICTORY_POINTS, 0));
		Assert.Same(animation.GetDefaultAnimationLayer().transform, card.transform.parent);
		// While the card flies on the default animation layer, a placeholder holds its spot in the
		// hand tray.
		Assert.NotNull(ts.m_LocalPlayerHandTray.GetComponentInChildren<AnimatePlaceholder>());
		Assert.True(animation.IsAnimationToDestination((int)EAnimationLocator.HAND));
		animation.QueueAnimation(card, (int)EAnimationLocator.HAND, ts.GetLocalPlayerInstanceID(), (int)EAnimationLocator.DISCARD, 0, 0, 0f);

		Host.RunFrames(40);
		// After 40 frames the card has begun and reached the hand tray, but its end callback has
		// not fired yet.
		Assert.Equal(new[] { "begin LocalPlayerHandTray", "reach LocalPlayerHandTray" }, heard);
		Host.RunFrames(40);
		// Skipping the first two entries leaves the end at the hand tray, then the manager's
		// report of the hand destination for the local player, then the queued move to the discard
		// starting.
		Assert.Equal(new[] { "end LocalPlayerHandTray", "manager 2 " + ts.GetLocalPlayerInstanceID(), "begin DiscardedCardsLocator" }, heard.Where(h => h != "other").Skip(2).Take(3));
		Host.RunFrames(40);
		Assert.Same(ts.m_DiscardedCardsLocator.transform, card.transform.parent);
		// When the chain ends, the card sits at the discard locator's origin, the hand placeholder
		// is gone, and no animation targets the discard.
		Assert.Equal(Vector3.zero, card.transform.localPosition);
		Assert.Null(ts.m_LocalPlayerHandTray.GetComponentInChildren<AnimatePlaceholder>());
		Assert.False(animation.IsAnimationToDestination((int)EAnimationLocator.DISCARD));
		GameScene.AssertNoExceptions();
	}

	[Fact]
	public void LeavingTheGameGoesToTheFrontEndWhoseScreensStack()
	{
		TwilightStruggle ts = GameScene.BuildGameScreen();
		Host.RunFrame();
		ts.PauseButtonPressed();
		ts.MainMenuButtonPressed();
		Host.RunFrame();
		Assert.Equal("MainMenuScreen", SceneManager.LoadedScenes.Last());
		// Unity's overloaded equality makes a destroyed component compare equal to null, so this
		// checks that the game screen was torn down while the screen manager lived on.
		Assert.True(ts == null);
		Assert.NotNull(GameObject.Find("/ScreenManager"));

		GameScene.BuildScreen<UI_SettingsMenu>().OnAchievementsButtonPressed();
		Assert.Equal("AchievementsScreen", SceneManager.LoadedScenes.Last());
		// Back from the achievements screen returns to the main menu. A second Back leaves the
		// main menu as the last loaded scene.
		ScreenManager.instance.PopScene("Back");
		Assert.Equal("MainMenuScreen", SceneManager.LoadedScenes.Last());
		ScreenManager.instance.PopScene("Back");
		Assert.Equal("MainMenuScreen", SceneManager.LoadedScenes.Last());
		GameScene.AssertNoExceptions();
	}

	[Fact]
	public void LocalizedTextShowsTheEnglishWordsOfItsKeys()
	{
		TwilightStruggle ts = GameScene.BuildGameScreen();
		// Each ${...} token is replaced by its English word. An unknown key is shown as its key
		// name. The TextMeshPro component is added before Wake so the text has somewhere to go.
		UILocalizedText label = GameScene.Add<UILocalizedText>("/Canvas/Label", ("m_KeyText", "${Key_Control}: ${Key_Unknown}"));
		label.gameObject.AddComponent<TextMeshProUGUI>();
		GameScene.Wake();
		Host.RunFrame();
		Assert.Equal("Control: Key_Unknown", label.GetComponent<TMP_Text>().text);

		ActionPopup_SpaceRace spaceRace = (ActionPopup_SpaceRace)ts.m_PopupManager.GetPopup(EPopups.SPACE_RACE);
		// Passing a key to DisplaySingle shows that key's English word in the die message.
		spaceRace.DisplaySingle(4, true, "Key_RollSuccess");
		UILocalizedText message = GameScene.Get<UILocalizedText>(spaceRace, "m_Results_DieRoll_MessageText");
		Assert.Equal("Success!", message.GetComponent<TMP_Text>().text);
		GameScene.AssertNoExceptions();
	}

	[Fact]
	public void AvatarButtonsLockThePortraitsOfTheOtherSide()
	{
		AvatarButton button = GameScene.BuildScreen<AvatarButton>();
		Host.RunFrame();
		// Each tuple is (avatar, US side, expected lock). A locked portrait shows the lock image
		// of the other side: a US button shows the USSR lock, and a USSR button shows the US lock.
		foreach ((int avatar, bool usa, bool locked) in new[] { (1, false, false), (1, true, true), (2, true, false), (2, false, true), (12, true, false), (0, false, true) })
		{
			button.SetAvatar(avatar);
			button.SetupButton(usa);
			Assert.Equal(locked, !button.m_avatarButton.interactable);
			Assert.Equal(locked && usa, button.m_lockImageUSSR.activeSelf);
			Assert.Equal(locked && !usa, button.m_lockImageUSA.activeSelf);
		}
		GameScene.AssertNoExceptions();
	}
}
