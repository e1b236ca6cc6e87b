// Tests of the online jobs through the game's online screens, on the in-process server behind
// TwilightLib: two accounts (Alice, Bob) in one process, logged out and in (Network.Disconnect +
// SetLogin) as the other. The server keeps its data under a per-test temp data folder.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Runtime.Serialization;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using Xunit;

public class OnlineTests : IDisposable
{
	/// <summary>
	/// A new GUID per instance gives every test its own empty data folder, so server data written
	/// by one test never reaches another.
	/// </summary>
	readonly string m_folder = Path.Combine(Path.GetTempPath(), "online-" + Guid.NewGuid().ToString("N"));
	readonly Network m_network;
	readonly uint m_alice, m_bob;

	public OnlineTests()
	{
		Host.Reset();
		Directory.CreateDirectory(m_folder);
		// Points the game's persistent data folder at the per-test folder before any screen is
		// built, as the offline restart test also does.
		Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", m_folder);
		TwilightLib.Initialize(m_folder, 1);
		// The accounts exist before the game starts (the game's screens have no page to make one).
		m_alice = NewAccount("Alice");
		m_bob = NewAccount("Bob");
		// NewAccount leaves the last account created connected, so the session is closed here and
		// every test starts logged out, choosing its account with LogInAs.
		TwilightLib.NetworkDisconnect();
		// The Network component is built only after both accounts exist and the session is closed,
		// so it starts with no login of its own.
		m_network = new GameObject("ScreenManager", typeof(ScreenManager), typeof(ProfileManager), typeof(Network)).GetComponent<Network>();
	}

	public void Dispose()
	{
		Host.Reset();
		// Deletes the folder with everything in it, including the server's files and the Lua
		// scripts copied by the forfeit test.
		Directory.Delete(m_folder, true);
	}

	/// <summary>
	/// Relies on account creation leaving the new account as the local user: the avatar pair is
	/// sent for that account and its ID read back. The constructor calls it for the first account,
	/// then the second.
	/// </summary>
	static uint NewAccount(string name)
	{
		TwilightLib.NetworkCreateAccount(name + "@example.com", "secret", name, "");
		TwilightLib.NetworkSendLocalAvatarIndex(3, 4);
		return TwilightLib.NetworkGetLocalID();
	}

	/// <summary>
	/// Disconnecting first makes the login replace the current session; the frame lets the Network
	/// component act on the new login before the caller queries anything.
	/// </summary>
	static void LogInAs(string name)
	{
		Network.Disconnect();
		Network.SetLogin(name + "@example.com", "secret");
		Host.RunFrame();
	}

	// A component as a scene holds it: each empty inspector field of its class gets fresh child
	// objects (arrays two of them, the class's structs filled alike).
	static T Build<T>(string name) where T : Component
	{
		T component = new GameObject(name, typeof(RectTransform)).AddComponent<T>();
		// Generated objects are parented under the component's own transform, so a scene built
		// this way is one tree under its root.
		Fill(component, component.transform);
		return component;
	}

