/*
 * One pending friend-request row. Set fills it with a request id, a backend id, a name and an
 * image object, then shows it; Unset clears all of these and hides it. Confirm and Deny each open
 * a confirmation popup, and the backend call runs only after the player confirms. A successful
 * reply hides the row; a failed one shows a generic message.
 */
using UnityEngine;
using UnityEngine.UI;

public class FriendGUI : MonoBehaviour 
{
	private Text _friendNameText;
	
	private Image _friendIconImage;
	
	private Button _confirmButton;
	
	private Button _denyButton;

	private Transform _myTransform;
	
	private GameObject _myGO;
	
	private int _requestid;
	
	private string _friendbeuid;
	
	private bool _isSet;

	/// <summary>
	/// Opaque object passed in with Set and cleared by Unset; nothing in this class reads it.
	/// </summary>
	[HideInInspector]
	public object TempImage;
	
	void Awake ()
	{
		_myTransform = transform;
		_myGO = gameObject;
		
		_friendIconImage = _myTransform.Find("ProfileMask/UserIcon").GetComponent<Image>();
		
		_confirmButton = _myTransform.Find("Confirm").GetComponent<Button>();
		
		_denyButton = _myTransform.Find("Deny").GetComponent<Button>();
		
		_friendNameText = _myTransform.Find("NameFriendText").GetComponent<Text>();
	}
	
	void Start () 
	{
		_denyButton.onClick.AddListener(DeleteRequest);
		
		_confirmButton.onClick.AddListener(AcceptRequest);
		
		// Start runs after Awake, so a Set call made before Start has its flag reset to false
		// here.
		_isSet = false;
	}
	
	public void Set (int requestID, string name, string beuid, object tempImage)
	{
		_requestid = requestID;
		
		_friendbeuid = beuid;
		
		TempImage = tempImage;
		
		_friendNameText.text = name;
		
		_isSet = true;
		
		_myGO.SetActive(true);
	}
	
	public void Unset()
	{
		_requestid = 0;
		
		_friendbeuid = string.Empty;
		
		TempImage = null;
		
		_friendNameText.text = string.Empty;
		
		_isSet = false;
		
		_myGO.SetActive(false);
	}
	
	/// <summary>
	/// Reflects only Set and Unset. Hiding the row after a backend success leaves it true.
	/// </summary>
	public bool IsSet()
	{
		return _isSet;
	}
	
	public void SetFriendImage(Sprite image)
	{
		_friendIconImage.sprite = image;
	}
	
	private void DeleteRequest ()
	{
		CanvasScreenConfirm_script.Instance.Show(Language.GetText("POPUP_DELREQUEST"), delegate {
			MainController.instance.BackEnd.DeleteRequest(_requestid, _friendbeuid, delegate(bool deleteOK) {
				if(deleteOK)
				{
					Renmera_script.ShowMessage("request_deleted");
					Hide();
				}
				else
				{
					Renmera_script.ShowMessage("no_operation");
				}
			});
		}, true, delegate { });
	}
	
	public void AcceptRequest ()
	{
		CanvasScreenConfirm_script.Instance.Show(Language.GetText("POPUP_OKREQUEST"), delegate {
			MainController.instance.BackEnd.AcceptRequest(_requestid, _friendbeuid, delegate(bool acceptOK) {
				if (acceptOK)
				{
					Hide();
					// Checked after the accept succeeds. At or above MAX_NUM_FRIENDS, the limit
					// message replaces the success message and the social screen is not refreshed.
					if (MainController.instance.BackEnd.players_friendsList.Count >= BackEndManager.MAX_NUM_FRIENDS)
					{
						Renmera_script.ShowMessage("POPUP_FRIEND_LIMIT");
					}
					else
					{
						Renmera_script.ShowMessage("request_accepted");
						CanvasScreenSocial_script.instance.RefreshChipsScreen();
					}
				}
				else
				{
					Renmera_script.ShowMessage("no_operation");
				}
			});
		}, true, delegate { });
		
	}
	
	private void Hide()
	{
		_myGO.SetActive(false);
	}
}
