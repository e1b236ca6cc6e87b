// Tests of the offline services through the game's screens as a scene joins them: offline
// profiles (friends list in offline mode, avatar select, create-game screen), achievements
// (score panel -> commit -> platform service), paid content (create-game screen, store page).
// Scenes are built with tests/GameScene.cs; each test starts from a clean world.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Steamworks;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class OfflineServicesTests
{
	const uint k_TurnZeroAndPromosAppID = 558480;

	public OfflineServicesTests()
	{
		GameScene.Reset();
	}

	[Fact]
	public void ProfileIsCreatedSelectedRenamedAndKeptAcrossARestart()
	{
		GameScene.BuildManagers();
		UI_FriendsList friends = GameScene.Place<UI_FriendsList>("/Profiles");
		UIC_FriendsList list = GameScene.Place<UIC_FriendsList>("/Profiles/List", ("m_friendSlotPrefab", GameScene.Prefab("FriendSlot", typeof(UIP_FriendSlot))));
		RegisterPopup addPopup = GameScene.Add<RegisterPopup>("/Profiles/Add Friend");
		GameObject slotPrefab = GameScene.Prefab("AvatarSlot", typeof(AvatarButton));
		// a prefab can't link the scene's avatar manager
		GameScene.Set(slotPrefab.GetComponent<AvatarButton>(), "m_manager", null);
		UI_AvatarSelect avatars = GameScene.Place<UI_AvatarSelect>("/AvatarSelect", ("m_avatarSlotPrefab", slotPrefab));
		GameScene.Wake();
		Host.RunFrame();

		friends.OnEnterMenu();
		Assert.Equal("Player", friends.m_localPlayerNameText.text);
		foreach (string name in new[] { "Alice", "Bob", "Alice" })
		{
			friends.m_addFriendUserName.text = name;
			addPopup.ClosePopupConfirm();
		}
		Assert.Equal("Bob", friends.m_localPlayerNameText.text);
		Assert.Equal("A profile with that name already exists.", friends.m_messagePopupText.text);
		list.GetFriendSlotByDisplayName("Alice").OnPressSlot();
		friends.SaveOfflineProfile();

		avatars.OnEnterMenu();
		Host.RunFrame();
		Assert.Equal("Alice", avatars.m_playerName.text);
		List<AvatarButton> slots = GameScene.Get<List<AvatarButton>>(avatars, "m_buttons");
		Assert.False(slots[1].m_avatarButton.interactable);
		Assert.True(slots[2].m_avatarButton.interactable);
		slots[2].m_avatarButton.isOn = true;
		slots[2].OnClick();
		avatars.OnChangeNameButtonPressed();
		avatars.m_playerNameInput.text = "Alicia";
		avatars.OnChangeNamePopupConfirm();
		avatars.OnBack();
		// deleting a profile listed before the current one keeps the current one
		list.GetFriendSlotByDisplayName("Player").OnPressSlot();
		friends.AskToRemoveFriend();
		friends.RemoveFriend();
		GameScene.AssertNoExceptions();

		// a restart: a new world on the same data folder
		string folder = Application.persistentDataPath;
		GameScene.Reset();
		Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", folder);
		UI_OfflineCreateGame create = GameScene.BuildScreen<UI_OfflineCreateGame>();
		Host.RunFrame();
		create.OnEnterMenu();
		Assert.Equal("Alicia", create.m_Player1Name.text);
		ProfileManager profiles = GameObject.Find("/ScreenManager").GetComponent<ProfileManager>();
		Assert.Equal(2, profiles.Count());
		Assert.Equal(3u, profiles.GetCurrentProfile().avatarIndex_USSR);
		GameScene.AssertNoExceptions();
	}

	// A game against the AI (or hot-seat) started from the create-game screen, initialized.
	static TwilightStruggle StartGame(bool bHotSeat)
	{
		GameScene.Reset();
		UI_OfflineCreateGame create = GameScene.BuildScreen<UI_OfflineCreateGame>();
		Host.RunFrame();
		create.OnEnterMenu();
		if (bHotSeat)
		{
			create.OnPlayerRPressed();
		}
		create.CreateGame();
		Host.RunFrame();
		TwilightStruggle ts = GameScene.BuildGameScreen();
		Host.RunFrames(2);
		Assert.Equal(bHotSeat, TwilightLib.GetIsHotseatGame());
		return ts;
	}

	[Fact]
	public void RegionDominationIsCountedOnCommitOutsideHotSeatGames()
	{
		foreach (bool bHotSeat in new[] { false, true })
		{
			TwilightStruggle ts = StartGame(bHotSeat);
			// past set-up (as the engine's turn event does), Europe dominated by both sides (as the
			// engine's region scores reach the panel through TwilightStruggle's update)
			ts.m_GameWorld.SetTurnNumber(1);
			ScorePanel europe = GameObject.Find("/MapCanvas/Map/GameMap/RegionScoring/Scoring_Europe").GetComponent<ScorePanel>();
			europe.UpdateBarsNormal(new GameData.GameFinalRegionScoreState { player_score_state_usa = 2, player_score_state_ussr = 2 });
			Assert.Equal(0, PlayerPrefs.GetInt("Achievement_DominateAnyRegion", 0));
			ts.OnActionConfirmButtonCommitPressed();
			Assert.Equal(bHotSeat ? 0 : 1, PlayerPrefs.GetInt("Achievement_DominateAnyRegion", 0));
			GameScene.AssertNoExceptions();
		}
	}

	// Starts a Turn Zero game from a new session's create-game screen; true when the game screen loads.
	static bool TryTurnZeroGame(bool bOwned)
	{
		GameScene.Reset();
		UI_OfflineCreateGame create = GameScene.BuildScreen<UI_OfflineCreateGame>();
		Host.RunFrame();
		create.OnEnterMenu();
		Assert.Equal(bOwned, create.m_turnZero.interactable);
		Assert.Equal(!bOwned, create.m_turnZeroLock.activeSelf);
		Assert.Equal(!bOwned, create.m_promoPackOneLock.activeSelf);
		create.m_StandardGame.isOn = false;
		create.m_turnZero.isOn = true;
		create.CreateGame();
		Host.RunFrame();
		GameScene.AssertNoExceptions();
		return SceneManager.LoadedScenes.Contains("GameScreen");
	}

	[Fact]
	public void TurnZeroStartsOnlyWhileOwned()
	{
		HashSet<uint> owned = (HashSet<uint>)typeof(SteamApps).GetField("s_ownedAppIds", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
		owned.Add(k_TurnZeroAndPromosAppID);
		try
		{
			Assert.True(TryTurnZeroGame(true));
		}
		finally
		{
			owned.Remove(k_TurnZeroAndPromosAppID);
		}
		Assert.False(TryTurnZeroGame(false));
	}

	[Fact]
	public void StoreListsThePackageUnownedAndRefusesThePurchase()
	{
		UI_InAppPurchaseMenu store = GameScene.BuildScreen<UI_InAppPurchaseMenu>(("m_InfoPanelContentItemPrefab", GameScene.Prefab("ContentItem", typeof(UIP_InAppPurchaseContentItem))));
		Host.RunFrame();
		store.OnEnterMenu();
		store.OnPurchaseButtonPressed();
		Host.RunFrame();

		Assert.Equal("Turn Zero & Promo Cards", GameScene.Get<TMP_Text>(store, "m_InfoPanelTitleText").text);
		Transform content = GameScene.Get<GameObject>(store, "m_InfoPanelContentList").transform;
		UIP_InAppPurchaseContentItem[] items = Enumerable.Range(0, content.childCount).Select(i => content.GetChild(i).GetComponent<UIP_InAppPurchaseContentItem>()).ToArray();
		Assert.Equal(new[] { "Turn Zero Scenario", "Promo Pack One (4 Cards)", "Promo Pack Two (4 Cards)", "Alternate Space Race Track", "Collector's Edition Card Art" },
			items.Select(item => GameScene.Get<TMP_Text>(item, "m_ContentName").text));
		Assert.All(items, item => Assert.False(GameScene.Get<UnityEngine.UI.Image>(item, "m_OwnedIcon").gameObject.activeSelf));
		Assert.True(GameScene.Get<GameObject>(store, "m_InfoPanelBottomSteam").activeSelf);
		Assert.False(GameScene.Get<GameObject>(store, "m_InfoPanelBottomOwned").activeSelf);
		Assert.Equal("Purchase in Steam Client", GameScene.Get<TMP_Text>(store, "m_InfoPanelBottomSteamText").text);
		Assert.Contains("refused", GameScene.Log);
		GameScene.AssertNoExceptions();
	}
}
