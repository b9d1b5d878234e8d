// The scenes the example can load: the objects and components each Unity scene would hold, with the
// touch targets placed apart so that taps reach them. Everything else is the stand-in's blank placeholders.
using System;
using System.Linq;
using UnityEngine;
using VelveNo.Curious.Ring;

public static class Scenes
{
	public static RingBase Board;
	/// <summary>The kitchen scene's script.</summary>
	public static MonoBehaviour Kitchen;

	/// <summary>
	/// Returns true once the named scene is built. Returns false for an unknown name, and for
	/// "kitchen" when no script name follows it in args.
	/// </summary>
	public static bool Load(string name, string[] args)
	{
		switch (name)
		{
			case "ring": Ring(); return true;
			case "halloween": Ring(true); return true;
			case "demo": Demo(); return true;
			case "test": Test(); return true;
			// args[0] names the script type; any later "name=value" arguments set its fields.
			case "kitchen": return args.Length > 0 && KitchenScene(args);
		}
		return false;
	}

	/// <summary>After the scene woke: with "returning", a new data folder's profile is that of a returning
	/// player (tutorial seen, last game over) instead of a first start.</summary>
	public static void Loaded(string[] args)
	{
		// Does nothing without the "returning" argument or without a RingAppManager in the scene.
		if (Array.IndexOf(args, "returning") < 0 || RingAppManager.Instance == null) return;
		TALVEFEN.Ring.RingUserProfile profile = RingAppManager.Instance.SelectedUserProfile;
		// A profile whose ring contents are already stored is left as it is, so only a fresh data
		// folder gets the returning-player values.
		if (profile.ExternalIntArr != null) return;
		profile.HelpShown = true;
		profile.IsGameOver = true;
		// Both rings get the same eight entries of -1.
		profile.ExternalIntArr = new[] { -1, -1, -1, -1, -1, -1, -1, -1 };
		profile.InternalIntArr = new[] { -1, -1, -1, -1, -1, -1, -1, -1 };
	}

	/// <summary>
	/// Logs whichever app manager the scene holds; each is checked separately, so either, both or
	/// neither may be present.
	/// </summary>
	public static void Started(string name)
	{
		if (TestAppManager.Instance != null)
			Console.WriteLine("TestAppManager: play history " + TestAppManager.Instance.historyList.Count + ", highest score " + TestAppManager.Instance.SelectedUserProfile.HighestScore);
		RingAppManager app = RingAppManager.Instance;
		if (app != null)
		{
			Console.WriteLine(string.Format("profile {0}: highest score {1}, play history {2}, data folder {3}",
				app.SelectedUserProfileIndex, app.SelectedUserProfile.HighestScore, app.historyList.Count, Application.persistentDataPath));
		}
	}

	static GameObject Object(string name, Transform parent, float x = 0, float y = 0, float z = 0)
	{
		GameObject g = new GameObject(name);
		// The object is parented before it is positioned, so x, y and z are relative to the
		// parent; with no parent they are world coordinates.
		if (parent != null) g.transform.SetParent(parent);
		g.transform.localPosition = new Vector3(x, y, z);
		return g;
	}

	/// <summary>A touch target: a quad of the given size with a box collider.</summary>
	static GameObject Target(string name, Transform parent, float x, float y, float z, float width, float height)
	{
		GameObject g = Object(name, parent, x, y, z);
		// The scale is the size of the tap area. Children of a target, such as a button label or a
		// slider knob, are scaled with it.
		g.transform.localScale = new Vector3(width, height, 1);
		g.AddComponent<MeshRenderer>();
		g.AddComponent<BoxCollider>();
		return g;
	}

	static TextMesh Text(string name, Transform parent, float x, float y, string text)
	{
		TextMesh t = Object(name, parent, x, y).AddComponent<TextMesh>();
		t.text = text;
		return t;
	}

