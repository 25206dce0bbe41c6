/*
 * Displays the empire-sold popup with the passed number, a localized title and confetti.
 * ShowEmpireSold registers a click handler that runs the optional callback, stops the confetti and
 * hides the popup, then activates the object and starts the particles. Hide removes all click
 * listeners before deactivating, so each show begins with one handler.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class CSMessageSold : MonoBehaviour 
{
	//INSTANCE
	public static CSMessageSold Instance;

	private Transform _myTransform;
	private GameObject _myGO;

	// UI 
	private Text _myTitleText;
	private Text _myMultiplyText;

	private Image _myMagnatusImage;

	private Button _myYesButton;
	private Text _myYesButtonText;

	private ParticleSystem _myConfettiParticles;

	//AWAKE -------------------------------
	void Awake()
	{
		Instance = this;

		_myTransform = transform;
		_myGO = gameObject;

		_myTitleText = _myTransform.Find("ImageMessage/TitleText").GetComponent<Text>();
		_myMultiplyText = _myTransform.Find("ImageMessage/TextMessage").GetComponent<Text>();
		_myMagnatusImage = _myTransform.Find("ImageMessage/Magnatus").GetComponent<Image>();
		_myYesButton = _myTransform.Find("ImageMessage/ButtonYes").GetComponent<Button>();
		_myYesButtonText = _myTransform.Find("ImageMessage/ButtonYes/Text").GetComponent<Text>();

		_myConfettiParticles = _myTransform.Find("ParticlesConfetti/Confetti").GetComponent<ParticleSystem>();
	}
	void Start()
	{
		_myTitleText.text = Language.GetText("EVENT_POPUP_WIN_TITLE").ToUpper();
		_myYesButtonText.text = Language.GetText("BUTTON_OK");

		// Cleared in Start so that no old number shows before ShowEmpireSold supplies one.
		_myMultiplyText.text = String.Empty;

		_myMagnatusImage.sprite = ImageBankEvent.Instance.GetImage(ImageBankEvent.ImageID.BigMagnatus);

		Hide();
	}

	//SHOW -------------------------------

	public void ShowEmpireSold(string niceNumber, Action callback = null)
	{
		_myYesButton.onClick.AddListener(() =>
		{
			if (callback != null)
			{
				callback();
			}

			_myConfettiParticles.Stop();
			Hide();
		});

		_myMultiplyText.text = niceNumber;
		_myGO.SetActive(true);
		// The particles are started after activation because the confetti sits under this object.
		_myConfettiParticles.Play();
	}
	//HIDE-----------------
	public void Hide()
	{
		_myYesButton.onClick.RemoveAllListeners();
		_myGO.SetActive(false);
	}
	public bool IsActive()
	{
		return _myGO.activeSelf;
	}
}
