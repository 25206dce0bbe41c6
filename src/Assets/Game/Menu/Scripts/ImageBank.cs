/*
 * Holds inspector-assigned sprites and colors across scenes and exposes them through the static
 * Instance set in Awake. Most getters pick an entry by MainController's current BusinessLevel. The
 * four per-level arrays are chosen by a switch and indexed by room or business. The "all levels"
 * arrays and the scroll colors are indexed directly by the level. GetBusinessCommonIcon maps fixed
 * names to single sprites.
 */
using UnityEngine;

public class ImageBank : MonoBehaviour {
	
	/// <summary>
	/// Assigned in Awake with no duplicate check, so a later instance replaces the reference.
	/// </summary>
	public static ImageBank Instance;
	
	[Header("Characters Welcome")]
	public Sprite[] 	WelcomeCharactersSprites;

	[Header("LEVEL 1 - JUNK")]
	public Sprite[] 	Level1Icons;
	public Sprite[]		Level1RoomItems;
	public Sprite[]		Level1RoomProps;

	[Header("LEVEL 2 - STEAMPUNK")]
	public Sprite[] 	Level2Icons;
	public Sprite[]		Level2RoomItems;
	public Sprite[]		Level2RoomProps;

	[Header("LEVEL 3 - CYBERPUNK")]
	public Sprite[] 	Level3Icons;
	public Sprite[]		Level3RoomItems;
	public Sprite[]		Level3RoomProps;

	[Header("LEVEL 4 - APPLEPUNK")]
	public Sprite[] 	Level4Icons;
	public Sprite[]		Level4RoomItems;
	public Sprite[]		Level4RoomProps;

	[Header("Room items (all levels)")]
	public Sprite[]		ItemRails;
	public Sprite[]		ItemPulley;
	public Sprite[]		BusinessSeparation;
	public Sprite[]		RoomBackground;
	public Sprite[]		ImgRoomLeftDoor;
	public Sprite[]		ImgRoomRightDoor;

	[Header("Levels Background")]
	public Sprite[]		MainLevelBackground;

	[Header("Common sprites")]
	public Sprite		ManagersGenericIcon;
	public Sprite		BuyAllCash;
	public Sprite		BuyAllProfits;
	public Sprite		Clients;

	[Header("Building colors (IPAD)")]
	[Header("Side scroll back")]
	public Color32[] 	ScrollBackColors;
	[Header("Side scroll fron")]
	public Color32[] 	ScrollFrontColors;
	
	[Header("Team Icons")]
	public Sprite		BadIcon;
	public Sprite		GoodIcon;

	[Header("Map Icons")]
	public  Sprite[]	MapIcons;

	[Header("Robot Avatars")]
	public  Sprite[]	RobotAvatars;

	[Header("Challenges rewards")]
	public  Sprite		RewardTime;
	public  Sprite		RewardChips;
	public  Sprite		RewardDiamonds;
	public  Sprite		RewardMultiplier;
	
	[Header("Challenges rewards icons")]
	public  Sprite		RewardTimeIcon;
	public  Sprite		RewardChipsIcon;
	public  Sprite		RewardDiamondsIcon;
	public Sprite		RewardMultiplierIcon;
	public Sprite		RewardMultiplierIconEvents;
	public Sprite		RewardNorestartIcon;
	
	[Header("Live Ops Scarfs & Robots")]
	public Sprite 		LiveOpRedScarf;
	public Sprite 		LiveOpOrangeScarf;
	public Sprite 		LiveOpGoldScarf;
	public Sprite 		LiveOpRedRobot;
	public Sprite 		LiveOpOrangeRobot;
	public Sprite 		LiveOpGoldRobot;

	[Header("Global Challenges Icons")]
	public Sprite GLChallengeFriends;
	public Sprite GLChallengeMiniGame;
	public Sprite GLChallengeAmount;
	public Sprite GLChallengeUpgrades;

	[Header("Badges")]
	public Sprite[] BadgeIcons;

	
	void Awake() {
		DontDestroyOnLoad (this);
		Instance = this;
	}

	public Sprite GetRoomItemSprite(int roomIndex) {
		switch (MainController.instance.PData.BusinessLevel) {
		// default is stacked on case 0, so a level outside 0–3, such as 7 or -1, falls back to the
		// Level 1 sprites instead of throwing.
		default:
		case 0:
			// roomIndex is not range-checked here, and an index past the array length throws
			// IndexOutOfRangeException.
			return Level1RoomItems [roomIndex];

		case 1:
			return Level2RoomItems [roomIndex];

		case 2:
			return Level3RoomItems [roomIndex];

		case 3:
			return Level4RoomItems [roomIndex];
		}
	}

	public Sprite GetBusinessIconSprite(int business) {
		switch (MainController.instance.PData.BusinessLevel) {
		default:
		case 0:
			return Level1Icons [business];

		case 1:
			return Level2Icons [business];

		case 2:
			return Level3Icons [business];

		case 3:
			return Level4Icons [business];
		}
	}

	/// <summary>
	/// An unknown name returns the generic managers icon, the same result as
	/// "managers_generic_icon".
	/// </summary>
	public Sprite GetBusinessCommonIcon(string spriteName) {
		switch (spriteName) {
		case "managers_generic_icon":
			return ManagersGenericIcon;

		case "buy_all_cash":
			return BuyAllCash;

		case "buy_all_profits":
			return BuyAllProfits;

		case "clients":
			return Clients;

		default:
			return ManagersGenericIcon;
		}
	}

	/// <summary>
	/// Returns the array reference itself, so changes the caller makes to its elements show up in
	/// the bank.
	/// </summary>
	public Sprite[] GetRoomPropsSprite(){
		switch (MainController.instance.PData.BusinessLevel) {
		default:
		case 0:
			return Level1RoomProps;
			
		case 1:
			return Level2RoomProps;
			
		case 2:
			return Level3RoomProps;

		case 3:
			return Level4RoomProps;
		}
	}

	/// <summary>
	/// Unlike the switch-based getters, these use BusinessLevel directly as the index with no
	/// fallback, so a level beyond an array's length throws.
	/// </summary>
	public Sprite GetProductPulley(){
		return ItemPulley [MainController.instance.PData.BusinessLevel];
	}

	public Sprite GetRoomRail(){
		return ItemRails [MainController.instance.PData.BusinessLevel];
	}

	public Sprite GetBusinessSeparation(){
		return BusinessSeparation [MainController.instance.PData.BusinessLevel];
	}

	public Sprite GetRoomBackground(){
		return RoomBackground [MainController.instance.PData.BusinessLevel];
	}

	public Sprite GetMainLevelBackground(){
		return MainLevelBackground [MainController.instance.PData.BusinessLevel];
	}

	public Color32 GetScrollBackColor(){
		return ScrollBackColors [MainController.instance.PData.BusinessLevel];
	}

	public Color32 GetScrollFrontColor(){
		return ScrollFrontColors [MainController.instance.PData.BusinessLevel];
	}

	public Sprite GetRoomLeftDoor(){
		return ImgRoomLeftDoor [MainController.instance.PData.BusinessLevel];
	}

	public Sprite GetRoomRigtDoor(){
		return ImgRoomRightDoor [MainController.instance.PData.BusinessLevel];
	}
}
