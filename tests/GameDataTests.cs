// Tests of the game's data and of the records it trades with the rules engine: the card and
// country tables as the game screen and the engine use them, the option list and event records
// laid out as the native side writes them (stubs/TwilightLib/TwilightTypes.h), and the short
// save as the game writes and reads it.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;
using Xunit;

public class GameDataTests
{
	public GameDataTests()
	{
		// Reset clears GameScene's static lists, points UNITY_PERSISTENT_DATA_PATH at a new temp
		// folder, captures the console for AssertNoExceptions and restarts the rules engine, so no
		// test sees another's objects, files or log.
		GameScene.Reset();
	}

	// An offline game against the AI, its screen run until the engine has finished loading it.
	static TwilightStruggle StartedGame()
	{
		// StartOfflineGame creates the game on the create-game screen and builds the game screen,
		// but runs no frame of it; the loop below drives the load.
		TwilightStruggle ts = GameScene.StartOfflineGame();
		// The 300-frame cap turns a load that never completes into the failed assert below instead
		// of a hung test.
		for (int i = 0; i < 300 && !LoadLevelSplashScreen.instance.IsLoadSequenceComplete(); i++)
		{
			Host.RunFrame();
		}
		Assert.True(LoadLevelSplashScreen.instance.IsLoadSequenceComplete());
		return ts;
	}

	[Fact]
	public void GameScreenBuildsTheMapAndCardsFromTheTablesAndShowsTheEnginesSetup()
	{
		TwilightStruggle ts = StartedGame();
		GameWorld world = ts.m_GameWorld;
		// The loop stops before CHINA, which is checked on its own below because it is inactive in
		// the standard game.
		for (ECountry c = ECountry.CANADA; c < ECountry.CHINA; c++)
		{
			// the tutorial's callouts find a country by its path
			Assert.Same(world.GetCountry(c), GameObject.Find(Country.GetPathName((int)c)).GetComponent<Country>());
			Assert.True(world.GetCountry(c).gameObject.activeSelf);
		}

		// the UK (stability 5) starts with 5 US influence: US control
		Country uk = world.GetCountry(ECountry.UK);
		Assert.Equal("5", uk.m_StabilityText.text);
		Assert.Equal(5, uk.USInfluence);
		// The control marker is shown and the base marker hidden, since 5 US influence reaches the
		// UK's stability of 5.
		Assert.True(uk.m_USInfluenceMarker.m_USInfluenceControl.activeSelf);
		Assert.False(uk.m_USInfluenceMarker.m_USInfluenceBase.activeSelf);
		Assert.True(world.GetCountry(ECountry.WESTGERMANY).m_goBattleground.activeSelf);
		Assert.False(world.GetCountry(ECountry.CANADA).m_goBattleground.activeSelf);

		// Card objects are named "Card: " followed by the card's name.
		Assert.Equal("Card: The China Card", world.GetCardObject(ECard.THECHINACARD).name);
		Assert.Equal(ECardLocation.USSRHAND, world.GetCardLocation(ECard.THECHINACARD));
		// the engine deals from the early war cards (less the China card; the USSR's hand is hidden from the US)
		int[] located = Enumerable.Range(1, (int)ECard.ENUM_SIZE - 1).Where(card => card != (int)ECard.THECHINACARD && world.GetCardLocation((ECard)card) != ECardLocation.NONE).ToArray();
		// The range starts at 1 because index 0 has no card definition, as the card table test
		// asserts.
		Assert.InRange(located.Length, 27, 35);
		Assert.All(located, card => Assert.Equal(1, TwilightCardDefinitions.GetCardDefinition(card).WarPeriod));
		// Script exceptions are only logged, so this check is what catches a failed Awake or Start
		// during the load.
		GameScene.AssertNoExceptions();
		// the China space is on the map only in the Chinese Civil War, where the engine has it
		Assert.False(world.GetCountry(ECountry.CHINA).gameObject.activeSelf);
		// The second game starts from a clean world and a restarted engine; the two PlayerPrefs
		// are set before StartOfflineGame builds the create-game screen that makes the game.
		GameScene.Reset();
		PlayerPrefs.SetInt("OfflineCreateGame_Standard", 0);
		PlayerPrefs.SetInt("OfflineCreateGame_ChineseCivilWar", 1);
		// (and a card back with no half-size face: the cards take its full one alone)
		TwilightStruggle civilWar = GameScene.StartOfflineGame();
		// The half face is removed after the screen is built but before any frame runs, so the
		// card manager's Start sees a card back with only its Full child.
		UnityEngine.Object.DestroyImmediate(GameScene.At("/Prefabs/CardBack/Half"));
		Assert.True(GameScene.RunFramesUntil(() => LoadLevelSplashScreen.instance.IsLoadSequenceComplete(), 300));
		Assert.True(civilWar.m_GameWorld.GetCountry(ECountry.CHINA).gameObject.activeSelf);
		Assert.Equal("Card: The China Card", civilWar.m_GameWorld.GetCardObject(ECard.THECHINACARD).name);
		GameScene.AssertNoExceptions();
	}