	static Camera Camera(string name, Transform parent, float x, string tag)
	{
		// At z -10 the camera sits in front of everything at z 0 and above. Orthographic size 8
		// shows 16 units of height, from y -8 to 8 around the camera.
		GameObject g = Object(name, parent, x, 0, -10);
		g.tag = tag;
		Camera c = g.AddComponent<Camera>();
		c.orthographicSize = 8;
		return c;
	}

	/// <summary>A ring: a disc of the given radius (its mesh gives its bounds) holding its items.</summary>
	static Transform Disc(string name, Transform parent, float radius)
	{
		GameObject g = Object(name, parent);
		// Two opposite corners are enough to fix the bounds: radius 3 gives a 6 by 6 box centred
		// on the disc.
		g.AddComponent<MeshFilter>().mesh.vertices = new[] { new Vector3(-radius, -radius, 0), new Vector3(radius, radius, 0) };
		g.AddComponent<MeshRenderer>();
		return g.transform;
	}

	/// <summary>The ring item prefab: child 0 "number" shows the value, "anim" the merge/add animation; the
	/// Halloween skin's items show their value through the Animator of "img" instead.</summary>
	static Transform ItemPrefab(string name, bool halloween)
	{
		Transform item = Object(name, null).transform;
		// Only one of "img" and "number" is made, and it is made first, so it becomes child 0.
		if (halloween) Object("img", item).AddComponent<Animator>(); else Text("number", item, 0, 0, "-1");
		Object("anim", item).AddComponent<Animator>();
		// The plain skin's "anim" also shows text; the Halloween one holds only its Animator.
		if (!halloween) item.Find("anim").gameObject.AddComponent<TextMesh>();
		return Host.Prefab(item);
	}

	static TextMesh[] Labels(string name, Transform parent, int count)
	{
		TextMesh[] labels = new TextMesh[count];
		// Spreads count labels evenly from x -4 up to, but not reaching, 4. With 8 labels they sit
		// at -4, -3, and so on up to 3.
		for (int i = 0; i < count; i++) labels[i] = Text(name + "_" + i, parent, -4f + 8f * i / count, 0, "");
		return labels;
	}

	/// <summary>The report: its own camera far from the board; the label rows the code fills one per counter.</summary>
	static RingReport Report()
	{
		// At x 200 the report and its own camera stay clear of the board and the menu pages. The
		// camera starts disabled.
		GameObject g = Object("Report", null, 200, 0);
		RingReport report = g.AddComponent<RingReport>();
		report._reportCamera = Camera("ReportCamera", g.transform, 0, "Untagged");
		report._reportCamera.enabled = false;
		report._cancelReport = Target("cancel", g.transform, 3, 7, 0, 1.5f, 1).transform;
		report._textMeshPlayHistoryIndex = Text("historyIndex", g.transform, 0, 6.5f, "");
		// Previous and next each sit at the origin of a group object of their own.
		report._buttonPre = Target("previous", Object("PreGroup", g.transform, -3.5f, 5.8f).transform, 0, 0, 0, 1, 1).transform;
		report._buttonNext = Target("next", Object("NextGroup", g.transform, 3.5f, 5.8f).transform, 0, 0, 0, 1, 1).transform;
		report._buttonTopAveRT = Target("averageRT", g.transform, -2, 5, 0, 2, 0.8f).transform;
		report._buttonTopCount = Target("count", g.transform, 2, 5, 0, 2, 0.8f).transform;
		report._buttonLastTime = Target("lastGame", g.transform, -2, 4, 0, 2, 0.8f).transform;
		report._buttonAllTime = Target("allTime", g.transform, 2, 4, 0, 2, 0.8f).transform;
		report._buttonZoomOut = Target("zoomOut", g.transform, -3.5f, -7, 0, 1, 0.8f).transform;
		report._buttonZoomIn = Target("zoomIn", g.transform, -2.2f, -7, 0, 1, 0.8f).transform;
		report._reportSubmitButton = Target("submit", g.transform, 2, -7, 0, 2, 0.8f).transform;
		Text("label", report._reportSubmitButton, 0, 0, "submit");
		// Resubmit takes exactly the submit button's place and size.
		report._reportResubmitButton = Target("resubmit", g.transform, 2, -7, 0, 2, 0.8f).transform;
		Text("label", report._reportResubmitButton, 0, 0, "resubmit");
		report._textFieldTransform = Target("reference", g.transform, 0, -5.5f, 0, 6, 0.8f).transform;
		report._clockScale = 10f;	// seconds of response time for a full clock
		// Each label array has its own fixed length. All rows are created at y 0 across the
		// report.
		report._goodTimeBadTimeRatioBar = Labels("RatioBar", g.transform, 8).Select(t => t.transform).ToArray();
		report._recognizePatternBalls = Labels("PatternBall", g.transform, 10).Select(t => t.transform).ToArray();
		report._noOfMergeStack = Labels("MergeStack", g.transform, 7).Select(t => t.transform).ToArray();
		report._noOfEmptySlotTriangles = Labels("EmptySlot", g.transform, 14).Select(t => t.transform).ToArray();
		report._TotalRiskResponseLabel = Labels("TotalRiskResponse", g.transform, 15);
		report._OccRiskResponseLabel = Labels("OccRiskResponse", g.transform, 17);
		report._NRARiskResponseLabel = Labels("NRARiskResponse", g.transform, 15);
		report._NRTRiskResponseLabel = Labels("NRTRiskResponse", g.transform, 15);
		report._TextMeshHesitationMean = Labels("HesitationMean", g.transform, 4);
		report._TextMeshHesitationVar = Labels("HesitationVar", g.transform, 4);
		return report;
	}

