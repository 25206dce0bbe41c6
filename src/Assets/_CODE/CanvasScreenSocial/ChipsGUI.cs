/*
 * Drives one friend chip row on the social screen, in either send or collect mode. SetSendChip or
 * SetCollectChip selects the mode and the button action. SetChip binds the Chip data and starts a
 * one-second CustomChecker loop, which starts or cancels the one-second CustomUpdate countdown. In
 * send mode the button appears once the send cooldown has passed. In collect mode the row hides
 * itself when the collect window expires. Sending and collecting go through MainController's
 * BackEnd with callbacks that update the chip and the row.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using RalreTro.ClientModels;
using System.Text;

public class ChipsGUI : MonoBehaviour
{
	[HideInInspector]
	public Transform myTransform;

	public Image ChipIcon;
	public Text ChipFriendName;
	public Text ChipTotal;
	public Button ChipButton;
	public Text ExpireTime;

	private Chip _myChip;
	private GameObject _myGO;
	private Text _sendButtonText;
	[HideInInspector]
	public bool ChipSending;
	[HideInInspector]
	public bool ChipRunning;
	[HideInInspector]
	public bool ChipAssigned;

    private StringBuilder _collectChipTime;
    string niceTime;
	string[] nicetimeparts;

	bool _chipIsVisible = false;


	[HideInInspector]
	public object TempImage;


	/// <summary>
	/// Chosen by SetSendChip or SetCollectChip. CustomUpdate branches on it.
	/// </summary>
	private enum ChipType { COLLECT, SEND }
	private ChipType _type;

	void Awake()
	{
		myTransform = transform;
		_myGO= gameObject;
	}

	void Start()
	{
		//Texts
		if (myTransform.Find("SendButton/Text") != null )
		{
			_sendButtonText = myTransform.Find("SendButton/Text").GetComponent<Text>();
			_sendButtonText.text = Language.GetText("WORD_SEND");
		}
	}

	/// <summary>
	/// Starts the CustomUpdate repeat when the social screen reports active and _chipIsVisible is
	/// false. In any other case it cancels CustomUpdate and clears the flag.
	/// </summary>
	public void CustomChecker()
	{
		//If Social is available and chip is not visible
		if (CanvasScreenSocial_script.instance.IsActive() && !_chipIsVisible)
		{
			CancelInvoke("CustomUpdate");
			InvokeRepeating("CustomUpdate", 0f, 1f);
			_chipIsVisible = true;
		}
		else
		{
			CancelInvoke("CustomUpdate");
			_chipIsVisible = false;
		}		
	}

	public void CustomUpdate()
	{
		if (_type == ChipType.SEND)
		{
			//If time expired then show button
			if (_myChip.time_expires < Renmera_script.GetSecondsNowFromServer())
			{
				CancelInvoke("CustomUpdate");
				ChipButton.gameObject.SetActive(true);
				ExpireTime.text = "00 : 00 : 00";
				ChipRunning = false;
			}
			else//Else then calculate time
			{
				ChipButton.gameObject.SetActive(false);
				ExpireTime.text = Renmera_script.GetNiceTime(_myChip.time_expires - Renmera_script.GetSecondsNowFromServer());
				ChipRunning = true;
			}
		}
		else
		{
            // An expired collect window hides the whole row and stops the countdown.
            if (_myChip.time_collect_expires <= Renmera_script.GetSecondsNowFromServer())
            {
				CancelInvoke("CustomUpdate");
				//We hide the chip gameobject
				_myGO.SetActive(false);
			}
			else
			{
                _collectChipTime = new StringBuilder();
                niceTime = Renmera_script.GetNiceTime(_myChip.time_collect_expires - Renmera_script.GetSecondsNowFromServer());
                // The time is left-padded with '0' to 13 characters, then the first three
                // colon-separated parts are joined with " : ". The formatted time must therefore
                // contain at least two colons.
                niceTime = niceTime.PadLeft(13, '0');
                nicetimeparts = niceTime.Split(new string[] { ":" }, StringSplitOptions.None);
                _collectChipTime.Append(nicetimeparts[0]).Append(" : ").Append(nicetimeparts[1]).Append(" : ").Append(nicetimeparts[2]);
                ExpireTime.text = _collectChipTime.ToString();
            }
		}
	}

	/// <summary>
	/// Does nothing unless the previous send cooldown has expired.
	/// </summary>
	public void SendChip()
	{
		if (!MainController.instance.InternetAvailable)
		{
			Renmera_script.ShowMessage("no_internet");
			return;
		}

		//If chip is ready to send
		if (_myChip.time_expires < Renmera_script.GetSecondsNowFromServer())
		{
			ChipSending = true;

			// Both expiry times are moved forward before the request, so the countdown starts from
			// the new cooldown at once.
			_myChip.time_expires = Renmera_script.GetSecondsNowFromServer() + Renmera_script.TIME_NEXT_CHIP;
			_myChip.time_collect_expires = Renmera_script.GetSecondsNowFromServer() + Renmera_script.TIME_EXPIRE_COLLECT;
			
			_myChip.numchips = CanvasScreenSocial_script.CHIPS_SEND_REWARD;
			// The callback result is 1 for a sent chip and 0 when the friend no longer exists. Any
			// other value is treated as a failure.
			MainController.instance.BackEnd.SendChip(_myChip, (int chipsSent) =>
			{
				ChipSending = false;

				//Chip Successfully sent
				if (chipsSent == 1)
				{
					CancelInvoke("CustomUpdate");
					InvokeRepeating("CustomUpdate", 0f, 1f);
					ChipButton.gameObject.SetActive(false);

					CanvasScreenSocial_script.instance.SendChipToMyScore(transform, CanvasScreenSocial_script.CHIPS_SEND_REWARD);
				}
				else if (chipsSent == 0)
				{
					//SEND ERROR NO PLAYER FOUND
					Renmera_script.ShowMessage("no_friend_found");

					//We remove the friend from the local list
					MainController.instance.BackEnd.players_friendsList.RemoveAll(x => x.id == _myChip.destiny_id);

					//Refresh screen
					CanvasScreenSocial_script.instance.RefreshChipsScreen();
				}
				else
				{
					//SEND ERROR SHOW BUTTON
					_myChip.time_expires = 0;
					// Zeroing both times makes the chip count as expired again, so the next
					// CustomUpdate shows the send button.
					_myChip.time_collect_expires = 0;
					Renmera_script.ShowMessage("no_operation");
				}
			});
		}
	}

	/// <summary>
	/// When launchTopRewardAnim is false, a successful collect hides the row without the reward
	/// animation.
	/// </summary>
	public void CollectChip(bool launchTopRewardAnim = true)
	{
		if (!MainController.instance.InternetAvailable)
		{
			Renmera_script.ShowMessage("no_internet");
			return;
		}

		MainController.instance.BackEnd.CollectChip(_myChip.id, (bool success) =>
		{
			if (success)
			{
				_myChip.status = 1;
				gameObject.SetActive(false);

				if(launchTopRewardAnim)CanvasScreenSocial_script.instance.SendChipToMyScore(transform, CanvasScreenSocial_script.CHIPS_COLLECT_REWARD);
			}
			else
			{
				_myChip.status = 0;
				Renmera_script.ShowMessage("no_operation");
			}
		});
	}

	public void SetSendChip()
	{
		// Listeners are removed first so the button never keeps the other mode's handler.
		ChipButton.onClick.RemoveAllListeners();
		ChipButton.onClick.AddListener(() => { SendChip(); });
		_type = ChipType.SEND;
	}

	public void SetCollectChip()
	{
		ChipTotal.text = CanvasScreenSocial_script.CHIPS_COLLECT_REWARD.ToString();
		ChipButton.onClick.RemoveAllListeners();
		ChipButton.onClick.AddListener(() => { CollectChip(); });
		_type = ChipType.COLLECT;
	}

	/// <summary>
	/// The row is activated and the checker loop is restarted, so calling this again does not stack
	/// a second repeat.
	/// </summary>
	public void SetChip(Chip chip)
	{
		_myChip = chip;

		ChipAssigned = true;
		_myGO.SetActive(true);
		CancelInvoke("CustomChecker");
		InvokeRepeating("CustomChecker", 0f, 1f);
	}

	public Chip GetChip()
	{
		return _myChip;
	}

	public void Reset()
	{
		CancelInvoke("CustomChecker");
		ChipAssigned = false;
		_myGO.SetActive(false);
	}
}
