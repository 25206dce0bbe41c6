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

		// The event levels' XML, in the order of NewLevelController.XmlMetrics.
		static readonly string[] EventLevels = { "LEVEL_PIRATES", "LEVEL_HALLOWEEN", "LEVEL_MEDIEVAL", "LEVEL_RAINBOW", "LEVEL_CHRISTMAS", "LEVEL_ANNIVERSARY", "LEVEL_MIX" };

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

		// Sizes every Sprite[] and Color32[] Inspector array of C.
		static void SizeArt(Component c, int count)
		{
			foreach (FieldInfo f in c.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
				if (f.FieldType == typeof(Sprite[]) || f.FieldType == typeof(Color32[]) || f.FieldType == typeof(Material[]))
					Size(c, f.Name, count);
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
			Root<MakeItRainController>("CanvasMiniGameMakeItRain");
		}

		// Components found in both scenes.
		static void BuildCommon()
		{
			Root<ShopController>();
			Root<AnalyticController>();
			Root<Tutorial_script>();
			Root<CanvasScreenSceneSplash>();
			Root<CanvasScreenConfirm_script>();
		}

		static void BuildHome()
		{
			BuildPersistent();
			BuildCommon();
			Root<MPlatform_Achievements>();
			Root<BackgroundManager>("CanvasBackground");
			Root<AccountManager_Script>("AccountManager");

			var canvas = new GameObject("Canvas");
			Transform board = canvas.transform.Find("BoardGame/Content");
			for (int i = 0; i < 10; i++)
			{
				GameObject room = Child(board, "Room" + i);
				Transform conveyor = Child(room.transform, "_conveyorTransform").transform;
				for (int j = 0; j < 5; j++) Child(conveyor, "Item" + j).AddComponent<RoomConveyorItemController>();
				room.AddComponent<Generator_Script>();
			}
			OfficeController office = Child(board, "Office").AddComponent<OfficeController>();
			Size(office, "_arrayOfficesParentGO", 4);
			Size(office, "_imgTeamIcon", 4);
			canvas.AddComponent<CanvasScreenCanvas_script>();

			var business = new GameObject("CanvasScreenBusiness");
			Transform map = Child(business.transform, "_myBusinessScrollTR").transform;
			for (int i = 0; i < 4; i++) Child(map, "Business" + i).AddComponent<Business_Script>();
			business.AddComponent<CanvasScreenBusiness_script>();

			Root<CanvasScreenSplash_script>("CanvasScreenSplash");
			Size(Root<CanvasScreenMenu_script>("CanvasScreenMenu"), "SpriteLevels", 4);
			Root<CanvasScreenShop_script>("CanvasScreenShop");
			Root<CanvasScreenCash_script>("CanvasScreenCash");
			Root<CanvasScreenSellEmpire_script>("CanvasScreenSellEmpire");
			Root<CanvasScreenSellEmpireCongratz_script>("CanvasScreenSellEmpireCongratz");
			Root<CanvasScreenRewards_script>("CanvasScreenAchievements");
			Root<CanvasScreenRankings_script>("CanvasScreenRankings");
			Root<CanvasScreenPopUpTournamentEnd>();
			Root<CanvasScreenSocial_script>("CanvasScreenSocial");
			Root<CanvasScreenProfile_script>("CanvasScreenProfile");
			Root<CanvasScreenNewLevel>();
			Root<CanvasScreenEvents_script>("CanvasScreenEvents");
			Root<CanvasScreenEndEvent>();
			Root<CanvasScreenChallengeWin>();
			Root<CanvasScreenPopupReward>();
			Root<CanvasScreenPopupWonItem>();
			Root<CanvasScreenPopupDailyRewards>();
			Root<CanvasScreenChoice_script>("CanvasScreenChoice");
			Root<CanvasScreenAdvice_script>("CanvasScreenAdvice");
			Root<CanvasScreenComicIntro_script>("CanvasScreenComicIntro");
			Root<CanvasScreenComicChoice_script>("CanvasScreenComicChoice");
			Root<CanvasScreenWelcome_script>("CanvasScreenWelcomeMessage");
			Root<CanvasScreenVideoBonds_script>("CanvasScreenVideoBonds");
			Root<CanvasScreenRate_script>("CanvasScreenRate");
			Root<CanvasScreenHelp_script>("CanvasScreenHelp");
			Root<CanvasScreenAdMessageConfirm_script>("CanvasScreenAdMessageConfirm");
			Root<CanvasScreenConfirmDiamonds_script>("CanvasScreenConfirmDiamonds");
			Root<CanvasScreenMessage_script>("CanvasScreenMessage");
			Root<CanvasScreenLiveOp>();
			Root<CanvasScreenInputText_Script>("CanvasScreenInputText");

			Pool<BuyableController>("/Pool/UpgradeCash", 12);
			Pool<BuyableController>("/Pool/UpgradeBonds", 7);
			Pool<AchievementController>("/Pool/Achievements", 11);
			Pool<MainChallengeElementGUI>("/Pool/MainChallenges", 12);
			Pool<ClaimElementGUI>("/Pool/Events/Claims", 8);
			Pool<EventLevelGUI>("/Pool/Events/Events", 3);
		}

		static void BuildEvent()
		{
			BuildPersistent();
			BuildCommon();
			NewLevelController level = Root<NewLevelController>();
			level.XmlMetrics = Array.ConvertAll(EventLevels, name => Resources.Load<TextAsset>("Levels/" + name));
			Root<CSMain>();
			Root<CSLoading>();
			Root<CSMenu>();
			Root<CSShop>();
			Root<CSCashUpgrades>();
			Root<CSAchievements>("CanvasScreenAchievements");
			Root<CSChallenges>();
			Pool<RankingElementGUI>("/CSRankEventLevel/Background/Base/Top100/ScrollPanel/ScrollContent", 100);
			Engine.Find("/CSRankEventLevel").AddComponent<CSRankEventLevel>();
			Root<CSWelcome>("CanvasScreenWelcomeMessage");
			Root<CSTutorial>();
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

			Pool<GeneratorController>("/Pool/Generators", 10);
			Pool<BuyableController>("/Pool/UpgradeCash", 16);
			Pool<BuyableController>("/Pool/UpgradeBonds", 7);
			Pool<AchievementController>("/Pool/Achievements", 11);
			Pool<ChallengeElementGUI>("/Pool/Events/Challenges", 8);
		}
	}
}