	// Records back to back, as UpdateGame packs them: an int32 type, then the payload.
	[Fact]
	public void GameScreenReadsEventRecordsOneAfterAnother()
	{
		TwilightStruggle ts = StartedGame();
		// Traced sizes: CountryInfluence and ChinaCard take 4 ints each (16 bytes), PushRevealCard
		// and PopRevealCard 2 ints each (8 bytes), so 12 ints make 48 bytes; cards are sent as
		// instance IDs, the card value plus k_gameObjectInstanceIDOffset.
		int[] records =
		{
			(int)GameEvent.EventType.CountryInfluence, (int)ECountry.ROMANIA, 3, 1,
			(int)GameEvent.EventType.ChinaCard, GameOptions.k_gameObjectInstanceIDOffset + (int)ECard.THECHINACARD, 2, 1,
			(int)GameEvent.EventType.PushRevealCard, GameOptions.k_gameObjectInstanceIDOffset + (int)ECard.THECHINACARD,
			(int)GameEvent.EventType.PopRevealCard, GameOptions.k_gameObjectInstanceIDOffset + (int)ECard.THECHINACARD,
		};
		// Each value is an int32 of 4 bytes.
		IntPtr buffer = Marshal.AllocHGlobal(records.Length * 4);
		Marshal.Copy(records, 0, buffer, records.Length);
		// HandleEvent returns the bytes it consumed, so the offsets 0, 16, 32 and 40 each step
		// past the previous record.
		Assert.Equal(16, ts.HandleEvent(buffer));
		Assert.Equal(16, ts.HandleEvent(buffer + 16));
		// the card revealed goes to the revealed tray, and back to its place (the player's hand) after
		Transform china = ts.m_GameWorld.GetCardObject(ECard.THECHINACARD).transform;
		Assert.Equal(8, ts.HandleEvent(buffer + 32));
		Assert.Same(ts.m_RevealedCardsTray.transform, china.parent);
		Assert.Equal(8, ts.HandleEvent(buffer + 40));
		Assert.Same(ts.m_LocalPlayerHandTray.transform, china.parent);
		// The buffer is freed only after the last record has been read from it.
		Marshal.FreeHGlobal(buffer);

		// Romania (stability 3): 3 against 1 is no control
		Country romania = ts.m_GameWorld.GetCountry(ECountry.ROMANIA);
		Assert.Equal(3, romania.USSRInfluence);
		Assert.Equal(1, romania.USInfluence);
		Assert.True(romania.m_USSRInfluenceMarker.m_USSRInfluenceBase.activeSelf);
		// superpower code 2 (USA) puts the China card in the US hand
		Assert.Equal(ECardLocation.USHAND, ts.m_GameWorld.GetCardLocation(ECard.THECHINACARD));
		GameScene.AssertNoExceptions();
	}

