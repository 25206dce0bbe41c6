/*
 * Per-theme art and color lookup, kept as a single scene-surviving instance. Awake builds six
 * tables keyed by theme strings such as "LEVEL_PIRATES": sprite sets, room props, coin particle
 * materials, and background, front-wall and back-wall colors. The sprite getters read the theme
 * key stored in _strCurrentEventLevel, which GetCurrentLevel or a non-empty GetImage argument must
 * set first, because Dictionary.ContainsKey throws ArgumentNullException on a null key. The color
 * and material getters take the key as an argument and index the table directly, so an unknown key
 * throws KeyNotFoundException.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ImageBankEvent : MonoBehaviour
{
	/// <summary>
	/// Member order is the position in each theme's sprite array, from Banner = 0 through
	/// ImgRoomRightDoor = 34. Reordering or inserting members shifts GetImage lookups and breaks
	/// the fixed offsets 9–18 and 19–28 used by GetItemSprite and GetBusinessIcon.
	/// </summary>
	public enum ImageID
	{
		Banner,
		Generator,
		SmallMagnatus,
		SmallBadGuy,
		BusinessBack,
		BigBadGuy,
		BigMagnatus,
		KeyArtTop,
		KeyArtBottom,
		Business_Item_1,
		Business_Item_2,
		Business_Item_3,
		Business_Item_4,
		Business_Item_5,
		Business_Item_6,
		Business_Item_7,
		Business_Item_8,
		Business_Item_9,
		Business_Item_10,
		Business_Item_Icon_1,
		Business_Item_Icon_2,
		Business_Item_Icon_3,
		Business_Item_Icon_4,
		Business_Item_Icon_5,
		Business_Item_Icon_6,
		Business_Item_Icon_7,
		Business_Item_Icon_8,
		Business_Item_Icon_9,
		Business_Item_Icon_10,
		ItemRails,
		ItemPulley,
		BusinessSeparation,
		RoomBackground,
		ImgRoomLeftDoor,
		ImgRoomRightDoor
	}

	/// <summary>
	/// Assigned in Awake, so if several instances exist, the one whose Awake ran last is the one
	/// that stays reachable.
	/// </summary>
	public static ImageBankEvent Instance = null;

	/// <summary>
	/// Shared theme key for GetImage, GetItemSprite, GetBusinessIcon and GetRoomPropsSprite; it
	/// stays null until GetCurrentLevel or GetImage with a key assigns it.
	/// </summary>
	private string _strCurrentEventLevel;

	/// <summary>
	/// Each theme array is indexed by ImageID, so it needs 35 entries for every ID to resolve; a
	/// shorter array throws IndexOutOfRangeException for the missing positions.
	/// </summary>
	[Header("Business icons")]
	public Sprite[] PirateEventImages;

	public Sprite[] HalloweenEventImages;

	public Sprite[] MedievalEventImages;

	public Sprite[] RainbowEventImages;

	public Sprite[] ChristmasEventImages;

	public Sprite[] AnniversaryEventImages;

	public Sprite[] MixEventImages;

	[Header("Room props")]
	public Sprite[] PiratePropsImages;

	public Sprite[] HalloweenPropsImages;

	public Sprite[] MedievalPropsImages;

	public Sprite[] RainbowPropsImages;

	public Sprite[] ChristmasPropsImages;

	public Sprite[] AnniversaryPropsImages;

	public Sprite[] MixPropsImages;

	/// <summary>
	/// Awake reads indices 0 to 5, so fewer than six materials makes Awake throw; LEVEL_ANNIVERSARY
	/// and LEVEL_MIX both use element 5.
	/// </summary>
	[Header("Coin particles material")]
	public Material[] ParticleCoins;

	private Dictionary<string, Color32> _eventBGColor;

	private Dictionary<string, Sprite[]> _eventIDSprites;

	private Dictionary<string, Material> _eventCoinPSMaterial;

	private Dictionary<string, Color32> _eventColorFrontWall;

	private Dictionary<string, Color32> _eventColorBackWall;

	private Dictionary<string, Sprite[]> _eventRoomsPropsSprites;

	/// <summary>
	/// Human-readable list of the array positions, in the same order as ImageID.
	/// </summary>
	public static string informationLabel = "Position / Image:\r\n0  / Banner\r\n1  / Generator Background\r\n2  / Small Icon Magnatus\r\n3  / Small Icon Bad Guy\r\n4  / Busines background\r\n5  / Big Bad Guy\r\n6  / Big Magnatus\r\n7  / Key art top\r\n8  / Key art bottom\r\n9  / Business item sprite 1\r\n10 / Business item sprite 2\r\n11 / Business item sprite 3\r\n12 / Business item sprite 4\r\n13 / Business item sprite 5\r\n14 / Business item sprite 6\r\n15 / Business item sprite 7\r\n16 / Business item sprite 8\r\n17 / Business item sprite 9\r\n18 / Business item sprite 10\r\n19 / Business item icon 1\r\n20 / Business item icon 2\r\n21 / Business item icon 3\r\n22 / Business item icon 4\r\n23 / Business item icon 5\r\n24 / Business item icon 6\r\n25 / Business item icon 7\r\n26 / Business item icon 8\r\n27 / Business item icon 9\r\n28 / Business item icon 10\r\n29 / ItemRails \r\n30 / ItemPulley \r\n31 / BusinessSeparation\r\n32 / RoomBackground \r\n33 / ImgRoomLeftDoor\r\n34 / ImgRoomRightDoor \r\n";

	private Dictionary<string, Sprite> currentLevelEventSprites = new Dictionary<string, Sprite>();
	private void Awake()
	{
		// Keeps this object across scene loads so Instance keeps pointing at a live component.
		UnityEngine.Object.DontDestroyOnLoad(this);
		Instance = this;
		// The tables hold references to the Inspector arrays as they are when Awake runs, and
		// every table uses the same seven keys.
		_eventIDSprites = new Dictionary<string, Sprite[]>
		{
			{
				"LEVEL_PIRATES",
				PirateEventImages
			},
			{
				"LEVEL_HALLOWEEN",
				HalloweenEventImages
			},
			{
				"LEVEL_MEDIEVAL",
				MedievalEventImages
			},
			{
				"LEVEL_RAINBOW",
				RainbowEventImages
			},
			{
				"LEVEL_CHRISTMAS",
				ChristmasEventImages
			},
			{
				"LEVEL_ANNIVERSARY",
				AnniversaryEventImages
			},
			{
				"LEVEL_MIX",
				MixEventImages
			}
		};
		// Apart from LEVEL_PIRATES, each theme has the same value in this table and both wall
		// tables, and LEVEL_MIX repeats LEVEL_ANNIVERSARY's color.
		_eventBGColor = new Dictionary<string, Color32>
		{
			{
				"LEVEL_PIRATES",
				new Color32(18, 184, 239, byte.MaxValue)
			},
			{
				"LEVEL_HALLOWEEN",
				new Color32(124, 81, 139, byte.MaxValue)
			},
			{
				"LEVEL_MEDIEVAL",
				new Color32(218, 98, 98, byte.MaxValue)
			},
			{
				"LEVEL_RAINBOW",
				new Color32(byte.MaxValue, 51, 152, byte.MaxValue)
			},
			{
				"LEVEL_CHRISTMAS",
				new Color32(46, 231, 167, byte.MaxValue)
			},
			{
				"LEVEL_ANNIVERSARY",
				new Color32(216, 64, 196, byte.MaxValue)
			},
			{
				"LEVEL_MIX",
				new Color32(216, 64, 196, byte.MaxValue)
			}
		};
		_eventCoinPSMaterial = new Dictionary<string, Material>
		{
			{
				"LEVEL_PIRATES",
				ParticleCoins[0]
			},
			{
				"LEVEL_HALLOWEEN",
				ParticleCoins[1]
			},
			{
				"LEVEL_MEDIEVAL",
				ParticleCoins[2]
			},
			{
				"LEVEL_RAINBOW",
				ParticleCoins[3]
			},
			{
				"LEVEL_CHRISTMAS",
				ParticleCoins[4]
			},
			{
				"LEVEL_ANNIVERSARY",
				ParticleCoins[5]
			},
			{
				"LEVEL_MIX",
				ParticleCoins[5]
			}
		};
		_eventColorFrontWall = new Dictionary<string, Color32>
		{
			{
				"LEVEL_PIRATES",
				new Color32(105, 187, byte.MaxValue, byte.MaxValue)
			},
			{
				"LEVEL_HALLOWEEN",
				new Color32(124, 81, 139, byte.MaxValue)
			},
			{
				"LEVEL_MEDIEVAL",
				new Color32(218, 98, 98, byte.MaxValue)
			},
			{
				"LEVEL_RAINBOW",
				new Color32(byte.MaxValue, 51, 152, byte.MaxValue)
			},
			{
				"LEVEL_CHRISTMAS",
				new Color32(46, 231, 167, byte.MaxValue)
			},
			{
				"LEVEL_ANNIVERSARY",
				new Color32(216, 64, 196, byte.MaxValue)
			},
			{
				"LEVEL_MIX",
				new Color32(216, 64, 196, byte.MaxValue)
			}
		};
		_eventColorBackWall = new Dictionary<string, Color32>
		{
			{
				"LEVEL_PIRATES",
				new Color32(210, 130, 2, byte.MaxValue)
			},
			{
				"LEVEL_HALLOWEEN",
				new Color32(124, 81, 139, byte.MaxValue)
			},
			{
				"LEVEL_MEDIEVAL",
				new Color32(218, 98, 98, byte.MaxValue)
			},
			{
				"LEVEL_RAINBOW",
				new Color32(byte.MaxValue, 51, 152, byte.MaxValue)
			},
			{
				"LEVEL_CHRISTMAS",
				new Color32(46, 231, 167, byte.MaxValue)
			},
			{
				"LEVEL_ANNIVERSARY",
				new Color32(216, 64, 196, byte.MaxValue)
			},
			{
				"LEVEL_MIX",
				new Color32(216, 64, 196, byte.MaxValue)
			}
		};
		_eventRoomsPropsSprites = new Dictionary<string, Sprite[]>
		{
			{
				"LEVEL_PIRATES",
				PiratePropsImages
			},
			{
				"LEVEL_HALLOWEEN",
				HalloweenPropsImages
			},
			{
				"LEVEL_MEDIEVAL",
				MedievalPropsImages
			},
			{
				"LEVEL_RAINBOW",
				RainbowPropsImages
			},
			{
				"LEVEL_CHRISTMAS",
				ChristmasPropsImages
			},
			{
				"LEVEL_ANNIVERSARY",
				AnniversaryPropsImages
			},
			{
				"LEVEL_MIX",
				MixPropsImages
			}
		};
	}

	public void GetCurrentLevel()
	{
		// Takes the ThemeID of the EventLevels entry at the current levelID; call it before the
		// item, icon and props getters.
		this._strCurrentEventLevel = MainController.instance.PData.EventLevels[MainController.instance.levelID].ThemeID;
	}

	public Sprite GetImage(ImageID imageID, string eventLevel = null)
	{
		// A null or empty argument keeps the previous key, while a non-empty one replaces it for
		// every later getter. For example, GetImage(Banner, "LEVEL_HALLOWEEN") followed by
		// GetItemSprite(0) returns Halloween element 9.
		if (!string.IsNullOrEmpty(eventLevel))
		{
			this._strCurrentEventLevel = eventLevel;
		}
		// An unknown key yields null, but a key that is known and whose array is too short throws
		// instead.
		if (!_eventIDSprites.ContainsKey(this._strCurrentEventLevel))
		{
			return null;
		}
		return _eventIDSprites[this._strCurrentEventLevel][(int)imageID];
	}

	public Sprite GetItemSprite(int roomIndex)
	{
		if (!_eventIDSprites.ContainsKey(this._strCurrentEventLevel))
		{
			return null;
		}
		// Rooms 0–9 map to position roomIndex + 9 (Business_Item_1 to Business_Item_10); for
		// example, room 3 reads position 12. Any other index returns null.
		switch (roomIndex)
		{
		case 0:
			return _eventIDSprites[this._strCurrentEventLevel][9];
		case 1:
			return _eventIDSprites[this._strCurrentEventLevel][10];
		case 2:
			return _eventIDSprites[this._strCurrentEventLevel][11];
		case 3:
			return _eventIDSprites[this._strCurrentEventLevel][12];
		case 4:
			return _eventIDSprites[this._strCurrentEventLevel][13];
		case 5:
			return _eventIDSprites[this._strCurrentEventLevel][14];
		case 6:
			return _eventIDSprites[this._strCurrentEventLevel][15];
		case 7:
			return _eventIDSprites[this._strCurrentEventLevel][16];
		case 8:
			return _eventIDSprites[this._strCurrentEventLevel][17];
		case 9:
			return _eventIDSprites[this._strCurrentEventLevel][18];
		default:
			return null;
		}
	}

	public Sprite GetBusinessIcon(int index)
	{
		if (!_eventIDSprites.ContainsKey(this._strCurrentEventLevel))
		{
			return null;
		}
		// Indices 0–9 map to position index + 19 (Business_Item_Icon_1 to Business_Item_Icon_10);
		// for example, index 0 reads position 19. Any other index returns null.
		switch (index)
		{
		case 0:
			return _eventIDSprites[this._strCurrentEventLevel][19];
		case 1:
			return _eventIDSprites[this._strCurrentEventLevel][20];
		case 2:
			return _eventIDSprites[this._strCurrentEventLevel][21];
		case 3:
			return _eventIDSprites[this._strCurrentEventLevel][22];
		case 4:
			return _eventIDSprites[this._strCurrentEventLevel][23];
		case 5:
			return _eventIDSprites[this._strCurrentEventLevel][24];
		case 6:
			return _eventIDSprites[this._strCurrentEventLevel][25];
		case 7:
			return _eventIDSprites[this._strCurrentEventLevel][26];
		case 8:
			return _eventIDSprites[this._strCurrentEventLevel][27];
		case 9:
			return _eventIDSprites[this._strCurrentEventLevel][28];
		default:
			return null;
		}
	}

	/// <summary>
	/// Returns the same array stored in Awake, so changing its elements also changes what later
	/// callers receive.
	/// </summary>
	public Sprite[] GetRoomPropsSprite()
	{
		if (!_eventRoomsPropsSprites.ContainsKey(this._strCurrentEventLevel))
		{
			return null;
		}
		return _eventRoomsPropsSprites[this._strCurrentEventLevel];
	}

	/// <summary>
	/// The parameter hides the field of the same name, so this uses the caller's key and ignores
	/// the stored one; a missing key throws KeyNotFoundException.
	/// </summary>
	public Color32 GetEventBgColor(string _strCurrentEventLevel)
	{
		return _eventBGColor[_strCurrentEventLevel];
	}

	/// <summary>
	/// Looks up the argument key, not the stored theme, and a missing key throws
	/// KeyNotFoundException.
	/// </summary>
	public Material GetCoinParticlesMaterial(string _strCurrentEventLevel)
	{
		return _eventCoinPSMaterial[_strCurrentEventLevel];
	}

	/// <summary>
	/// Reads the back-wall table; among all themes, only LEVEL_PIRATES has a back-wall color that
	/// differs from its other two colors.
	/// </summary>
	public Color32 GetScrollBackColor(string currentEventLevel)
	{
		return _eventColorBackWall[currentEventLevel];
	}

	/// <summary>
	/// Reads the front-wall table with the given key, which throws KeyNotFoundException if the key
	/// is not one of the seven themes.
	/// </summary>
	public Color32 GetScrollFrontColor(string currentEventLevel)
	{
		return _eventColorFrontWall[currentEventLevel];
	}
}
