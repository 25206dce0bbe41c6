// The scene stand-in: the HOME and EVENT scenes as lists of root objects holding the game's components,
// with the row pools that the code reads with GetComponentsInChildren and the Inspector arrays that the
// code indexes by position. Everything else is created by the components themselves (Transform.Find and
// GetComponent fill in the missing scene objects, blank objects stand for unassigned references).
using System;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

namespace MagnatePlayer
{
	public static class Scenes
	{
		public const string HOME = "HOME";
		public const string EVENT = "EVENT";

		public static void Register()
		{
			Engine.RegisterScene(HOME, BuildHome);
			Engine.RegisterScene(EVENT, BuildEvent);
		}

		static GameObject Root(string name, params Type[] components)
		{
			var go = new GameObject(name);
			foreach (Type t in components) go.AddComponent(t);
			return go;
		}

		static T Root<T>(string name = null) where T : Component
		{
			return new GameObject(name ?? typeof(T).Name).AddComponent<T>();
		}

		static GameObject Child(Transform parent, string name)
		{
			var go = new GameObject(name);
			go.transform.SetParent(parent, false);
			return go;
		}

		// A pool: the object at PATH (under a root, created if missing) holding COUNT rows with the component T.
		static Transform Pool<T>(string path, int count) where T : Component
		{
			string[] names = path.Trim('/').Split('/');
			GameObject root = Engine.Find("/" + names[0]) ?? new GameObject(names[0]);
			Transform pool = names.Length > 1 ? root.transform.Find(string.Join("/", names, 1, names.Length - 1)) : root.transform;
			for (int i = 0; i < count; i++) Child(pool, typeof(T).Name + i).AddComponent<T>();
			return pool;
		}

		// Tutorial step N's panel Background/TutorialNPanel (its Text, its PlayButton) in the fields TutorialNPanel and TutorialNText.
		// A step that points at a room's button has its text in a Popup (field TutorialNPopUp/TutorialNPopup) and, instead of
		// the PlayButton, the highlighted buttons BUTTONS (TutorialAction..., in the fields TutorialNAction...).
		static void TutorialStep(Tutorial_script tutorial, int step, string text = "Text", params string[] buttons)
		{
			Transform panel = tutorial.transform.Find("Background/Tutorial" + step + "Panel");
			panel.gameObject.SetActive(false);
			typeof(Tutorial_script).GetField("Tutorial" + step + "Panel").SetValue(tutorial, panel.gameObject);
			typeof(Tutorial_script).GetField("Tutorial" + step + "Text").SetValue(tutorial, panel.Find(text).GetComponent<Text>());
			FieldInfo popup = typeof(Tutorial_script).GetField("Tutorial" + step + "PopUp") ?? typeof(Tutorial_script).GetField("Tutorial" + step + "Popup");
			if (popup != null) popup.SetValue(tutorial, popup.FieldType == typeof(Transform) ? (object)panel.Find(text).parent : panel.Find(text).parent.gameObject);
			foreach (string name in buttons.Length == 0 ? new[] { "PlayButton" } : buttons)
			{
				Transform button = panel.Find(name);
				button.GetComponent<Button>().onClick.AddListener(() => tutorial.ActionStepTutorial("flag_t" + step));
				typeof(Tutorial_script).GetField("Tutorial" + step + name.Substring("Tutorial".Length))?.SetValue(tutorial, button.gameObject);
			}
		}