	[Fact]
	public void OptionListAsTheEngineWritesItIsUnpackedAndQueried()
	{
		// Initialize resets the option state before a new list arrives.
		GameOptions.Initialize();
		(ushort hint, ushort id, byte hidden, string text)[] options =
		{
			(SelectionHint.PLAY_EVENT_CARD, 104, 0, "Play Duck and Cover as event"),
			(SelectionHint.SELECT_OPERATIONS_INFLUENCE, 104, 0, "Place influence"),
			(SelectionHint.SELECT_OPERATIONS_COUP, 104, 1, "Coup"),
		};
		// Each entry holds an int16 hint at offset 0, an int16 id at 2, a hidden byte at 4 and
		// NUL-terminated ASCII text from 5; the rest of the 128 bytes is left as allocated.
		const int size = 128;		// sizeof(GameOption) in TwilightTypes.h
		IntPtr list = Marshal.AllocHGlobal(size * options.Length);
		for (int i = 0; i < options.Length; i++)
		{
			IntPtr entry = list + size * i;
			byte[] text = System.Text.Encoding.ASCII.GetBytes(options[i].text + "\0");
			Marshal.WriteInt16(entry, 0, (short)options[i].hint);
			Marshal.WriteInt16(entry, 2, (short)options[i].id);
			Marshal.WriteByte(entry, 4, options[i].hidden);
			Marshal.Copy(text, 0, entry + 5, text.Length);
		}
		IntPtr prompt = Marshal.StringToHGlobalAnsi("Choose an action");
		// Both buffers are freed straight after this call, so the asserts below pass only if the
		// options were copied out during it.
		GameOptions.OnGameOptionsEndList(1, prompt, options.Length, list);
		Marshal.FreeHGlobal(prompt);
		Marshal.FreeHGlobal(list);

		// Update reports true once for the new list and false on the next call, when nothing new
		// has come.
		Assert.True(GameOptions.Update());
		Assert.False(GameOptions.Update());
		Assert.Equal("Choose an action", GameOptions.m_OptionPrompt);
		Assert.Equal(104, GameOptions.GetInstanceIDFromHint(SelectionHint.SELECT_OPERATIONS_INFLUENCE));
		Assert.Equal("Place influence", GameOptions.GetOptionPromptFromIDAndHint(104, SelectionHint.SELECT_OPERATIONS_INFLUENCE));
		// The coup hint is missing here because its hidden byte is 1.
		Assert.Equal(new ushort[] { SelectionHint.PLAY_EVENT_CARD, SelectionHint.SELECT_OPERATIONS_INFLUENCE }, GameOptions.GetSelectionHints(104));
		Assert.False(GameOptions.IsSelectableHint(SelectionHint.SELECT_OPERATIONS_COUP));
		// With true as the last argument, the id check accepts the hidden coup option, which the
		// hint check above rejects.
		Assert.True(GameOptions.IsSelectableInstanceIDWithHint(104, SelectionHint.SELECT_OPERATIONS_COUP, true));

		// Once the others are hidden, only the coup's prompt is found; the event option's lookup
		// gives "NONE".
		GameOptions.HideAllOtherOptions(SelectionHint.SELECT_OPERATIONS_COUP, 104);
		Assert.Equal("Coup", GameOptions.GetOptionPromptFromHint(SelectionHint.SELECT_OPERATIONS_COUP));
		Assert.Equal("NONE", GameOptions.GetOptionPromptFromHint(SelectionHint.PLAY_EVENT_CARD));
	}

	[Fact]
	public void CardTableDefinesEveryCardByIndexAndPrefab()
	{
		TwilightCardDefinitions.CreateDefinitions();
		// Every enum value but ENUM_SIZE needs a definition whose prefab name maps back to the
		// same index.
		foreach (ECard card in Enum.GetValues(typeof(ECard)).Cast<ECard>().Where(c => c != ECard.ENUM_SIZE))
		{
			TwilightCardDefinition definition = TwilightCardDefinitions.GetCardDefinition((int)card);
			Assert.True(definition != null, card.ToString());
			Assert.Equal((int)card, TwilightCardDefinitions.GetCardIndexFromPrefabName(definition.PrefabName));
		}
		// Indices outside the table give null, and an unknown prefab name gives -1.
		Assert.Null(TwilightCardDefinitions.GetCardDefinition(0));
		Assert.Null(TwilightCardDefinitions.GetCardDefinition(120));
		Assert.Null(TwilightCardDefinitions.GetCardDefinition((int)ECard.ENUM_SIZE));
		Assert.Equal(-1, TwilightCardDefinitions.GetCardIndexFromPrefabName("Card_Invalid"));
		Assert.True(TwilightCardDefinitions.GetCardDefinition((int)ECard.SOUTHEASTASIASCORING).bRemovedAfterEvent);
		Assert.False(TwilightCardDefinitions.GetCardDefinition((int)ECard.ASIASCORING).bRemovedAfterEvent);
	}

