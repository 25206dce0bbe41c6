/*
 * A ranking-list row that looks up its child texts and images by path once, fills them with a
 * player's position, name, earnings, badge and rank movement, and switches its visibility and
 * background colors. Init must run before any other call, and it ends by clearing the movement
 * indicator and hiding the row. The caller then fills the row and calls EnableUser. Sprites come
 * from the ImageBank and AccountManager_Script singletons, and colors from static fields on
 * Renmera_script.
 */
using UnityEngine;
using UnityEngine.UI;

public class RankingElement : MonoBehaviour
{
	private Transform _myTransform;
	private GameObject _myGO;
	private Text _myPositionText;
	private Text _myUserNameText;
	private Text _myEarningsText;
	private Image _myBadgeIcon;
	private Image _imgLastPositionIcon;
	private Text _txtLastPositionDiff;

	[HideInInspector]public int user_id;
	private Image _myUserBGImage;
	private Image _myNameBGImage;

	private int _positionDiff;

	public void Init() 
	{
		_myGO = gameObject;
		_myTransform = transform;
		_myPositionText = _myTransform.Find("PositionText").GetComponent<Text>();
		_myUserNameText = _myTransform.Find("NameText").GetComponent<Text>();
		_myEarningsText = _myTransform.Find("EarningsText").GetComponent<Text>();
		_myUserBGImage = _myTransform.Find("imgBackground").GetComponent<Image>();
		_myNameBGImage =  _myTransform.Find("imgBackgroundName").GetComponent<Image>();
		_myBadgeIcon = _myTransform.Find("imgPlayerBadge").GetComponent<Image>();
		_imgLastPositionIcon = _myTransform.Find("imgLastPosition").GetComponent<Image>();
		_txtLastPositionDiff = _myTransform.Find("imgLastPosition/txtLastPosition").GetComponent<Text>();
		PrepareForList();
	}

	/// <summary>
	/// Call this before reusing a row, because SetRankingElement leaves the indicator untouched
	/// when lastposition is 0.
	/// </summary>
	public void PrepareForList()
	{
		_positionDiff = 0;
		_txtLastPositionDiff.text = string.Empty; 
		if (_imgLastPositionIcon.enabled)
		{
			_imgLastPositionIcon.enabled = false;
		}
		DisableUser();
	}

	public void SetRankingElement(string username, string amount, int position, int badge, int lastposition)
	{		
		// For position 1 the position text keeps whatever it held before.
		if (position != 1)
		{
			_myPositionText.text = ("# " + position);
		}
		_myUserNameText.text = username;
		_myEarningsText.text = amount;
		// Badge is used directly as an array index, with no range check.
		_myBadgeIcon.sprite = ImageBank.Instance.BadgeIcons[badge]; 
		// A lastposition of 0 means no earlier rank, so no indicator is shown.
		if (lastposition != 0)
		{
			// Example: lastposition 5 and position 3 give 5 - 2 = 3, a positive change, so sprite
			// index 2 is used.
			_positionDiff = lastposition -  (position - 1);
			if (_positionDiff != 0)
			{
				_txtLastPositionDiff.text = _positionDiff.ToString();
			}
			else
			{
				_txtLastPositionDiff.text = string.Empty;
			}
			_imgLastPositionIcon.enabled = true;
			// The indicator sprite is picked by the sign of the change: index 0 for no change, 1
			// for negative, 2 for positive.
			if (_positionDiff == 0)
			{
				_imgLastPositionIcon.sprite = AccountManager_Script.instance.RankingIndicatorsImgs[0];
			}
			else if (_positionDiff < 0)
			{
				_imgLastPositionIcon.sprite = AccountManager_Script.instance.RankingIndicatorsImgs[1];
			}
			else
			{
				_imgLastPositionIcon.sprite = AccountManager_Script.instance.RankingIndicatorsImgs[2];
			}
		}
	}

	public bool IsActive() {
		return _myGO.activeSelf;
	}

	public void EnableUser()
	{
		_myGO.SetActive(true);
	}

	public void DisableUser()
	{
		_myGO.SetActive(false);
	}

	/// <summary>
	/// Only the name background changes; the row background keeps its earlier color.
	/// </summary>
	public void SetPlayerColor()
	{
		_myNameBGImage.color = Renmera_script.PlayerNameColor;
	}

	public void SetSilverColor()
	{
		_myUserBGImage.color = Renmera_script.SilverColor;
		_myNameBGImage.color = Renmera_script.SilverNameColor;

	}

	public void SetBronzeColor()
	{
		_myUserBGImage.color = Renmera_script.BronzeColor;
		_myNameBGImage.color = Renmera_script.BronzeNameColor;
	}

	public void SetNormalColor()
	{
		_myUserBGImage.color = Renmera_script.NormalColor;
		_myNameBGImage.color = Renmera_script.NormalNameColor;
	}

}