	static Amidakuji_Component_button Button(string name, Transform parent, float x, float y, string handler)
	{
		// Menu buttons are 3 by 1 at z 5, which puts them ahead of the menu camera once it stands
		// at z 0.
		Amidakuji_Component_button b = Target(name, parent, x, y, 5, 3, 1).AddComponent<Amidakuji_Component_button>();
		b.handler = handler;
		return b;
	}

	static Amidakuji_Component_slider Slider(string name, Transform parent, float y)
	{
		Amidakuji_Component_slider slider = Target(name, parent, 0, y, 5, 4, 0.6f).AddComponent<Amidakuji_Component_slider>();
		slider._length = 1f;	// the track is the slider's own width (scale 4)
		slider._knob = Object("knob", slider.transform).transform;
		return slider;
	}

	/// <summary>The pause menu: its pages side by side (the menu camera moves between them), buttons that
	/// broadcast their handler, the back and close buttons riding on the camera.</summary>
	static void PauseMenu(Transform board, Transform menuButton)
	{
		GameObject g = Object("PauseMenu", board);
		RingMenu menu = g.AddComponent<RingMenu>();
		menu._menuOfGameBoard = menuButton;
		menu._menuCamera = Camera("MenuCamera", g.transform, -90, "Untagged");
		// Camera() left it at z -10. Here it moves onto the page plane at z 0, and the Close and
		// Back buttons it carries stay 5 ahead of it.
		menu._menuCamera.transform.localPosition = new Vector3(-90, 0, 0);
		menu._btnCloseMenuTransform = Button("Close", menu._menuCamera.transform, 0, 0, "UnPause").transform;
		menu._btnBackTransform = Button("Back", menu._menuCamera.transform, 0, 6.5f, "Back").transform;
		menu._verticalButtonsSpacing = 1.5f;

		// Pages lie 30 units apart along x: settings at -30, help at 0, info at 30, battle at 60,
		// new game at -120, and main at -90, where the menu camera starts.
		Transform main = Object("MainPage", g.transform, -90).transform;
		// RingMenu.Start stacks them; [5] (tutorial) and [6] (end tutorial) share a row, one shown at a time
		string[] mainHandlers = { "NewGameMenu", "Battle", "ShowPauseSetting", "ShowReport", "ShowPauseInfo", "ShowTutorial", "EndTutorial" };
		// Rows run from y 4.5 down to -4.5 in the same steps of 1.5 as _verticalButtonsSpacing.
		// Each button is named after its handler.
		menu._verticalButtonsMain = mainHandlers.Select((h, i) => Button(h, main, 0, 4.5f - 1.5f * i, h).transform).ToArray();
		Button("Info", main, -3, -6, "ShowPauseInfo");
		Button("Collection", main, 0, -6, "ShowPauseCollection");
		Button("Exit", main, 3, -6, "Exit");

		Transform newGame = Object("NewGamePage", g.transform, -120).transform;
		Button("NewGame", newGame, 0, 5, "NewGame");
		int[] minutes = { 1, 2, 3, 5, 7, 10, 15, 20, 30 };
		// Two columns sit at x -2 and 2. The nine durations fill five rows from y 3.5 to -2.5,
		// with 30 alone in the last row. Each handler carries its minutes.
		for (int i = 0; i < minutes.Length; i++) Button("LimitedTime_" + minutes[i], newGame, i % 2 == 0 ? -2 : 2, 3.5f - 1.5f * (i / 2), "LimitedTime_" + minutes[i]);
		// The form sits below the grid, whose last row ends at y -3.
		menu._limitedTimeForm = Object("LimitedTimeForm", newGame, 0, -5);
		menu._limitedTimeQuad = Target("LimitedTimeQuad", menu._limitedTimeForm.transform, 0, 0, 5, 4, 1).transform;

		Transform battle = Object("BattlePage", g.transform, 60).transform;
		menu._verticalButtonsBattle = new[] { Button("Multiplayer", battle, 0, 4.5f, "Multiplayer").transform, Button("MultiplayerOnline", battle, 0, 3f, "MultiplayerOnline").transform };

		Transform setting = Object("SettingPage", g.transform, -30).transform;
		menu._settingTransform = setting;
		menu._sliderSound = Slider("SoundSlider", setting, 3);
		menu._sliderMusic = Slider("MusicSlider", setting, 1);
		menu._toggleTurnExternal = Target("TurnRing", setting, 0, -1, 5, 3, 1).transform;
		menu._toggleSplitPortrait = Target("SplitPortrait", Object("Split_Setting", setting).transform, 0, -2.5f, 5, 3, 1).transform;
		menu._toggleIsSplit = Target("Split", setting, 0, -4, 5, 3, 1).transform;

		menu._helpSlidingImage = Object("HelpPage", g.transform, 0).AddComponent<Amidakuji_Component_slidingPage>();
		menu._infoSlidingText = Object("InfoPage", g.transform, 30).AddComponent<Amidakuji_Component_slidingPage>();
		menu.versionTextMesh = Text("Version", main, 0, -7.5f, "");
	}