	static object Fill(object target, Transform parent)
	{
		// DeclaredOnly limits this to fields declared on the component's own class; inherited
		// public fields keep whatever the base class set.
		foreach (FieldInfo field in target.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly))
		{
			object value = field.GetValue(target);
			// Unity objects override Equals so that a destroyed or missing object equals null;
			// that case is rebuilt too. Nested structs are never null, so they are always rebuilt
			// and filled.
			if (value == null || value.Equals(null) || IsSceneStruct(field.FieldType))
			{
				value = Make(field.FieldType, parent, field.Name);
				// Make returns null for types it can't build (strings, numbers, lists), and those
				// fields keep their current value.
				if (value != null)
				{
					field.SetValue(target, value);
				}
			}
		}
		// Returning the target matters for structs: Make passes in a boxed copy, and this returned
		// box is what gets written back to the field.
		return target;
	}

	static bool IsSceneStruct(Type type)
	{
		// Only value types nested in another type count, such as a struct declared inside a
		// component class. Vector2 or Vector3 have no declaring type, so their fields are left as
		// they are.
		return type.IsValueType && !type.IsEnum && type.DeclaringType != null;
	}

	static object Make(Type type, Transform parent, string name)
	{
		if (type.IsArray)
		{
			// Every array gets exactly two elements, each built the same way under the name plus
			// its index, for example m_buttons0 and m_buttons1.
			Array array = Array.CreateInstance(type.GetElementType(), 2);
			for (int i = 0; i < 2; ++i)
			{
				array.SetValue(Make(type.GetElementType(), parent, name + i), i);
			}
			return array;
		}
		if (IsSceneStruct(type))
		{
			return Fill(Activator.CreateInstance(type), parent);
		}
		if (type != typeof(GameObject) && !typeof(Component).IsAssignableFrom(type))
		{
			return null;
		}
		GameObject child = new GameObject(name, typeof(RectTransform));
		child.transform.SetParent(parent);
		if (type == typeof(GameObject))
		{
			return child;
		}
		// Abstract text types get a TextMeshProUGUI that the search below returns, and
		// UILocalizedText or AutoTypeTMP get one placed before they are added, so they find a text
		// on their object.
		if (type.IsAbstract || type == typeof(UILocalizedText) || type == typeof(AutoTypeTMP))
		{
			child.AddComponent<TextMeshProUGUI>();
		}
		// The search includes the child itself, so an existing component of a fitting type is
		// reused: a field typed Transform gets the child's RectTransform rather than a new
		// component.
		return child.GetComponentsInChildren<Component>().FirstOrDefault(type.IsInstanceOfType) ?? child.AddComponent(type);
	}

	static ShortSaveStruct[] ActiveGames()
	{
		int size = Marshal.SizeOf(typeof(ShortSaveStruct));
		// Room for at most eight games; the library reports how many it wrote, and any beyond
		// eight are not read.
		IntPtr buffer = Marshal.AllocHGlobal(size * 8);
		int count = TwilightLib.NetworkGetActiveGames(buffer, 8);
		// Each struct is read at its own offset, i times the marshalled size, and copied out
		// before the buffer is freed.
		ShortSaveStruct[] games = Enumerable.Range(0, count).Select(i => (ShortSaveStruct)Marshal.PtrToStructure(buffer + i * size, typeof(ShortSaveStruct))).ToArray();
		Marshal.FreeHGlobal(buffer);
		return games;
	}

	// A game slot of the online lobby showing the local user's first game.
	UIP_GameSlot LobbySlot()
	{
		UIP_GameSlot slot = Build<UIP_GameSlot>("GameSlot");
		slot.InitializeNetwork(m_network);
		// InitializeNetwork comes before SetData so the slot can reach the Network component;
		// ActiveGames()[0] throws when the logged-in account has no game.
		slot.SetData(ActiveGames()[0], UIP_GameSlot.ESlotType.Active_Online);
		return slot;
	}

	static UIC_FriendsList FriendsList(UIC_FriendsList list)
	{
		Fill(list, list.transform);
		// The slot prefab gets a UI_DragSource so the create-game test can drag a friend's slot
		// onto a seat.
		list.m_friendSlotPrefab = Build<UIP_FriendSlot>("FriendSlot").gameObject;
		list.m_friendSlotPrefab.AddComponent<UI_DragSource>();
		return list;
	}

	// Alice (US) and Bob (USSR) paired by quick match, in a game that has started; Bob logged in.
	static uint StartedGame()
	{
		LogInAs("Alice");
		// The two requests name opposite sides (creator US, then creator USSR), so the second
		// pairs with the first; the frame afterwards lets the pairing land. The game ID is then
		// read as the second account sees it.
		Network.RequestMatchmaking(3600, 0, 900, new GameParameters { chooseSidesMethod = (int)EChooseSidesMethod.CREATORUS });
		LogInAs("Bob");
		Network.RequestMatchmaking(3600, 0, 900, new GameParameters { chooseSidesMethod = (int)EChooseSidesMethod.CREATORUSSR });
		Host.RunFrame();
		return (uint)ActiveGames()[0].gameID;
	}

	[Fact]
	public void LoginScreenLogsInAndRefusesAWrongPassword()
	{
		// The wrong password goes first: the expected scene list holds a connecting screen
		// followed by the main menu for the refusal, then a connecting screen followed by the
		// lobby for the good login.
		foreach (string password in new[] { "wrong", "secret" })
		{
			UI_Login login = Build<UI_Login>("Login");
			login.m_emailPrompt.text = "alice@example.com";
			login.m_passwordPrompt.text = password;
			login.OnClickLoginButton();
			Host.RunFrame();
		}
		Assert.Equal(new[] { "ConnectingScreen", "MainMenuScreen", "ConnectingScreen", "OnlineLobbyScreen" }, SceneManager.LoadedScenes);
		Assert.True(m_network.m_bConnectedToServer);
		Assert.Equal(m_alice, UI_NetworkBase.m_localUserID);
		Assert.Equal("Alice", UI_NetworkBase.m_localPlayerProfile.displayName);

		// Tab moves from the e-mail field to the password field below it.
		UI_Login menu = Build<UI_Login>("Login");
		// Tab navigation needs a current EventSystem; the field positions place the password field
		// below the e-mail field, which decides where Tab moves.
		EventSystem.current = new GameObject("EventSystem").AddComponent<EventSystem>();
		menu.m_emailPrompt.transform.position = new Vector3(0f, 2f, 0f);
		menu.m_passwordPrompt.transform.position = new Vector3(0f, 1f, 0f);
		Host.RunFrame();
		EventSystem.current.SetSelectedGameObject(menu.m_emailPrompt.gameObject);
		Input.PressKey(KeyCode.Tab);
		Host.RunFrame();
		Assert.Same(menu.m_passwordPrompt.gameObject, EventSystem.current.currentSelectedGameObject);

		// A remembered password is not kept readable, and is filled in on the next visit.
		menu.m_passwordPrompt.text = "secret";
		menu.m_rememberPasswordCheckBox.isOn = true;
		// Leaving the menu with the box checked stores the password; the check is only that the
		// stored text doesn't hold it as typed, and the refill on entering proves it is still
		// recoverable.
		menu.OnExitMenu(false);
		Assert.DoesNotContain("secret", PlayerPrefs.GetString("Login_LastPassword"));
		menu.m_passwordPrompt.text = "";
		menu.OnEnterMenu();
		Assert.Equal("secret", menu.m_passwordPrompt.text);
	}

	[Fact]
	public void FriendsListAddsAFriendByUserName()
	{
		LogInAs("Alice");
		UI_FriendsList screen = Build<UI_FriendsList>("Friends");
		FriendsList(screen.m_friendsList);
		screen.OnEnterMenu();
		// Confirms the Add Friend popup through the screen's notification handler, as the popup
		// would; two frames let the request and its reply go through.
		void AddFriend(string name)
		{
			screen.m_addFriendUserName.text = name;
			screen.Notified(PopupNotificationType.PopupClosedConfirm, "Add Friend");
			Host.RunFrames(2);
		}
		AddFriend("nobody");
		Assert.Equal("User \"nobody\" not found.", screen.m_messagePopupText.text);
		// The lowercase name still finds the second account, whose display name, default rating of
		// 1500 and stats then fill the screen.
		AddFriend("bob");
		Assert.Equal("SUCCESS", screen.m_messagePopupTitle.text);
		Transform slots = screen.m_friendsList.m_contentContainer;
		Assert.Equal(1, slots.childCount);
		Assert.Equal("Bob", slots.GetChild(0).GetComponent<UIP_FriendSlot>().m_nameText.text);
		Assert.Equal("Bob", screen.m_displayNameLabel.text);
		Assert.Equal("1500", screen.m_ratingNumLabel.text);
		Assert.True(screen.m_winsVSNumLabel.enabled);

		AddFriend("Bob");
		Assert.Equal("\"Bob\" is already your friend.", screen.m_messagePopupText.text);
	}

	[Fact]
	public void CreatedGameInvitesAFriendWhoAcceptsIt()
	{
		LogInAs("Alice");
		Network.AddFriendFromUsername("Bob");
		UI_OnlineCreateGame create = Build<UI_OnlineCreateGame>("CreateGame");
		FriendsList(create.m_friendsList);
		create.OnEnterMenu();
		create.InitFriendList();
		UI_DropTarget seat = new GameObject("Seat").AddComponent<UI_DropTarget>();
		// The drop is routed to the seat because its target is set as the pointer's entered
		// object; the seat's callback is the screen's invite handler, which fills player 2.
		seat.m_OnDropped = create.FriendInviteDropped;
		create.m_friendsList.m_contentContainer.GetChild(0).GetComponent<UI_DragSource>().OnEndDrag(new PointerEventData(null) { pointerEnter = seat.gameObject });
		Assert.Equal("Bob", create.m_player2Name.text);
		create.OnCreateGameButtonPressed();
		Host.RunFrame();
		// A hidden message popup means the create request raised no error.
		Assert.False(create.m_messagePopup.activeSelf);

		LogInAs("Bob");
		UIP_GameSlot slot = LobbySlot();
		// The same game slot reads ACCEPT INVITE for the invited player and, once he has joined,
		// LAUNCH GAME! for the creator.
		Assert.EndsWith("ACCEPT INVITE", slot.m_gameIDText.text);
		UI_OnlineJoinViewGame view = Build<UI_OnlineJoinViewGame>("ViewGame");
		view.SetGameData(slot.GetGameSlotData(), slot.GetIsInvited());
		view.OnEnterMenu();
		Assert.Equal("Alice", view.m_player1Name.text);
		view.OnJoinGameButtonPressed();

		LogInAs("Alice");
		Assert.EndsWith("LAUNCH GAME!", LobbySlot().m_gameIDText.text);
	}

	[Fact]
	public void FindGameJoinsAnOpenGame()
	{
		LogInAs("Alice");
		Network.CreateGame(2, new uint[] { 0, 0 }, 3600, new GameParameters());
		LogInAs("Bob");
		UI_OnlineFindGame Find()
		{
			UI_OnlineFindGame screen = Build<UI_OnlineFindGame>("FindGame");
			// No join screen is linked, and a new find screen is built on each call; the hundred
			// frames give the listing time to fill.
			screen.m_joinGameScreen = null;
			screen.m_gameSlotPrefab = Build<UIP_GameSlot>("GameSlot").gameObject;
			screen.OnEnterMenu();
			Host.RunFrames(100);
			return screen;
		}
		UI_OnlineFindGame find = Find();
		Assert.False(find.m_noGamesMessage.activeSelf);
		find.m_contentContainer.GetChild(0).GetComponent<UIP_GameSlot>().OnPressSlot();
		Assert.True(find.m_confirmJoinPopup.activeSelf);
		find.HandleJoinConfirmed();
		Host.RunFrames(100);
		Assert.False(find.m_messagePopup.activeSelf);

		ShortSaveStruct game = ActiveGames().Single();
		// The creator holds the first seat and the joiner the second.
		Assert.Equal(new[] { (int)m_alice, (int)m_bob }, new[] { game.player1ID, game.player2ID });
		// a game he sits in is not offered to him again
		Assert.True(Find().m_noGamesMessage.activeSelf);
	}

	[Fact]
	public void QuickMatchPairsTwoRequests()
	{
		foreach (string name in new[] { "Alice", "Bob" })
		{
			LogInAs(name);
			Assert.Empty(ActiveGames());
			UI_QuickMatch match = Build<UI_QuickMatch>("QuickMatch");
			match.OnEnterMenu();
			// The first account asks for the US side and the second for the USSR side; the game
			// comes out already playing, creator first, with the first request's side method.
			match.m_Side_USA.isOn = name == "Alice";
			match.m_Side_USSR.isOn = name == "Bob";
			match.OnCreateMatchmakingButtonPressed();
			Host.RunFrame();
			Assert.False(match.m_messagePopup.activeSelf);
		}
		ShortSaveStruct game = ActiveGames().Single();
		Assert.Equal((int)UIP_GameSlot.ENetworkGameState.E_GAMESTATE_PLAYING, game.gameState);
		Assert.Equal(new[] { (int)m_alice, (int)m_bob }, new[] { game.player1ID, game.player2ID });
		Assert.Equal((int)EChooseSidesMethod.CREATORUS, game.chooseSidesMethod);
	}

	[Fact]
	public void QuickMatchRequestIsListedInTheLobbyAndDroppedFromItsRow()
	{
		LogInAs("Alice");
		Network.RequestMatchmaking(3600, 0, 900, new GameParameters());
		UIC_OnlineGameList lobby = Build<UIC_OnlineGameList>("Lobby");
		lobby.m_gameSlotPrefab = Build<UIP_GameSlot>("GameSlot").gameObject;
		lobby.OnEnterMenu();
		UIP_GameSlot row = lobby.m_contentContainer.GetChild(0).GetComponent<UIP_GameSlot>();
		Assert.Equal("QUICK MATCH REQUEST", row.m_gameIDText.text);
		// Deleting the row withdraws the request, so the request made after it finds nobody
		// waiting and no game is made.
		row.OnPressDelete();
		Host.RunFrame();
		Assert.Equal(0, lobby.m_contentContainer.childCount);

		// Bob's matching request finds no one waiting
		LogInAs("Bob");
		Network.RequestMatchmaking(3600, 0, 900, new GameParameters());
		Assert.Empty(ActiveGames());
	}

	[Fact]
	public void ChatMessageIsSeenByTheOtherPlayer()
	{
		uint game = StartedGame();
		Popup_Chat chat = Build<Popup_Chat>("Chat");
		// The second account is the one logged in after StartedGame, so the message is sent under
		// its name.
		chat.SetLocalUsername("Bob");
		chat.UpdateDisplay(game);
		chat.m_chatInput.text = "Hello";
		chat.OnSendButtonPressed();

		LogInAs("Alice");
		UIP_GameSlot slot = LobbySlot();
		Assert.True(slot.m_newChatIcon.activeSelf);
		chat = Build<Popup_Chat>("Chat");
		chat.SetLocalUsername("Alice");
		chat.UpdateDisplay(game);
		Assert.Contains("Bob:</color> Hello", chat.m_chatText.text);
		// Refreshing the slot after the chat has been shown clears the new-message icon that the
		// unread message had raised.
		slot.SetData(ActiveGames()[0], UIP_GameSlot.ESlotType.Active_Online);
		Assert.False(slot.m_newChatIcon.activeSelf);
	}

	[Fact]
	public void ForfeitedGameShowsBothRatingChanges()
	{
		foreach (string file in Directory.GetFiles(Path.Combine(Application.streamingAssetsPath, "Lua")))
		{
			// Copies the Lua scripts from streaming assets into the per-test folder before the
			// game is started.
			File.Copy(file, Path.Combine(m_folder, Path.GetFileName(file)));
		}
		uint game = StartedGame();
		// Bob opens the game from his lobby and forfeits it from the pause menu, as the game screen does.
		TwilightLib.NetworkResumeGame((int)game);
		Assert.Equal(game, TwilightLib.GetCurrentGameID());
		Assert.True(TwilightLib.NetworkForfeitGame(TwilightLib.GetCurrentGameID(), false));

		LogInAs("Alice");
		TwilightLib.NetworkResumeGame((int)game);
		Host.RunFrame();
		// A 256-byte buffer is taken as large enough for one GamePlayerInfo.
		IntPtr info = Marshal.AllocHGlobal(256);
		TwilightLib.GetGamePlayerInfo((int)m_bob, info, 256);
		Assert.Equal(1, ((GamePlayerInfo)Marshal.PtrToStructure(info, typeof(GamePlayerInfo))).forfeit);
		Marshal.FreeHGlobal(info);
		TwilightStruggle ts = new GameObject("TwilightStruggle").AddComponent<TwilightStruggle>();
		// The players' sides as the game screen's world holds them (its map and HUD are not built here).
		ts.m_GameWorld = (GameWorld)FormatterServices.GetUninitializedObject(typeof(GameWorld));
		ts.m_GameWorld.m_PlayerID = new[] { (int)m_bob, (int)m_alice };
		DetailsPopup_OnlinePlayerRating popup = Build<DetailsPopup_OnlinePlayerRating>("Rating");
		popup.UpdateDisplay();
		// Both start at 1500: the winner gains 16 to 1516 and the forfeiter loses 16 to 1484; the
		// change is shown without a sign, and the arrows give its direction.
		Assert.Equal(new[] { "Alice", "1500", "1516", "16" }, new[] { popup.m_PlayerNameUS.text, popup.m_PreviousRatingUS.text, popup.m_NewRatingUS.text, popup.m_RatingChangeUS.text });
		Assert.Equal(new[] { "Bob", "1500", "1484", "16" }, new[] { popup.m_PlayerNameUSSR.text, popup.m_PreviousRatingUSSR.text, popup.m_NewRatingUSSR.text, popup.m_RatingChangeUSSR.text });
		Assert.True(popup.m_RatingArrowUpUS.activeSelf && popup.m_RatingArrowDownUSSR.activeSelf);

		// Alice's friends list shows Bob's rating beside his stats, not hers.
		UI_FriendsList friends = Build<UI_FriendsList>("Friends");
		FriendsList(friends.m_friendsList);
		friends.OnEnterMenu();
		friends.m_addFriendUserName.text = "Bob";
		friends.Notified(PopupNotificationType.PopupClosedConfirm, "Add Friend");
		Host.RunFrames(2);
		// 1484 is the second account's rating after the forfeit.
		Assert.Equal("1484", friends.m_stdRatingNumLabel.text);
	}
}
