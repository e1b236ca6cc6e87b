// Tests of the game's scripts that do their job on the engine stand-in alone: each builds the
// objects a scene would hold, wires them as the inspector would and runs frames through Host.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class ScriptTests
{
	public ScriptTests()
	{
		// xUnit builds a new instance for each test, so every test starts from a reset host.
		Host.Reset();
	}

	// Sets a serialized private field, as the inspector does.
	static void SetField(object target, string field, object value)
	{
		// Finds public or non-public instance fields of the object's runtime class; a misspelt
		// name gives null and the call throws.
		target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).SetValue(target, value);
	}

	static string CaptureConsole(Action action)
	{
		TextWriter old = Console.Out;
		var writer = new StringWriter();
		Console.SetOut(writer);
		try
		{
			// The previous writer is restored even when the action throws, so later tests' console
			// output is not captured.
			action();
		}
		finally
		{
			Console.SetOut(old);
		}
		return writer.ToString();
	}

	static GameObject[] NewObjects(int count)
	{
		return Enumerable.Range(0, count).Select(i => new GameObject("Object" + i)).ToArray();
	}

	static Menu NewMenu(string name)
	{
		// A menu object carries the Animator and CanvasGroup that the asserts read to tell whether
		// it is open and usable.
		return new GameObject(name, typeof(RectTransform), typeof(Animator), typeof(CanvasGroup), typeof(Menu)).GetComponent<Menu>();
	}

	[Fact]
	public void MenuManagerOpensItsMenuAndSwitchesToAnother()
	{
		Menu main = NewMenu("Main");
		Menu options = NewMenu("Options");
		MenuManager manager = new GameObject("Menus").AddComponent<MenuManager>();
		manager.CurrentMenu = main;
		// Two frames let the animator-driven open state settle before it is checked.
		Host.RunFrames(2);
		Assert.True(main.IsOpen);
		Assert.True(main.GetComponent<CanvasGroup>().interactable);

		manager.ShowMenu(options);
		Host.RunFrames(2);
		Assert.False(main.IsOpen);
		Assert.False(main.GetComponent<CanvasGroup>().blocksRaycasts);
		Assert.True(options.GetComponent<CanvasGroup>().interactable);
	}

	[Fact]
	public void AutoTypeTypesTheLabelAndRestoresItWhenHidden()
	{
		GameObject label = new GameObject("Label");
		label.AddComponent<TextMeshProUGUI>().text = "Hello";
		label.AddComponent<AutoTypeTMP>();
		// The first character shows as soon as the component is added and one more each frame, so
		// two frames give three; hiding restores the full text.
		Assert.Equal("H", label.GetComponent<TMP_Text>().text);
		Host.RunFrames(2);
		Assert.Equal("Hel", label.GetComponent<TMP_Text>().text);
		label.SetActive(false);
		Assert.Equal("Hello", label.GetComponent<TMP_Text>().text);
	}

	[Fact]
	public void AvatarNamesMapBothWays()
	{
		Assert.Equal("Avatar_05", AvatarSpriteNames.IndexToString(5));
		// An out-of-range index gives Avatar_12, and Avatar_12 maps back to 0; parsing ignores
		// case.
		Assert.Equal("Avatar_12", AvatarSpriteNames.IndexToString(99));
		Assert.Equal(5, AvatarSpriteNames.StringToIndex("avatar_05"));
		Assert.Equal(0, AvatarSpriteNames.StringToIndex("Avatar_12"));
	}

	[Theory]
	[InlineData(typeof(EmailPopup), "m_emailPopup")]
	[InlineData(typeof(Login_HelpPopup), "m_helpPopup")]
	public void PopupButtonOpensAndClosesItsPopup(Type script, string popupField)
	{
		GameObject popup = new GameObject("Popup");
		popup.SetActive(false);
		Component button = new GameObject("Button").AddComponent(script);
		SetField(button, popupField, popup);
		// Both popup scripts share one shape: a non-public OnClick that shows the popup and a
		// public ClosePopup that hides it.
		script.GetMethod("OnClick", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(button, null);
		Assert.True(popup.activeSelf);
		script.GetMethod("ClosePopup").Invoke(button, null);
		Assert.False(popup.activeSelf);
	}

	[Fact]
	public void InfluenceMarkerShowsTheControllingSide()
	{
		GenericInfluence marker = new GameObject("Influence").AddComponent<GenericInfluence>();
		GameObject[] o = NewObjects(5);
		marker.m_USSRInfluenceBase = o[0];
		marker.m_USSRInfluenceControl = o[1];
		marker.m_USInfluenceBase = o[2];
		marker.m_USInfluenceControl = o[3];
		marker.m_ZeroInfluence = o[4];
		marker.m_USSRInfluenceBaseText = o[0].AddComponent<Text>();
		marker.m_USSRInfluenceControlText = o[1].AddComponent<Text>();
		marker.m_USInfluenceBaseText = o[2].AddComponent<Text>();
		marker.m_USInfluenceControlText = o[3].AddComponent<Text>();

		marker.SetInfluenceUSSR(3, true);
		// With control set, only the USSR control marker shows, and its text holds the count.
		Assert.Equal(new[] { false, true, false, false, false }, o.Select(g => g.activeSelf));
		Assert.Equal("3", marker.m_USSRInfluenceControlText.text);
		Assert.Equal(3, marker.USSRInfluence);

		marker.SetZeroInfluence();
		Assert.Equal(new[] { false, false, false, false, true }, o.Select(g => g.activeSelf));

		// the zero marker is optional: without one, zero hides the side markers
		marker.m_ZeroInfluence = null;
		// With no zero marker, zero influence hides all four side markers instead of showing one.
		marker.SetInfluenceUSSR(3, true);
		marker.SetZeroInfluence();
		Assert.Equal(new[] { false, false, false, false }, o.Take(4).Select(g => g.activeSelf));
	}

	[Fact]
	public void LocalizationServiceLogsItsStart()
	{
		string log = CaptureConsole(() => new GameObject("Localization").AddComponent<InitializeLocalizationService>());
		Assert.Contains("Initializing LocalizationService...", log);
	}

	[Fact]
	public void DragHintTableUsesTheSelectionHints()
	{
		// Collects every SelectionHint constant, read as ushort and widened to int, so each
		// mapping entry can be checked against them.
		var hints = typeof(SelectionHint).GetFields().Select(f => (int)(ushort)f.GetValue(null)).ToList();
		Assert.All(InterfaceSelectionHints.m_DragSelectionHintMapping, d => Assert.Contains(d.m_SelectionHint, hints));
		Assert.Equal((int)InterfaceSelectionHints.EDragTargetType.E_DRAGTARGET_OPS_COUP,
			InterfaceSelectionHints.m_DragSelectionHintMapping.Single(d => d.m_SelectionHint == SelectionHint.SELECT_OPERATIONS_COUP).m_DragTargetZoneIndex);
	}

	[Fact]
	public void TargetMarkerShowsOneIconAtATime()
	{
		MarkerTargetCountry marker = new GameObject("Target").AddComponent<MarkerTargetCountry>();
		GameObject[] o = NewObjects(4);
		Array.ForEach(o, g => g.SetActive(false));
		marker.m_TargetIcons_USSR = new[] { o[0], o[1] };
		marker.m_TargetIcons_US = new[] { o[2], o[3] };

		// The count picks the icon: side USSR with 2 shows the second USSR icon, side US with 1
		// the first US icon, and 0 hides every icon.
		marker.SetTargetIcon(true, 2);
		Assert.Equal(new[] { false, true, false, false }, o.Select(g => g.activeSelf));
		marker.SetTargetIcon(false, 1);
		Assert.Equal(new[] { false, false, true, false }, o.Select(g => g.activeSelf));
		marker.SetTargetIcon(false, 0);
		Assert.All(o, g => Assert.False(g.activeSelf));
	}

	[Fact]
	public void VictoryPointMarkerShowsTheLeadingSide()
	{
		MarkerVictoryPoints marker = new GameObject("VP").AddComponent<MarkerVictoryPoints>();
		marker.m_VictoryPointsBase_USSR = new GameObject("USSR");
		marker.m_VictoryPointsText_USSR = marker.m_VictoryPointsBase_USSR.AddComponent<TextMeshProUGUI>();
		marker.m_VictoryPointsBase_US = new GameObject("US");
		marker.m_VictoryPointsText_US = marker.m_VictoryPointsBase_US.AddComponent<TextMeshProUGUI>();

		// A negative total puts the USSR marker up and the US marker away, and the text shows the
		// amount as +3.
		marker.SetVictoryPoints(-3);
		Assert.True(marker.m_VictoryPointsBase_USSR.activeSelf);
		Assert.False(marker.m_VictoryPointsBase_US.activeSelf);
		Assert.Equal("+3", marker.m_VictoryPointsText_USSR.text);
	}

	[Fact]
	public void MobileHideRemovesItself()
	{
		GameObject go = new GameObject("Map");
		go.AddComponent<MobileHideImageAndMask>();
		Host.RunFrame();
		// The component removes itself on its first frame; the == null check uses Unity's overload
		// for destroyed objects.
		Assert.True(go.GetComponent<MobileHideImageAndMask>() == null);
	}

	[Fact]
	public void IapNameHashIsDjb2()
	{
		Assert.Equal("000000000002B606", ObfuscateIAPName.CreateHashString("a"));
	}

	[Fact]
	public void PinchZoomWithoutCameraTurnsItselfOff()
	{
		PinchZoomMap zoom = new GameObject("Map").AddComponent<PinchZoomMap>();
		Host.RunFrame();
		// With no camera to drive, the component disables itself on its first frame.
		Assert.False(zoom.enabled);
	}

	[Fact]
	public void ScreenTransitionsSurvivesSceneLoadsAndKeepsOneInstance()
	{
		ScreenTransitions first = new GameObject("ScreenManager").AddComponent<ScreenTransitions>();
		GameObject sceneObject = new GameObject("Canvas");
		ScreenTransitions second = new GameObject("ScreenManager").AddComponent<ScreenTransitions>();
		first.GoToLoginScreen();
		Host.RunFrame();
		Assert.Equal(new[] { "LoginScreen" }, SceneManager.LoadedScenes);
		Assert.True(first != null);
		// After the scene load only the first ScreenTransitions is left: the duplicate and the
		// plain scene object are destroyed.
		Assert.True(second == null);
		Assert.True(sceneObject == null);

		GameObject loginObject = new GameObject("Login");
		first.GoToMainMenuScreen();
		Host.RunFrame();
		Assert.Equal("MainMenuScreen", SceneManager.LoadedScenes.Last());
		// An object made after the first load is still there after the second one.
		Assert.True(loginObject != null);
	}

	[Fact]
	public void CountryManagerFindsFlagsByName()
	{
		TempCountryManager manager = new GameObject("TempCountryManager").AddComponent<TempCountryManager>();
		var flag = new Sprite();
		SetField(manager, "prefabs", new[] { new TempCountryManager.CountryPrefab { name = "Cuba", flag = flag } });
		Assert.Same(flag, manager.GetFlag("Cuba"));
		// An unknown name gives null rather than throwing.
		Assert.Null(manager.GetFlag("Atlantis"));
	}

	[Fact]
	public void TooltipShowsAfterTheHoverDelayAndHidesOnLeaving()
	{
		GameObject box = new GameObject("Tooltip", typeof(RectTransform)) { tag = "Tooltip Object" };
		Tooltip_Object tooltip = box.AddComponent<Tooltip_Object>();
		tooltip.m_delayTimer = 0.5f;
		tooltip.m_displayText = new GameObject("Text").AddComponent<TextMeshProUGUI>();
		tooltip.m_displayBase = new GameObject("Base").AddComponent<Image>();
		tooltip.m_displayBorder = new GameObject("Border").AddComponent<Image>();
		Tooltip_Location location = new GameObject("Button").AddComponent<Tooltip_Location>();
		location.m_tooltipText = "Play a card";
		location.m_tooltipPivot = new Vector2(0f, 1f);
		Host.RunFrame();

		location.OnPointerEnter(null);
		// Under the host's frame step, twenty frames stay short of the 0.5 delay and forty pass
		// it; the tooltip then takes the location's text and pivot.
		Host.RunFrames(20);
		Assert.False(tooltip.m_displayText.enabled);
		Host.RunFrames(20);
		Assert.True(tooltip.m_displayBase.enabled);
		Assert.Equal("Play a card", tooltip.m_displayText.text);
		Assert.Equal(new Vector2(0f, 1f), box.GetComponent<RectTransform>().pivot);

		location.gameObject.SetActive(false);
		// Hiding the hovered object hides the tooltip at once, with no delay.
		Assert.False(tooltip.m_displayText.enabled);
	}

	[Fact]
	public void TrayToggleFlipsTheHiddenFlag()
	{
		TrayAnim tray = new GameObject("Tray").AddComponent<TrayAnim>();
		tray.toggleTray = tray.gameObject.AddComponent<Animator>();
		Host.RunFrame();
		tray.TrayToggle();
		// The flag starts false, so each toggle flips it: true after the first call, false after
		// the second.
		Assert.True(tray.toggleTray.GetBool("isHidden"));
		tray.TrayToggle();
		Assert.False(tray.toggleTray.GetBool("isHidden"));
	}

	[Fact]
	public void CardStateIndicatorShowsTheStatesIcon()
	{
		TwilightCardStateIndicator indicator = new GameObject("Indicator").AddComponent<TwilightCardStateIndicator>();
		GameObject[] o = NewObjects(3);
		SetField(indicator, "m_CardStateIndicators", o);
		indicator.SetCardState(2);
		// State 2 shows only the second indicator and hides the others.
		Assert.Equal(new[] { false, true, false }, o.Select(g => g.activeSelf));
	}

	[Fact]
	public void RulebookShowsTheChapterOfTheChosenToggle()
	{
		UI_Rulebook book = new GameObject("Rulebook").AddComponent<UI_Rulebook>();
		book.m_RuleBookChapters = NewObjects(3);
		Array.ForEach(book.m_RuleBookChapters, c => c.AddComponent<ScrollRect>());
		book.m_Toggles = NewObjects(3).Select(g => g.AddComponent<Toggle>()).ToArray();
		// The toggles are wired to OnTogglePressed as the inspector would do; entering the menu
		// shows the first chapter scrolled to the top.
		Array.ForEach(book.m_Toggles, t => t.onValueChanged.AddListener(on => book.OnTogglePressed()));
		book.m_ToggleAudio = book.gameObject.AddComponent<AudioSource>();

		book.OnEnterMenu();
		Assert.Equal(new[] { true, false, false }, book.m_RuleBookChapters.Select(c => c.activeSelf));
		Assert.Equal(1f, book.m_RuleBookChapters[0].GetComponent<ScrollRect>().verticalNormalizedPosition);

		book.m_Toggles[0].isOn = false;
		book.m_Toggles[2].isOn = true;
		Assert.Equal(new[] { false, false, true }, book.m_RuleBookChapters.Select(c => c.activeSelf));
	}

	[Fact]
	public void UrlButtonOpensItsAddress()
	{
		URLButton button = new GameObject("Link").AddComponent<URLButton>();
		button.URL = "https://rules.example/";
		// GoToURL writes the address to the console after OpenURL: where the test can read it.
		Assert.Contains("OpenURL: https://rules.example/", CaptureConsole(button.GoToURL));
	}

	[Fact]
	public void BootSceneLoadsTheLaunchSceneOnce()
	{
		AndroidCacheStreamingFiles boot = new GameObject("Boot").AddComponent<AndroidCacheStreamingFiles>();
		SetField(boot, "m_LaunchScene", "StartScreen");
		// Within three frames the boot object loads the named launch scene once and destroys
		// itself.
		Host.RunFrames(3);
		Assert.Equal(new[] { "StartScreen" }, SceneManager.LoadedScenes);
		Assert.True(boot == null);
	}
}