	/// <summary>The submission form: its own camera far from the board, text fields in order, gender quads,
	/// submit and cancel, and the space around them (a tap there cancels too).</summary>
	static void Submission()
	{
		// At x 300 the form and its camera stay apart from the report at 200 and from the board.
		// The camera starts disabled.
		GameObject g = Object("ReportSubmission", null, 300, 0);
		RingReportSubmission form = g.AddComponent<RingReportSubmission>();
		form._submissionCamera = Camera("SubmissionCamera", g.transform, 0, "Untagged");
		form._submissionCamera.enabled = false;
		form._firstNameQuad = Target("firstName", g.transform, 0, 5, 0, 6, 0.8f).transform;
		form._lastNameQuad = Target("lastName", g.transform, 0, 4, 0, 6, 0.8f).transform;
		form._dobYearQuad = Target("dobYear", g.transform, -2, 3, 0, 1.8f, 0.8f).transform;
		form._dobMonthQuad = Target("dobMonth", g.transform, 0, 3, 0, 1.8f, 0.8f).transform;
		form._dobDayQuad = Target("dobDay", g.transform, 2, 3, 0, 1.8f, 0.8f).transform;
		form._genderMQuad = Target("genderM", g.transform, -1, 2, 0, 1.5f, 0.8f).transform;
		form._genderFQuad = Target("genderF", g.transform, 1, 2, 0, 1.5f, 0.8f).transform;
		form._employerRefQuad = Target("employerRef", g.transform, 0, 1, 0, 6, 0.8f).transform;
		form._commentQuad = Target("comment", g.transform, 0, -1, 0, 6, 2.5f).transform;
		form._submitBtn = Target("submitForm", g.transform, -1.5f, -4, 0, 2, 1).transform;
		form._cancelBtn = Target("cancelForm", g.transform, 1.5f, -4, 0, 2, 1).transform;
		// behind the fields and over the whole screen; its centre lies above the fields, where a tap reaches it
		form._escapeSpace = Target("escape", g.transform, 0, 6.5f, 1, 9.1f, 29).transform;
	}