	[Fact]
	public void MapNeighboursHoldBothWaysAndEachRegionHasTheBoardsBattlegrounds()
	{
		Country.CreateDefinitions();
		// The definitions are private static, so they are read by reflection from s_Definitions.
		CountryDefinition[] map = (CountryDefinition[])typeof(Country).GetField("s_Definitions", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
		// Each neighbour must list the country back, from US up to but not including MAX.
		for (int i = (int)ECountry.US; i < (int)ECountry.MAX; i++)
		{
			foreach (ECountry neighbour in map[i].AdjacentCountries)
			{
				Assert.True(map[(int)neighbour].AdjacentCountries.Contains((ECountry)i), (ECountry)i + " - " + neighbour);
			}
		}
		// Region is a bit mask tested with &, so OR-ing Western and Eastern Europe counts every
		// European battleground in one entry; the count runs from CANADA up to but not including
		// CHINA.
		int[] battlegrounds = new[] { ECountryRegion.WESTERN_EUROPE | ECountryRegion.EASTERN_EUROPE, ECountryRegion.ASIA, ECountryRegion.MIDDLE_EAST,
			ECountryRegion.AFRICA, ECountryRegion.CENTRAL_AMERICA, ECountryRegion.SOUTH_AMERICA, ECountryRegion.SOUTHEAST_ASIA }
			.Select(region => Enumerable.Range((int)ECountry.CANADA, ECountry.CHINA - ECountry.CANADA).Count(i => map[i].bIsBattleground && (map[i].Region & region) != 0)).ToArray();
		Assert.Equal(new[] { 5, 6, 6, 5, 3, 4, 1 }, battlegrounds);
	}

	[Fact]
	public void ShortSaveWrittenByOnSaveDataReadsBackWithBinaryFormatter()
	{
		string folder = Application.persistentDataPath;
		ScreenTransitions.s_shortFilename = Path.Combine(folder, "OfflineGame0.short");
		ScreenTransitions.s_fullFilename = Path.Combine(folder, "OfflineGame0.save");
		// Each number differs, so a field read back into the wrong place shows up in the asserts.
		ShortSaveStruct native = new ShortSaveStruct { player1Name = "Player", player2Name = "AI", player1Side = 1, player2State = 2, scenario = 3, useOptionalCards = 5, roundNumber = 7, worldDataVersion = 9 };
		byte[] world = { 1, 2, 3, 4, 5 };
		IntPtr pShort = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(ShortSaveStruct)));
		IntPtr pWorld = Marshal.AllocHGlobal(world.Length);
		Marshal.StructureToPtr(native, pShort, false);
		Marshal.Copy(world, 0, pWorld, world.Length);
		// The engine's side of a save: the world bytes with their length, and a pointer to the
		// short-save struct.
		TwilightStruggle.OnSaveData(pWorld, world.Length, pShort);
		Marshal.FreeHGlobal(pShort);
		Marshal.FreeHGlobal(pWorld);
		ScreenTransitions.s_shortFilename = ScreenTransitions.s_fullFilename = string.Empty;

		ShortSaveStruct saved;
		using (FileStream reader = File.OpenRead(Path.Combine(folder, "OfflineGame0.short")))
		{
			saved = (ShortSaveStruct)new BinaryFormatter().Deserialize(reader);
		}
		// The short file is read with BinaryFormatter, and the test requires
		// MONO_REFLECTION_SERIALIZER to be "yes".
		Assert.Equal("yes", Environment.GetEnvironmentVariable("MONO_REFLECTION_SERIALIZER"));
		// The header and footer read back as "BELLEVO" although the struct above left them unset,
		// so OnSaveData fills them in.
		Assert.Equal(("BELLEVO", "BELLEVO", "Player", "AI"), (saved.bellevoHeader, saved.bellevoFooter, saved.player1Name, saved.player2Name));
		// savedDataSize comes back as 5, the length of the world bytes, which the struct above
		// never set.
		Assert.Equal((1, 2, 3, 5u, 7, 9, 5), (saved.player1Side, saved.player2State, saved.scenario, saved.useOptionalCards, saved.roundNumber, saved.worldDataVersion, saved.savedDataSize));
		// The full save holds exactly the world bytes passed in.
		Assert.Equal(world, File.ReadAllBytes(Path.Combine(folder, "OfflineGame0.save")));
	}
}
