/*
 * Drives one row of a ranking list, which shows either a top-list entry or a friend entry with a
 * profile photo. Init must run first: it caches child components by hierarchy path and hides the
 * row through PrepareForList. SetRankingElement fills one panel and records isFriend, which the
 * color setters read to decide which panel to tint, so colors belong after it. For friends,
 * LoadImg looks up user_id in the back end's friends list. It then uses a cached picture,
 * downloads one from the Graph URL and caches it by beuid, or hides the photo.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class RankingElementGUI : MonoBehaviour
{
	private Transform _myTransform;
	private GameObject _myGO;
	private Text _myPositionText;
	private GameObject _myUserPanel;
	private Text _myUserNameText;
	private Text _myEarningsText;
	private Image _myMagnateEventIcon;
	private GameObject _myFriendPanel;
	private Text _myFriendUserNameText;
	private Text _myFriendEarningsText;
	private Image _myFriendUserPhoto;
	
	/// <summary>
	/// Matched against friend ids and the player's profile id in LoadImg, so it must be set before
	/// SetRankingElement for friend rows.
	/// </summary>
	[HideInInspector] public int user_id;
	private WWW www;
	private Rect rec;
	private int _myFriendIndex;
	
	private Sprite s;
	
	/// <summary>
	/// Set by SetRankingElement; selects which panel the color methods change.
	/// </summary>
	private bool isFriend;
	
	private Image _myUserColor;
	private Image _myUserColorName;
	private Image _myFriendColor;
	private Image _myFriendColorName;

	public void Init () {
	
		_myGO = gameObject;
		_myTransform = transform;
		
		//Tob100
		_myPositionText = _myTransform.Find("PositionText").GetComponent<Text> ();
		_myUserPanel = _myTransform.Find("BackgroundTop100").gameObject;
		_myUserNameText = _myTransform.Find("BackgroundTop100/NameText").GetComponent<Text> ();
		_myEarningsText = _myTransform.Find("BackgroundTop100/EarningsText").GetComponent<Text> ();
		
		//FRIEND
		_myFriendPanel = _myTransform.Find("BackgroundFriends").gameObject;
		_myFriendUserNameText = _myTransform.Find("BackgroundFriends/FriendNameText").GetComponent<Text> ();
		_myFriendEarningsText = _myTransform.Find("BackgroundFriends/FriendEarningsText").GetComponent<Text> ();
		_myFriendUserPhoto = _myTransform.Find("BackgroundFriends/ProfileMask/UserPhoto").GetComponent<Image> ();
		
		_myUserColor = _myTransform.Find("BackgroundTop100").GetComponent<Image>();
		_myUserColorName = _myTransform.Find("BackgroundTop100/imgBGName").GetComponent<Image>();
		_myFriendColor = _myTransform.Find("BackgroundFriends").GetComponent<Image>();
		_myFriendColorName = _myTransform.Find("BackgroundFriends/imgBGName").GetComponent<Image>();
		
		PrepareForList();
	}
	
	public void PrepareForList(){
		// A blank, hidden photo keeps a reused row from showing the previous friend's picture
		// while the new one loads.
		_myFriendUserPhoto.sprite = new Sprite();
		_myFriendUserPhoto.enabled = false;
		DisableUser();
	}
	
	IEnumerator LoadImg(){
		// FindIndex gives -1 when no friend has this id, which sends control to the own-player
		// check and then to the error branch.
		_myFriendIndex = MainController.instance.BackEnd.players_friendsList.FindIndex (x => x.id == user_id);
		if (_myFriendIndex != -1) {
			if ( MainController.instance.BackEnd.players_pictures.ContainsKey (MainController.instance.BackEnd.players_friendsList [_myFriendIndex].beuid) ){
				_myFriendUserPhoto.sprite = MainController.instance.BackEnd.players_pictures[MainController.instance.BackEnd.players_friendsList [_myFriendIndex].beuid];
				_myFriendUserPhoto.enabled = true;
			} else if (!string.IsNullOrEmpty(MainController.instance.BackEnd.players_friendsList [_myFriendIndex].fbid)){
				yield return StartCoroutine( SetUserRankingPhoto ( Renmera_script.FB_GRAPH_URL + MainController.instance.BackEnd.players_friendsList [_myFriendIndex].fbid + "/picture?type=square" ) );
				// Storing the downloaded sprite under the friend's beuid lets later rows for the
				// same friend take the cached branch without another request.
				MainController.instance.BackEnd.players_pictures[MainController.instance.BackEnd.players_friendsList [_myFriendIndex].beuid] = _myFriendUserPhoto.sprite;
			} else {
				_myFriendUserPhoto.enabled = false;
			}
		} else if (user_id == MainController.instance.PData.Profile.id){ //User
			if (!string.IsNullOrEmpty(MainController.instance.PData.Profile.fbid)){
				// The player's own photo is downloaded on every call and is not stored in
				// players_pictures.
				yield return StartCoroutine( SetUserRankingPhoto ( Renmera_script.FB_GRAPH_URL + MainController.instance.PData.Profile.fbid + "/picture?type=square" ) );
			} else {
				_myFriendUserPhoto.enabled = false;
			}
		} else {
			_myFriendUserPhoto.enabled = false;
			MainController.instance.ConsoleOutPut ("[RankingElementGUI] Error loading img friend", false, null, null);
		}
	}

	/// <summary>
	/// Takes a URL string, a Texture2D or a Sprite; any other type leaves s as a blank sprite,
	/// which is still shown.
	/// </summary>
	private IEnumerator SetUserRankingPhoto (object image)
	{
		s = new Sprite ();
		if (image.GetType () == typeof(string)) {
			
			//GET IMAGE
			www = new WWW ((string)image);
			yield return www;
			// The rect covers the whole texture, and the sprite gets a centered pivot at 100
			// pixels per unit.
			rec = new Rect (0f, 0f, www.texture.width, www.texture.height);
			s = Sprite.Create (www.texture, rec, new Vector2 (0.5f, 0.5f), 100f);
			
		} else if (image.GetType () == typeof(Texture2D)) {
			//PICTURE FROM IMAGE
			rec = new Rect (0f, 0f, ((Texture2D)image).width, ((Texture2D)image).height);
			s = Sprite.Create ( (Texture2D)image, rec, new Vector2 (0.5f, 0.5f), 100f);
		} else if (image.GetType () == typeof(Sprite)) {
			s = (Sprite)image;
		}
		
		_myFriendUserPhoto.sprite = s;
		_myFriendUserPhoto.enabled = true;
	}
	
	public void SetRankingElement(string username, string amount, int position, bool isAFriend = false){
		
		isFriend = isAFriend;
		
		// Rank 1 shows the event icon instead of a number, and only on non-friend rows; the icon
		// is looked up once and reused. Position 5 instead gives "#5".
		if (position == 1){
			if (isFriend){
				if (_myMagnateEventIcon != null){
					_myMagnateEventIcon.enabled = false;
				}
			} else {
				if (_myMagnateEventIcon == null){
					_myMagnateEventIcon = _myTransform.Find("BackgroundTop100/MagnatusEventIcon").GetComponent<Image> ();
					_myMagnateEventIcon.sprite = ImageBankEvent.Instance.GetImage(ImageBankEvent.ImageID.SmallMagnatus, null);
				}
				_myMagnateEventIcon.enabled = true;
			}
			
			_myPositionText.text = "";
		} else {
			_myPositionText.text = "#" + position;
		}

		// Only the chosen panel's texts are filled, and the other panel's are cleared so a reused
		// row shows nothing stale.
		if (isFriend){
			_myUserNameText.text = "";
			_myEarningsText.text = "";

			_myFriendUserNameText.text = username;
			_myFriendEarningsText.text = amount;
			// StartCoroutine needs this row's GameObject to be active, so EnableUser must come
			// before this call for friend rows.
			StartCoroutine(LoadImg ()); //Load Img Friend
		} else{
			_myUserNameText.text = username;
			_myEarningsText.text = amount;

			_myFriendUserNameText.text = "";
			_myFriendEarningsText.text = "";
		}

		_myUserPanel.SetActive( !isFriend );

		_myFriendPanel.SetActive( isFriend );

	}
	
	/// <summary>
	/// activeSelf is the row's own flag and ignores whether its parents are active.
	/// </summary>
	public bool IsActive(){
		return _myGO.activeSelf;
	}
	
	public void EnableUser(){
		_myGO.SetActive(true);
	}
	
	public void DisableUser(){
		_myGO.SetActive(false);
	}	
	
	/// <summary>
	/// Only the name background changes; the panel color stays as the last color setter left it.
	/// </summary>
	public void SetPlayerColor(){
		if (isFriend){
			_myFriendColorName.color = Renmera_script.PlayerNameColor;
		} else {
			_myUserColorName.color = Renmera_script.PlayerNameColor;
		}
	}
	
	/// <summary>
	/// This and the bronze and normal setters change both the panel and the name background of
	/// whichever panel isFriend selects.
	/// </summary>
	public void SetSilverColor(){
		if (isFriend){
			_myFriendColor.color = Renmera_script.SilverColor;
			_myFriendColorName.color = Renmera_script.SilverNameColor;
		} else {
			_myUserColor.color = Renmera_script.SilverColor;
			_myUserColorName.color = Renmera_script.SilverNameColor;
		}
	}
	
	public void SetBronzeColor(){
		if (isFriend){
			_myFriendColor.color = Renmera_script.BronzeColor;
			_myFriendColorName.color = Renmera_script.BronzeNameColor;
		} else {
			_myUserColor.color = Renmera_script.BronzeColor;
			_myUserColorName.color = Renmera_script.BronzeNameColor;
		}
	}
	
	public void SetNormalColor(){
		if (isFriend){
			_myFriendColor.color = Renmera_script.NormalColor;
			_myFriendColorName.color = Renmera_script.NormalNameColor;
		} else {
			_myUserColor.color = Renmera_script.NormalColor;
			_myUserColorName.color = Renmera_script.NormalNameColor;
		}
		
	}
}