	/// <summary>The SDK demo scene: Demo and DemoAppManager, its buttons clicked with the mouse.</summary>
	static void Demo()
	{
		Camera("Main Camera", null, 0, "MainCamera");
		Object("DemoAppManager", null).AddComponent<DemoAppManager>();
		Object("DemoAppManager2", null).AddComponent<DemoAppManager2>();
		// This is the same Feedback object, tagged "feedback", that the ring scene builds.
		GameObject feedback = Object("Feedback", null);
		feedback.tag = "feedback";
		feedback.AddComponent<Feedback>();
		GameObject g = Object("Demo", null);
		global::Demo demo = g.AddComponent<global::Demo>();
		demo.versionTextMesh = Text("version", g.transform, 0, 7, "");
		demo.inputTextMesh = Text("input", g.transform, 0, 6, "");
		// The field spans y 3 to 5 at z 1, above the button grid, whose top row ends at y 2.5.
		demo.textFieldTransform = Target("textField", g.transform, 0, 4, 1, 8, 2).transform;
		demo.screenCapture = Object("screenCapture", g.transform, 0, -6).transform;
		demo.screenCapture.gameObject.AddComponent<MeshRenderer>();
		string[] buttons = { "showInterstitial", "showBanner", "hideBanner", "feedback", "resetFeedback", "login", "share", "logout", "screen", "changeScene" };
		// The buttons form two columns at x -2 and 2. Rows run 1.2 apart from y 2 down to -2.8, so
		// buttons 1 high leave 0.2 between rows.
		for (int i = 0; i < buttons.Length; i++) Target(buttons[i], g.transform, i % 2 == 0 ? -2 : 2, 2 - 1.2f * (i / 2), 0, 3.5f, 1);
	}

	/// <summary>The test scene: TestAppManager loads the game data and lists the play history.</summary>
	static void Test()
	{
		Camera("Main Camera", null, 0, "MainCamera");
		Object("TestAppManager", null).AddComponent<TestAppManager>();
	}

	/// <summary>One TestKitchen script on its own object (TestJSON in the ring scene, which it reads);
	/// "name=value" arguments set its public fields.</summary>
	static bool KitchenScene(string[] args)
	{
		// The name must be a full type name in the assembly that holds RingBase. An unknown name
		// gives null and no scene is built.
		Type type = typeof(RingBase).Assembly.GetType(args[0]);
		if (type == null || !typeof(MonoBehaviour).IsAssignableFrom(type)) return false;
		// TestJSON reads the ring scene, so the whole board is built first, camera included. Every
		// other script gets a bare main camera.
		if (type.Name == "TestJSON") Ring(); else Camera("Main Camera", null, 0, "MainCamera");
		GameObject g = Object(type.Name, null);
		Kitchen = (MonoBehaviour)g.AddComponent(type);
		// Arguments without '=' are skipped. The split keeps any further '=' in the value, so
		// "a=b=c" sets a to "b=c".
		foreach (string a in args.Skip(1).Where(a => a.Contains("=")))
		{
			string[] kv = a.Split(new[] { '=' }, 2);
			// Values are set as strings, so only public string fields can be named. For an unknown
			// name GetField returns null and the call throws.
			type.GetField(kv[0]).SetValue(Kitchen, kv[1]);
		}
		// TestTrigger gets a 1 by 1 quad at the origin that carries a BoxCollider2D besides the
		// collider from Target.
		if (type.Name == "TestTrigger") Target("Quad", null, 0, 0, 0, 1, 1).AddComponent<BoxCollider2D>();
		return true;
	}

