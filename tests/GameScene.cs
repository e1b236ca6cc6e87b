// Shared test helper: builds in code what the game's Unity scenes would hold (no scene files exist),
// with the game's real components. Place/Add put a component on an object at a path ("/A/B");
// Wake fills every field the inspector would have set that is still unset and activates the new
// roots, so Awake and OnEnable run as on a scene load: a Unity object field gets the component of
// its type on its own object, else the placed one, else a fresh child carrying it (filled in turn,
// a few levels deep); an array gets k_ArrayCount of them; a string "". BuildGameScreen builds the
// game screen, StartOfflineGame starts a game the player's way and builds it, BuildScreen<T> a
// front-end screen. Reset starts a clean world; AssertNoExceptions fails on a logged exception.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public static class GameScene
{
	public const string HUD = "/Canvas/GameRoot/uGui_HUD/";
	public const string Popups = "/Canvas/GameRoot/Popups/";

	// Inspector arrays get this many entries, the most the game walks or indexes (the flags of a
	// region's non-battleground countries), or one for each value of the enum that indexes them.
	const int k_ArrayCount = 18;
	static readonly Dictionary<string, Type> s_EnumArrays = new Dictionary<string, Type> { { "sounds", typeof(SoundEffects) } };
	const int k_FillDepth = 3;
	const BindingFlags k_Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

	static readonly Assembly s_Game = typeof(TwilightStruggle).Assembly;
	// What the game's scenes put where a field names a base or abstract type.
	static readonly Dictionary<Type, Type> s_SceneTypes = new Dictionary<Type, Type>
	{
		{ typeof(AnimationLocator), typeof(TwilightAnimationLocator) },
		{ typeof(TMP_Text), typeof(TextMeshProUGUI) },
		{ typeof(Graphic), typeof(Image) },
		{ typeof(MaskableGraphic), typeof(Image) },
	};
	// What a script finds on its own object (GetComponent) and a scene object carrying it has too.
	static readonly Dictionary<Type, Type[]> s_Companions = new Dictionary<Type, Type[]>
	{
		{ typeof(AutoTypeTMP), new[] { typeof(TextMeshProUGUI), typeof(AudioSource) } },
		{ typeof(UILocalizedText), new[] { typeof(TextMeshProUGUI) } },
		{ typeof(ScrollRect_AutoScroll), new[] { typeof(ScrollRect) } },
		{ typeof(Menu), new[] { typeof(Animator), typeof(CanvasGroup) } },
	};
	static readonly List<Component> s_Placed = new List<Component>();
	static readonly List<Component> s_Shared = new List<Component>();
	static readonly List<GameObject> s_Roots = new List<GameObject>();
	static StringWriter s_Console = new StringWriter();

	// A clean world: no objects, a fresh persistent data folder, the console captured, and the rules
	// engine started afresh on the shipped data as FirstStartup does.
	public static void Reset()
	{
		Host.Reset();
		s_Placed.Clear();
		s_Shared.Clear();
		s_Roots.Clear();
		string folder = Path.Combine(Path.GetTempPath(), "ts-tests", Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(folder);
		Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", folder);
		s_Console = new StringWriter();
		Console.SetOut(s_Console);
		TwilightLib.Shutdown();
		TwilightLib.Initialize(Path.Combine(Application.streamingAssetsPath, "Lua"), SystemInfo.processorCount);
	}

	// What the scripts have logged since Reset.
	public static string Log
	{
		get { return s_Console.ToString(); }
	}

	// Scripts' exceptions are logged, not thrown (as in Unity): fails with each one logged.
	public static void AssertNoExceptions()
	{
		string[] errors = Regex.Matches(Log, @"^Error: \S*Exception.*(\n\s+at (?!System\.Reflection|\(wrapper).*){0,6}", RegexOptions.Multiline).Cast<Match>().Select(m => m.Value).ToArray();
		Assert.True(errors.Length == 0, string.Join("\n", errors));
	}

	// Runs frames until the condition holds after one, at most maxFrames; whether it came to hold.
	public static bool RunFramesUntil(Func<bool> condition, int maxFrames = 600)
	{
		for (int frame = 0; frame < maxFrames; frame++)
		{
			Host.RunFrame();
			if (condition())
			{
				return true;
			}
		}
		return false;
	}

	// The object at a path ("/A/B"), created where missing; a new root stays inactive until Wake.
	public static GameObject At(string path)
	{
		GameObject go = null;
		foreach (string name in path.TrimStart('/').Split('/'))
		{
			Transform t = (go == null) ? s_Roots.Find(r => r != null && r.name == name)?.transform : go.transform.Find(name);
			go = (t != null) ? t.gameObject : NewObject(name, go);
		}
		return go;
	}

	// Puts a component on the object at the path (or gives the one placed there) with the given
	// fields set; Wake fills the others, and links fields of its type elsewhere to it.
	public static T Place<T>(string path, params (string Name, object Value)[] fields) where T : Component
	{
		T component = Add<T>(path, fields);
		s_Shared.Add(component);
		return component;
	}

	public static Component Place(Type type, string path)
	{
		Component component = Add(type, path);
		s_Shared.Add(component);
		return component;
	}

	// The same, for one of several of a kind: fields elsewhere do not link to it.
	public static T Add<T>(string path, params (string Name, object Value)[] fields) where T : Component
	{
		T component = (T)Add(typeof(T), path);
		foreach ((string name, object value) in fields)
		{
			Set(component, name, value);
		}
		return component;
	}

	static Component Add(Type type, string path)
	{
		GameObject go = At(path);
		// one a [RequireComponent] has added already is taken
		Component component = Find(go, type) ?? go.AddComponent(type);
		if (!s_Placed.Contains(component))
		{
			s_Placed.Add(component);
		}
		return component;
	}

	// A prefab: an object under the inactive "/Prefabs" root (so it never runs itself) carrying the
	// components, filled; Instantiate gives active copies.
	public static GameObject Prefab(string name, params Type[] components)
	{
		GameObject go = At("/Prefabs/" + name);
		foreach (Type type in components)
		{
			Fill(go.AddComponent(type), go, k_FillDepth);
		}
		return go;
	}

	// Fills the placed components, then activates the roots built since the last Wake.
	public static void Wake()
	{
		s_Placed.RemoveAll(c => c == null);
		s_Shared.RemoveAll(c => c == null);
		s_Roots.RemoveAll(r => r == null);
		foreach (Component component in s_Placed.ToArray())
		{
			Fill(component, component.gameObject, k_FillDepth);
		}
		foreach (GameObject root in s_Roots.ToArray())
		{
			if (root != null && root.name != "Prefabs")
			{
				root.SetActive(true);
			}
		}
	}

	// The objects every screen finds: "/ScreenManager" (kept from the start scene) and the store.
	public static void BuildManagers()
	{
		foreach (Type type in new[] { typeof(ScreenManager), typeof(ProfileManager), typeof(AchievementManagerWrapper), typeof(Network), typeof(AvatarManager) })
		{
			Place(type, "/ScreenManager");
		}
		Place<InAppPurchase_Steam>("/InAppPurchase Manager");
		Place<InAppPurchase_Unity>("/InAppPurchase Manager");
		Place<InAppPurchaseWrapper>("/InAppPurchase Manager");
	}

	// A front-end screen: its script on "/<type name>" with the managers, awake.
	public static T BuildScreen<T>(params (string Name, object Value)[] fields) where T : Component
	{
		BuildManagers();
		T screen = Place<T>("/" + typeof(T).Name, fields);
		Wake();
		return screen;
	}

	// The game screen as TwilightStruggle, GameWorld, the HUD and the popups find it, awake; on the
	// first frame the loading screen's Start initializes the game from the rules engine.
	public static TwilightStruggle BuildGameScreen()
	{
		BuildManagers();
		Place<TempCountryManager>("/TempCountryManager");

		const string game = "/TwilightStruggle";
		GameObject cardBack = Prefab("CardBack");
		At("/Prefabs/CardBack/Full");
		At("/Prefabs/CardBack/Half");
		TwilightStruggle ts = Place<TwilightStruggle>(game,
			("m_Prefab_LogItem", Prefab("LogItem", typeof(LayoutElement), typeof(GameLogItem))),
			("m_AnnouncementCardStatePrefab", Prefab("CardState", typeof(TwilightCardStateIndicator))),
			("m_AnimateInfluenceMarkerPrefab", Prefab("InfluenceMarker", typeof(DragObject), typeof(GenericInfluence))),
			("m_AnimateTargetCountryPrefab", Prefab("TargetMarker", typeof(AnimateObject), typeof(MarkerTargetCountry))),
			("m_AnimateVictoryPointsPrefab", Prefab("VictoryPointsMarker", typeof(AnimateObject), typeof(MarkerVictoryPoints))),
			("m_PauseScreen", Add<UI_InGamePause>(Popups + "PauseScreen").gameObject),
			("m_Popup_ProfileView", Place<UIP_ProfilePopup>(Popups + "ProfileView").gameObject),
			("m_Popup_Chat", Add<Popup_Chat>(Popups + "Chat").gameObject),
			("m_OptionPromptBar", Add<Text>(HUD + "OptionPromptBar").gameObject));
		Place<TwilightCardManager>(game, ("m_Prefab_CardBack", cardBack),
			("m_Prefab_CardInPlay", Prefab("CardInPlay", typeof(TwilightCardInPlay), typeof(TwilightAnimationLocator))));
		Place<MusicHandler_Twilight>(game + "/Music");
		Place<AmbianceController>(game + "/Ambiance");
		Place<AnimationManager>(game);
		Place<DragManager>(game);
		ActionBannerManager banners = Place<ActionBannerManager>(game);
		foreach (FieldInfo banner in typeof(ActionBannerManager).GetFields(k_Fields).Where(f => f.Name.StartsWith("m_Banner")))
		{
			GameObject zone = Add<DragTargetZone>("/Canvas/GameRoot/ActionBanners/" + banner.Name.Substring(2)).gameObject;
			zone.SetActive(false);
			banner.SetValue(banners, zone);
		}
		At(game).AddComponent<CardArt>().m_CardPrefab = Prefab("Card", typeof(DragObject), typeof(LayoutElement), typeof(TwilightCard));
		foreach (string part in new[] { "Full", "Half", "Icon", "Halfx2" })
		{
			At("/Prefabs/Card/" + part).AddComponent<Image>();
		}

		PopupManager popupManager = Place<PopupManager>(game, ("m_base", At("/Canvas/GameRoot/PopupBase")));
		popupManager.m_Popups = new Popup_Base[(int)EPopups.ANNOUNCE_RESHUFFLE + 1];
		foreach (EPopups popup in Enum.GetValues(typeof(EPopups)))
		{
			if (popup != EPopups.NONE)
			{
				Popup_Base script = (Popup_Base)Place(s_PopupTypes[popup], Popups + popup);
				popupManager.m_Popups[(int)popup] = script;
				script.gameObject.SetActive(false);
				// popups animate; announcements time themselves by their controller's states
				Animator animator = script.gameObject.AddComponent<Animator>();
				if (popup >= EPopups.ANNOUNCE_TURN)
				{
					animator.AddStateBehaviour("FadeIn", new UISM_AnnounceIntro());
					animator.AddStateBehaviour("FadeOut", new UISM_AnnounceOutro());
					animator.AddStateBehaviour("Exit", new UISM_AnnounceOutro());
				}
			}
		}
		// the trap popup's drop zone, which the scene gives the drag manager
		Place<DragManager>(game).m_DragTargetZones[(int)InterfaceSelectionHints.EDragTargetType.E_DRAGTARGET_TRAP] = Add<DragTargetZone>(Popups + EPopups.TRAP + "/DropZone");
		foreach (GameObject inactive in new[] { popupManager.m_base, At(Popups + "PauseScreen"), At(Popups + "Chat"), At(Popups + "ProfileView") })
		{
			inactive.SetActive(false);
		}

		Place<HUD_TurnTrack>(HUD + "HUD_Upper/VP_Round_Frame");
		Place<HUD_VictoryPointTrack>(HUD + "HUD_Upper/VP_Round_Frame");
		At(HUD + "HUD_Upper/VP_Round_Frame/VP_Color/VP_Counter");
		Place<HUD_SpaceRaceTrack>(HUD + "HUD_Upper/SpaceRace");
		Place<HUD_DefconTrack>(HUD + "HUD_Upper/DEFCON_MilOps");
		foreach ((string side, int player) in new[] { ("L", (int)EPlayer.US), ("R", (int)EPlayer.USSR) })
		{
			string path = HUD + "HUD_Upper/Player_" + side;
			Add<HUD_PlayerDisplay>(path, ("m_PlayerIndex", player), ("m_PlayerNameText", Add<TextMeshProUGUI>(path + "/PlayerName_" + side + " (TMP)")));
		}
		Place<HUD_Lower>(HUD + "HUD_Lower");
		Place<GameLog>(HUD + "HUD_Lower/LogTray");

		Place<TransformMap>("/MapCanvas/Map");
		At("/MapCanvas/Map/GameMap");
		foreach (string region in new[] { "Europe", "Asia", "MiddleEast", "Africa", "CentralAmerica", "SouthAmerica", "SouthEastAsia" })
		{
			Add<ScorePanel>("/MapCanvas/Map/GameMap/RegionScoring/Scoring_" + region);
		}
		Place<Camera>("/MapCanvas/Camera");

		Place<LoadLevelSplashScreen>("/LoadingScreen");
		Wake();
		// shown by the screen when needed
		foreach (FieldInfo button in typeof(TwilightStruggle).GetFields().Where(f => f.Name.StartsWith("m_ActionConfirmButton") && f.FieldType == typeof(GameObject)))
		{
			((GameObject)button.GetValue(ts)).SetActive(false);
		}
		ts.m_HotseatScreen.SetIsVisible(false);
		// the victory tracks, which the scene gives the music's first two sources
		foreach (AudioSource victory in ts.m_musicHandler.m_audio.Take(2))
		{
			victory.clip = new AudioClip();
		}
		return ts;
	}

	// An offline game against the AI, created as the player does on the create-game screen, which
	// loads the game screen; that is built here (not yet run). Returns its TwilightStruggle.
	public static TwilightStruggle StartOfflineGame()
	{
		UI_OfflineCreateGame create = BuildScreen<UI_OfflineCreateGame>();
		Host.RunFrame();
		create.OnEnterMenu();
		create.CreateGame();
		Host.RunFrame();
		return BuildGameScreen();
	}

	static readonly Dictionary<EPopups, Type> s_PopupTypes = new Dictionary<EPopups, Type>
	{
		{ EPopups.COUP, typeof(ActionPopup_Coup) }, { EPopups.REALIGN, typeof(ActionPopup_Realignment) },
		{ EPopups.WAR, typeof(ActionPopup_War) }, { EPopups.SPACE_RACE, typeof(ActionPopup_SpaceRace) },
		{ EPopups.SCORING, typeof(ActionPopup_Scoring) }, { EPopups.DEFCON, typeof(ActionPopup_Defcon) },
		{ EPopups.TRAP, typeof(ActionPopup_Trap) }, { EPopups.YES_NO, typeof(ActionPopup_YesNo) },
		{ EPopups.RESULTS, typeof(ActionPopup_YesNo) }, { EPopups.BIDDING, typeof(ActionPopup_Bidding) },
		{ EPopups.TURN_ZERO, typeof(ActionPopup_Crisis) }, { EPopups.DETAILS_DEFCON, typeof(DetailsPopup_Defcon) },
		{ EPopups.DETAILS_SPACE_RACE, typeof(DetailsPopup_SpaceRace) }, { EPopups.DETAILS_TURN_TRACK, typeof(DetailsPopup_TurnTrack) },
		{ EPopups.DETAILS_FINAL_SCORING, typeof(DetailsPopup_FinalScoring) }, { EPopups.DETAILS_GAME_OVER, typeof(DetailsPopup_GameOver) },
		{ EPopups.DETAILS_REMATCH, typeof(DetailsPopup_OnlinePlayerRating) }, { EPopups.ANNOUNCE_TURN, typeof(AnnouncePopup_Turn) },
		{ EPopups.ANNOUNCE_ROUND_USSR, typeof(AnnouncePopup_Round) }, { EPopups.ANNOUNCE_ROUND_USA, typeof(AnnouncePopup_Round) },
		{ EPopups.ANNOUNCE_DEFCON, typeof(AnnouncePopup_Defcon) }, { EPopups.ANNOUNCE_ENDTURN, typeof(AnnouncePopup_EndTurn) },
		{ EPopups.ANNOUNCE_HEADLINE, typeof(AnnouncePopup_Headline) }, { EPopups.ANNOUNCE_RESHUFFLE, typeof(AnnouncePopup_Reshuffle) },
	};

	// Stands in for the card art TwilightCardManager.Start loads from Resources ("Cards/Standard"),
	// which the engine stand-in has none of: it starts next and gives the manager a card prefab
	// for every card.
	class CardArt : MonoBehaviour
	{
		public GameObject m_CardPrefab;

		void Start()
		{
			Set(GetComponent<TwilightCardManager>(), "m_CardPrefabs", Enumerable.Repeat(m_CardPrefab, (int)ECard.ENUM_SIZE).ToArray());
		}
	}

	// Sets a field (also a private serialized one), as the inspector does.
	public static void Set(object target, string field, object value)
	{
		Field(target.GetType(), field).SetValue(target, value);
	}

	public static T Get<T>(object target, string field)
	{
		return (T)Field(target.GetType(), field).GetValue(target);
	}

	static FieldInfo Field(Type type, string name)
	{
		for (Type t = type; t != null; t = t.BaseType)
		{
			FieldInfo field = t.GetField(name, k_Fields | BindingFlags.Static);
			if (field != null)
			{
				return field;
			}
		}
		throw new MissingFieldException(type.Name, name);
	}

	static Component Find(GameObject go, Type type)
	{
		return (Component)typeof(GameObject).GetMethod("GetComponent", Type.EmptyTypes).MakeGenericMethod(type).Invoke(go, null);
	}

	static GameObject NewObject(string name, GameObject parent, params Type[] components)
	{
		GameObject go = new GameObject(name, components.Prepend(typeof(RectTransform)).ToArray());
		if (parent == null)
		{
			go.SetActive(false);
			s_Roots.Add(go);
		}
		else
		{
			go.transform.SetParent(parent.transform, false);
		}
		return go;
	}

	// Fills the unset serialized fields of one of the game's objects (a component or an inspector
	// struct), putting new children under owner.
	static void Fill(object target, GameObject owner, int depth)
	{
		for (Type t = target.GetType(); t != null && t.Assembly == s_Game; t = t.BaseType)
		{
			foreach (FieldInfo field in t.GetFields(k_Fields))
			{
				if ((field.IsPublic || field.IsDefined(typeof(SerializeField), false)) && !field.IsDefined(typeof(HideInInspector), false)
					&& !field.IsInitOnly && !field.IsNotSerialized)
				{
					object value = field.GetValue(target);
					if (IsUnset(value))
					{
						value = Make(field.FieldType, field.Name.Replace("m_", ""), target, owner, depth);
					}
					else if (IsInspectorStruct(field.FieldType))
					{
						Fill(value, owner, depth);
					}
					field.SetValue(target, value);
				}
			}
		}
	}

	static bool IsUnset(object value)
	{
		return value == null || (value is UnityEngine.Object o && o == null) || (value is Array a && a.Length == 0);
	}

	static object Make(Type type, string name, object self, GameObject owner, int depth)
	{
		if (type == typeof(string))
		{
			return "";
		}
		if (type.IsArray)
		{
			Type element = type.GetElementType();
			bool fillable = element == typeof(string) || typeof(UnityEngine.Object).IsAssignableFrom(element) || IsInspectorStruct(element);
			// (the lists inside an inspector struct are left empty)
			Type index;
			Array array = Array.CreateInstance(element, (!fillable || !(self is Component)) ? 0 : s_EnumArrays.TryGetValue(name, out index) ? Enum.GetValues(index).Length : k_ArrayCount);
			for (int i = 0; i < array.Length; i++)
			{
				array.SetValue(Make(element, name + i, self, owner, depth), i);
			}
			return array;
		}
		if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
		{
			return Activator.CreateInstance(type);
		}
		if (type == typeof(GameObject))
		{
			// a UI element: a text if its name says so, else an image
			return name.Contains("Prefab") ? Prefab(name) : NewObject(name, owner, name.EndsWith("Text") ? typeof(Text) : typeof(Image));
		}
		if (type == typeof(Transform) || type == typeof(RectTransform))
		{
			return NewObject(name, owner).transform;
		}
		if (typeof(Component).IsAssignableFrom(type))
		{
			// a link to another of its own kind (an override locator) is the scene's choice; else one
			// on its own object, or the placed one
			Component existing = Find(owner, type) ?? s_Shared.FirstOrDefault(type.IsInstanceOfType);
			if (type.IsInstanceOfType(self) || existing != null)
			{
				return type.IsInstanceOfType(self) ? null : existing;
			}
			Type sceneType;
			type = s_SceneTypes.TryGetValue(type, out sceneType) ? sceneType : type;
			if (type.IsAbstract)
			{
				return null;
			}
			// built inactive, so that it wakes with its fields set
			GameObject go = NewObject(name, owner);
			go.SetActive(false);
			Component component = go.AddComponent(type);
			Type[] companions;
			foreach (Type companion in s_Companions.TryGetValue(type, out companions) ? companions : Type.EmptyTypes)
			{
				go.AddComponent(companion);
			}
			if (depth > 0)
			{
				Fill(component, go, depth - 1);
			}
			go.SetActive(true);
			return component;
		}
		if (typeof(UnityEngine.Object).IsAssignableFrom(type))
		{
			// an asset (a sprite, a sound)
			return type.IsAbstract ? null : Activator.CreateInstance(type, true);
		}
		if (IsInspectorStruct(type))
		{
			object value = Activator.CreateInstance(type);
			Fill(value, owner, depth);
			return value;
		}
		return null;
	}

	static bool IsInspectorStruct(Type type)
	{
		return type.Assembly == s_Game && type.IsSerializable && !type.IsEnum && !type.IsPrimitive;
	}

	// The options as the rules engine's listener hands them over.
	public static void SendOptions(string prompt, params GameOption[] options)
	{
		int size = Marshal.SizeOf(typeof(GameOption));
		IntPtr buffer = Marshal.AllocHGlobal(size * options.Length);
		IntPtr text = Marshal.StringToHGlobalAnsi(prompt);
		for (int i = 0; i < options.Length; i++)
		{
			Marshal.StructureToPtr(options[i], buffer + size * i, false);
		}
		GameOptions.OnGameOptionsEndList(0, text, options.Length, buffer);
		Marshal.FreeHGlobal(buffer);
		Marshal.FreeHGlobal(text);
	}
}