		// Sizes the Inspector array FIELD of C with COUNT blank elements (art, colours, objects).
		static void Size(Component c, string field, int count)
		{
			FieldInfo f = c.GetType().GetField(field, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
			Type type = f.FieldType.GetElementType();
			Array array = Array.CreateInstance(type, count);
			for (int i = 0; i < count; i++)
			{
				if (type == typeof(GameObject)) array.SetValue(Child(c.transform, field + i), i);
				else if (typeof(Component).IsAssignableFrom(type)) array.SetValue(Child(c.transform, field + i).AddComponent(type), i);
				else if (type == typeof(Color32)) array.SetValue(new Color32(255, 255, 255, 255), i);
				else array.SetValue(Activator.CreateInstance(type), i);
			}
			f.SetValue(c, array);
		}

		// The screen's own Inspector references FIELDS (_myGO, _myTransform, _myCanvas) point at the screen itself, which they show and hide.
		static T Own<T>(T screen, params string[] fields) where T : Component
		{
			foreach (string name in fields)
			{
				FieldInfo f = typeof(T).GetField(name);
				f.SetValue(screen, f.FieldType == typeof(GameObject) ? (object)screen.gameObject : screen.gameObject.GetComponent(f.FieldType));
			}
			return screen;
		}

		// A room's (Generator_Script, GeneratorController) start, level and manager buttons sit in its EnabledPanel, which is
		// closed until the room is bought (HandleRoomUnlocked): a locked room offers none of them.
		static void EnabledPanel(Component room)
		{
			Transform panel = room.transform.Find("EnabledPanel");
			panel.gameObject.SetActive(false);
			foreach (string name in new[] { "_startCycleButton", "_buyUpgradeButton", "_supervisorBuyButton" })
				room.GetType().GetField(name).SetValue(room, Child(panel, name).AddComponent<Button>());
		}

		// The objects at PATHS under PARENT start hidden, as in the scene: the code shows them when due.
		static void Hide(Transform parent, params string[] paths)
		{
			foreach (string path in paths) parent.Find(path).gameObject.SetActive(false);
		}

		// Sizes every Sprite[] and Color32[] Inspector array of C.
		static void SizeArt(Component c, int count)
		{
			foreach (FieldInfo f in c.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
				if (f.FieldType == typeof(Sprite[]) || f.FieldType == typeof(Color32[]) || f.FieldType == typeof(Material[]))
					Size(c, f.Name, count);
		}

		// The shop's live-op card (Investments/ScrollRect/ScrollContent/LiveOP), with its prize rows and the
		// positions for one to four rewards, before the shop takes it.
		static GameObject LiveOpElement(GameObject shop)
		{
			LiveOpElementGUI card = shop.transform.Find("Investments/ScrollRect/ScrollContent/LiveOP").gameObject.AddComponent<LiveOpElementGUI>();
			Size(card, "pegPrizes", 4);
			Size(card, "OneReward", 1);
			Size(card, "TwoReward", 2);
			Size(card, "ThreeReward", 3);
			Size(card, "FourReward", 4);
			return shop;
		}

		// The objects that live through both scenes (DontDestroyOnLoad), built with the first scene only.
		// MainController hosts BackEndManager, RalreTroAPIRequests, EventController and LiveOpsController.
		static void BuildPersistent()
		{
			if (MainController.instance != null) return;
			Root<MainController>();
			Root<Language>();
			SizeArt(Root<ImageBank>(), 12);
			ImageBankEvent bank = Root<ImageBankEvent>();
			SizeArt(bank, 35);
			Root<RalreTroController>();
			Root<SoundManager>();
			Root<InAppPurchasesUnity>();
			Root<AdControllerIronSource>();
			Root<SpriteLoader>();
			Root("PinataMinigame", typeof(PinataMinigameController), typeof(PinataMinigameGUIController), typeof(PinataMinigameInput));
			Root<LoadingPopUp>();
			var rain = new GameObject("CanvasMiniGameMakeItRain");
			Pool<ScrollBillController>("/CanvasMiniGameMakeItRain/BillPanel/BottomBill_GO/TopParentScroll", 3);
			Pool<ButtonBillController>("/CanvasMiniGameMakeItRain/BillPanel/BottomBill_GO/TopParentButton", 3);
			// a flying bill per bill button, the squirrels' two throws and their bill particles (indexed by PlayBillAnimations)
			Pool<Animator>("/CanvasMiniGameMakeItRain/FlyingBillsPanel", 3);
			Pool<Animator>("/CanvasMiniGameMakeItRain/Squirrel/Sack", 2);
			Pool<ParticleSystem>("/CanvasMiniGameMakeItRain/Squirrel", 2);
			rain.AddComponent<MakeItRainController>();
		}

		// Components found in both scenes.
		static void BuildCommon()
		{
			Root<ShopController>();
			Root<AnalyticController>();
			Tutorial_script tutorial = Root<Tutorial_script>();
			// The home steps' panels wired as the scene wires them: closed, their button calling ActionStepTutorial("flag_tN").
			TutorialStep(tutorial, 1);
			// steps 2-5 (the first dollars, upgrade, business, manager): the highlighted room button does the step's action
			for (int step = 2; step <= 5; step++)
				TutorialStep(tutorial, step, "Popup/Text", step == 3 ? new[] { "TutorialAction1", "TutorialAction2" } : new[] { "TutorialAction" });
			tutorial.Tutorial3Action2.SetActive(false);
			TutorialStep(tutorial, 6, "Popup/Text", "TutorialAction");   // the multiplier button
			TutorialStep(tutorial, 7, "Popup/Text", "TutorialAction");   // the menu button
			tutorial.SubStepBlockingPanel = tutorial.transform.Find("Background/SubStepBlockingPanel").gameObject;
			tutorial.SubStepBlockingPanel.SetActive(false);
			foreach (int step in new[] { 8, 9, 10, 11, 18, 21, 22, 27, 28, 29 }) TutorialStep(tutorial, step);
			// the welcome to business level 1-3 (steps 23, 12, 13): Background/WelcomeLvlN_2, its Text, its ButtonOK
			foreach (int step in new[] { 23, 12, 13 })
			{
				Transform welcome = tutorial.transform.Find("Background/WelcomeLvl" + (step == 23 ? 1 : step - 10) + "_2");
				typeof(Tutorial_script).GetField("Tutorial" + step + "Panel_2").SetValue(tutorial, welcome.gameObject);
				typeof(Tutorial_script).GetField("Tutorial" + step + "Text_2").SetValue(tutorial, welcome.Find("Text").GetComponent<Text>());
				welcome.Find("ButtonOK").GetComponent<Button>().onClick.AddListener(() => tutorial.ActionStepTutorial("flag_t" + step));
				welcome.gameObject.SetActive(false);
			}
			// the panels the script finds by path are closed until their step opens them
			Hide(tutorial.transform.Find("Background"), "Tutorial20Panel", "Tutorial24Panel", "Tutorial30-Reach30$", "Tutorial31-GetSupervisor", "Tutorial32-CashUpgrades", "Tutorial39Panel", "Tutorial40Panel");
			Root<CanvasScreenSceneSplash>();
			Root<CanvasScreenConfirm_script>();
		}

		static void BuildHome()
		{
			BuildPersistent();
			BuildCommon();
			Root<MPlatform_Achievements>();
			Root<BackgroundManager>("CanvasBackground");
			Size(Root<AccountManager_Script>("AccountManager"), "RankingIndicatorsImgs", 3);

			var canvas = new GameObject("Canvas");
			Transform board = canvas.transform.Find("BoardGame/Content");
			for (int i = 0; i < 10; i++)
			{
				GameObject room = Child(board, "Room" + i);
				Transform conveyor = Child(room.transform, "_conveyorTransform").transform;
				for (int j = 0; j < 5; j++) Child(conveyor, "Item" + j).AddComponent<RoomConveyorItemController>();
				EnabledPanel(room.AddComponent<Generator_Script>());
			}
			OfficeController office = Child(board, "Office").AddComponent<OfficeController>();
			Size(office, "_arrayOfficesParentGO", 4);
			Size(office, "_imgTeamIcon", 4);
			// the bottom bar's gift and live-op boxes start hidden: the home canvas shows them (and wires the box) when due
			// and so do the "new" alerts, which the code shows and hides behind an activeSelf test
			Hide(canvas.transform, "BottomPanelButtons/MenuSection/DailyReward", "BottomPanelButtons/MenuSection/LiveOp", "TopPanelButtons/NewAlertRanking", "TopPanelButtons/NewAlertSocial", "TopPanelButtons/NewAlertDiamonds",
				"BottomPanelButtons/MenuSection/NewAlertMenu", "BottomPanelButtons/MenuSection/NewAlertVideoAd", "BottomPanelButtons/MenuSection/NewAlertEvent");
			canvas.AddComponent<CanvasScreenCanvas_script>();

			var business = new GameObject("CanvasScreenBusiness");
			Transform map = Child(business.transform, "_myBusinessScrollTR").transform;
			for (int i = 0; i < 4; i++) Child(map, "Business" + i).AddComponent<Business_Script>();
			business.AddComponent<CanvasScreenBusiness_script>();

			Root<CanvasScreenSplash_script>("CanvasScreenSplash");
			CanvasScreenMenu_script menu = Root<CanvasScreenMenu_script>("CanvasScreenMenu");
			Size(menu, "SpriteLevels", 4);
			// the "new" alerts and the map's lock are shown by the code (behind an activeSelf test): hidden at first
			Hide(menu.transform, "_myNewRewardAlert", "_myNewUpgradesAlert", "_myNewLevelAlert", "_myNewSellEmpireAlert", "_myNewInvestmentAlert", "_myNewEventsAlert", "_myGOProfileLocked");
			LiveOpElement(new GameObject("CanvasScreenShop")).AddComponent<CanvasScreenShop_script>();
			// the investments that UnlockInvestment shows (with their NewAlert) once the one before is bought are hidden at first
			Hide(Engine.Find("/CanvasScreenShop").transform.Find("Investments/ScrollRect/ScrollContent"), "PanelMultix12", "PanelMultix27", "PanelMultix99", "PanelMultix501", "PanelTime7d", "PanelTime14d", "PanelChips1000");
			Own(Root<CanvasScreenCash_script>("CanvasScreenCash"), "_myGO", "_myTransform", "_myCanvas");
			Root<CanvasScreenSellEmpire_script>("CanvasScreenSellEmpire");
			Root<CanvasScreenSellEmpireCongratz_script>("CanvasScreenSellEmpireCongratz");
			Root<CanvasScreenRewards_script>("CanvasScreenAchievements");
			Pool<RankingElement>("/CanvasScreenRankings/SectionRanking/Base/Top100/ScrollPanel/ScrollContent", 100);
			Pool<WeeklyRewardElementGUI>("/CanvasScreenRankings/SectionRanking/Base/Top100/ScrollPanel/ScrollContent", 4);
			Pool<BadgeChallengeGUI>("/CanvasScreenRankings/SectionBadges/Base/Scroll/ScrollPanel/ScrollContent", 10);
			Engine.Find("/CanvasScreenRankings").AddComponent<CanvasScreenRankings_script>();
			Root<CanvasScreenPopUpTournamentEnd>();
			Pool<ChipsGUI>("/Pool/SendChips", BackEndManager.MAX_NUM_FRIENDS);
			Pool<ChipsGUI>("/Pool/CollectChips", BackEndManager.MAX_NUM_FRIENDS);
			Pool<Deal_script>("/CanvasScreenSocial/Background/Base/DealsScreen/DealScroll/ScrollContent", 3);
			Pool<FriendGUI>("/CanvasScreenSocial/Background/Base/FriendsScreen/FriendsRequestPanel/Scroll/ScrollContent", BackEndManager.MAX_NUM_FRIENDS);
			Pool<FriendGUI>("/CanvasScreenSocial/Background/Base/FriendsScreen/AddFriendsTab/Scroll/ScrollContent", BackEndManager.MAX_NUM_FRIENDS);
			// The friend search field: an InputField whose text is the Text the screen reads.
			GameObject search = Engine.Find("/CanvasScreenSocial").transform.Find("Background/Base/FriendsScreen/AddFriendsTab/SearchText").gameObject;
			search.AddComponent<InputField>().textComponent = search.AddComponent<Text>();
			CanvasScreenSocial_script social = Engine.Find("/CanvasScreenSocial").AddComponent<CanvasScreenSocial_script>();
			// each bot's request row accepts it with its Confirm button (AcceptBotFriendRequest: 1 Magnatus ... 6 Robofeller, any other the Squirrel)
			string[] bots = { "Squirrel", "Magnatus", "BillRates", "MarkZuckthebill", "SteveBots", "QueenIsabot", "Robofeller" };
			for (int i = 0; i < bots.Length; i++)
			{
				int index = i;
				social.transform.Find("Background/Base/FriendsScreen/FriendsRequestPanel/Scroll/ScrollContent/Request" + bots[i] + "/Confirm").GetComponent<Button>().onClick.AddListener(() => social.AcceptBotFriendRequest(index));
			}
			Root<CanvasScreenProfile_script>("CanvasScreenProfile");
			Root<CanvasScreenNewLevel>();
			Root<CanvasScreenEvents_script>("CanvasScreenEvents");
			Root<CanvasScreenEndEvent>();
			Root<CanvasScreenChallengeWin>();
			Root<CanvasScreenPopupReward>();
			Root<CanvasScreenPopupWonItem>();
			Pool<DailyRewardGUI>("/CanvasScreenPopupDailyRewards/ImageMessage", 8);
			Engine.Find("/CanvasScreenPopupDailyRewards").AddComponent<CanvasScreenPopupDailyRewards>();
			// the side is chosen on the Unlocked panel, which GameLoop opens once the lifetime cash reaches TeamChoiceCost
			Root<CanvasScreenChoice_script>("CanvasScreenChoice").transform.Find("Unlocked").gameObject.SetActive(false);
			Root<CanvasScreenAdvice_script>("CanvasScreenAdvice");
			Root<CanvasScreenComicIntro_script>("CanvasScreenComicIntro");
			Root<CanvasScreenComicChoice_script>("CanvasScreenComicChoice");
			Root<CanvasScreenWelcome_script>("CanvasScreenWelcomeMessage");
			Root<CanvasScreenVideoBonds_script>("CanvasScreenVideoBonds");
			Root<CanvasScreenRate_script>("CanvasScreenRate");
			// The help screen holds the paged help: its pages, and arrows calling MoveStep(-1) and MoveStep(1).
			CanvasScreenHelp_script help = Own(Root<CanvasScreenHelp_script>("CanvasScreenHelp"), "_myGO");
			HelpCanvas_Script pages = Child(help.transform, "Screen").AddComponent<HelpCanvas_Script>();
			Size(pages, "ArrTuto", 3);
			pages.ArrTuto[1].SetActive(false);
			pages.ArrTuto[2].SetActive(false);
			pages.ButtonLeft = Child(pages.transform, "ButtonLeft");
			pages.ButtonLeft.AddComponent<Button>().onClick.AddListener(() => pages.MoveStep(-1));
			pages.ButtonRight = Child(pages.transform, "ButtonRight");
			pages.ButtonRight.AddComponent<Button>().onClick.AddListener(() => pages.MoveStep(1));
			Root<CanvasScreenAdMessageConfirm_script>("CanvasScreenAdMessageConfirm");
			Root<CanvasScreenConfirmDiamonds_script>("CanvasScreenConfirmDiamonds");
			Root<CanvasScreenMessage_script>("CanvasScreenMessage");
			Root<CanvasScreenLiveOp>();
			// the name field shows what is typed in its TextName, which the popup reads
			GameObject nameField = Root<CanvasScreenInputText_Script>("CanvasScreenInputText").transform.Find("ImageMessage/InputField").gameObject;
			nameField.GetComponent<InputField>().textComponent = nameField.transform.Find("TextName").GetComponent<Text>();

			Pool<BuyableController>("/Pool/UpgradeCash", 12);
			Pool<BuyableController>("/Pool/UpgradeBonds", 7);
			Pool<AchievementController>("/Pool/Achievements", 11);
			// a challenge row's Collect button is off until the challenge is done (SetToCompleted turns it on; Start greys its text)
			foreach (Transform row in Pool<MainChallengeElementGUI>("/Pool/MainChallenges", 12))
				row.Find("btnCollect").GetComponent<Button>().interactable = false;
			Pool<ClaimElementGUI>("/Pool/Events/Claims", 8);
			Pool<EventLevelGUI>("/Pool/Events/Events", 3);
		}

		static void BuildEvent()
		{
			BuildPersistent();
			BuildCommon();
			NewLevelController level = Root<NewLevelController>();
			// the seven themes of NewLevelController.XmlMetrics share one event level
			TextAsset eventLevel = Resources.Load<TextAsset>("Levels/event");
			level.XmlMetrics = new[] { eventLevel, eventLevel, eventLevel, eventLevel, eventLevel, eventLevel, eventLevel };
			Hide(Root<CSMain>().transform, "BottomPanelButtons/MenuSection/LiveOp", "TopPanel/TopPanelButtons/NewAlertDiamonds",
				"BottomPanelButtons/MenuSection/NewAlertMenu", "BottomPanelButtons/NewAlertVideoAd");
			Root<CSLoading>();
			Hide(Root<CSMenu>().transform, "ScreenMenu/MenuScreenPanel/NewAlertRewards", "ScreenMenu/MenuScreenPanel/NewAlertBoosters",
				"ScreenMenu/MenuScreenPanel/NewAlertInvestments", "ScreenMenu/MenuScreenPanel/NewAlertChallenges");
			LiveOpElement(new GameObject("CSShop")).AddComponent<CSShop>();
			Own(Root<CSCashUpgrades>(), "_myGO", "_myTransform", "_myCanvas");
			Root<CSAchievements>("CanvasScreenAchievements");
			Root<CSChallenges>();
			Pool<RankingElementGUI>("/CSRankEventLevel/Background/Base/Top100/ScrollPanel/ScrollContent", 100);
			Engine.Find("/CSRankEventLevel").AddComponent<CSRankEventLevel>();
			Root<CSWelcome>("CanvasScreenWelcomeMessage");
			// The tutorial's panels are closed in the scene until ShowTutorial opens them.
			Hide(Root<CSTutorial>().transform, "Background/Tutorial1_Welcome", "Background/Tutorial2_SellEmpire");
			Root<CSEventHelp>();
			Root<CSLiveOp>();
			Root<CSAdMessageConfirm>();
			Root<CSConfirm>();
			Root<CSConfirmDiamonds>();
			Root<CSMessage>();
			Root<CSMessageWin>();
			Root<CSMessageDefeat>();
			Root<CSMessageSold>();
			Root<CSBackground>("CanvasBackground");

			// Each generator row holds its conveyor's five items, as the home rooms do.
			Transform generators = Engine.Find("/Pool")?.transform.Find("Generators") ?? new GameObject("Pool").transform.Find("Generators");
			for (int i = 0; i < 10; i++)
			{
				GameObject row = Child(generators, "GeneratorController" + i);
				Transform conveyor = Child(row.transform, "_conveyorTransform").transform;
				for (int j = 0; j < 5; j++) Child(conveyor, "Item" + j).AddComponent<RoomConveyorItemController>();
				EnabledPanel(row.AddComponent<GeneratorController>());
			}
			Pool<BuyableController>("/Pool/UpgradeCash", 16);
			Pool<BuyableController>("/Pool/UpgradeBonds", 7);
			Pool<AchievementController>("/Pool/Achievements", 11);
			Pool<ChallengeElementGUI>("/Pool/Events/Challenges", 8);
		}
	}
}