	/// <summary>A seasonal theme: its music, the items that appear as higher tiles are made (one per tile from
	/// 32 on, hidden at first) and, last, its decoration that the board always shows.</summary>
	static ThemeDefinition Theme(string name, string startMMdd, string endMMdd, Transform board)
	{
		Transform items = Object(name + "Items", board, 0, -3).transform;
		// The twelve items are named by tile value: 1 << (i + 5) runs from 32 to 65536. Their x
		// runs from -3.6 to 3.0 in steps of 0.6.
		for (int i = 0; i < 12; i++) Text(name + "_item_" + (1 << (i + 5)), items, -3.6f + 0.6f * i, 0, name.ToLower() + " " + (1 << (i + 5))).gameObject.SetActive(false);
		// Made after the twelve items, so it is the last child of the items object.
		Text(name + "_decoration", items, 0, -1, name).gameObject.SetActive(false);
		// Periods are MMdd strings. Winter ends on 0106, before its start, so its period runs over
		// the new year.
		return new ThemeDefinition { _name = name, _isEnabled = true, _periodStartMMDD = startMMdd, _periodEndMMDD = endMMdd,
			_themeAudioClip = new AudioClip { name = name + " music" }, _themeParentTransform = items };
	}

	/// <summary>The game scene: the NumberRing board, or with <paramref name="halloween"/> the HalloweenRing skin.</summary>
	static void Ring(bool halloween = false)
	{
		Object("RingAppManager", null).AddComponent<RingAppManager>();
		GameObject feedback = Object("Feedback", null);
		feedback.tag = "feedback";
		feedback.AddComponent<Feedback>();

		// The board root is raised by 1, and everything below is placed relative to it.
		GameObject root = Object(halloween ? "HalloweenRing" : "NumberRing", null, 0, 1, 0);
		RingBase board = halloween ? (RingBase)root.AddComponent<HalloweenRing>() : root.AddComponent<NumberRing>();
		Board = board;
		// Only the game camera is tagged MainCamera, so Camera.main finds it rather than the menu,
		// report or form camera.
		board._gameCamera = Camera("GameCamera", root.transform, 0, "MainCamera");
		board._displayTransform = Object("Display", root.transform).transform;
		board._topLeftTransform = Object("TopLeft", board._displayTransform).transform;
		board._topRightTransform = Object("TopRight", board._displayTransform).transform;
		board._externalRing = Disc("ExternalRing", root.transform, 3f);
		board._internalRing = Disc("InternalRing", root.transform, 2f);
		board._externalItemGameObject = Object("ExternalItems", board._externalRing);
		board._internalItemGameObject = Object("InternalItems", board._internalRing);
		board._externalItemTransform = ItemPrefab("ExternalItem", halloween);
		board._internalItemTransform = ItemPrefab("InternalItem", halloween);
		// Item radii of 2.5 and 1.5 keep each ring's items inside its disc of radius 3 or 2.
		board._externalItemPosRadius = 2.5f;
		board._internalItemPosRadius = 1.5f;
		board._externalItemTransformScale = Vector3.one;
		board._internalItemTransformScale = Vector3.one;
		board._indicatorTransform = Host.Prefab(Object("Indicator", null).transform);
		board._scoreTransform = Text("Score", root.transform, 0, 5, "0").transform;

		board._inputDetector = Target("InputDetector", root.transform, 0, 0, 0, 7, 7).transform;
		// At z -1 Flip is nearer the game camera than the InputDetector beneath it at z 0, so a
		// ray from the camera meets Flip first.
		board._flipButton = Target("Flip", root.transform, 0, 0, -1, 1.2f, 1.2f).transform;
		// Parented to TopLeft, so it follows that corner rather than the board root. The pause
		// menu receives it below.
		Transform menuButton = Target("Menu", board._topLeftTransform, 1f, 5.5f, -1, 1.5f, 1).transform;
		board._shareTransform = Target("Share", root.transform, -1.5f, 5.5f, -1, 1.5f, 1).transform;
		board._leaderboardBtn = Target("Leaderboard", root.transform, 3.5f, 5.5f, -1, 1.5f, 1).transform;
		board._footer = Target("Footer", root.transform, 0, -8, -1, 8, 1).transform;
		// These repeat the 8 by 1 scale that Target gave the footer. At y -8 the footer straddles
		// the bottom edge of the view.
		board._footerLocalScaleX = 8;
		board._footerLocalScaleY = 1;
		// Overlays stack toward the camera: the new-game area at z -2, the tutorial end plane at
		// -3 and the achievement plane at -4. Each starts inactive.
		GameObject newGame = Target("GameOverNewGameDetect", root.transform, 0, -4.5f, -2, 6, 1.5f);
		newGame.SetActive(false);
		board._gameOverNewGameDetect = newGame.transform;
		// in the lower left corner: clear of the moved Footer and of every place TurnPlaneFlip puts the InputDetector
		GameObject autoPlay = Object("AutoPlayButtons", root.transform, -4, -5.3f, -1);
		board._autoPlayButtons = autoPlay;
		// Play, Next and Stop sit 1.2 apart at board y -4.1, -5.3 and -6.5, and span x -4.45 to
		// -3.55.
		Target("AutoPlay_Play", autoPlay.transform, 0, 1.2f, 0, 0.9f, 1);
		Target("AutoPlay_Next", autoPlay.transform, 0, 0, 0, 0.9f, 1);
		Target("AutoPlay_Stop", autoPlay.transform, 0, -1.2f, 0, 0.9f, 1);

		PauseMenu(root.transform, menuButton);
		Submission();	// updates before the report, so the tap that opens it is not also a tap on it
		board._ringReport = Report();
		board._tutorialItem = Object("Tutorial", root.transform).AddComponent<TutorialItem>();
		// 9 by 16 covers the whole height of the view.
		GameObject endPlane = Target("TutorialEndPlane", board._tutorialItem.transform, 0, 0, -3, 9, 16);
		endPlane.SetActive(false);
		board._tutorialItem._tutorialEndPlane = endPlane.transform;
		board._moveInspector = Object("MoveInspector", root.transform).AddComponent<MoveInspector>();
		Object("Csv", null).AddComponent<RingCsv>();
		if (halloween)
		{
			HalloweenRing h = (HalloweenRing)board;
			GameObject plane = Target("AchievementPlane", root.transform, 0, 0, -4, 9, 16);
			plane.SetActive(false);
			h._achievementPlane = plane.transform;
			// Twelve slots each, left empty here.
			h._achievementTextures = new Texture[12];
			h._achievementTexturesForPad = new Texture[12];
			// The Halloween skin stops here, so it gets no ThemeSelector and no number colour.
			return;
		}
		NumberRing number = (NumberRing)board;
		number._numberColor = new Color(1, 1, 1, 0);
		ThemeSelector themes = root.AddComponent<ThemeSelector>();
		themes._gameboard = number;
		themes._defaultAudioClip = new AudioClip { name = "default music" };
		themes._themes = new[] { Theme("Halloween", "1015", "1105", root.transform), Theme("Winter", "1201", "0106", root.transform) };
	}
}
