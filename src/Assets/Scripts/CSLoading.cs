/*
 * Drives the loading screen: Awake adjusts the title for the current aspect ratio, Start cycles
 * random localized phrases while a fill bar grows, and ManageButtons stops both and starts the
 * game through NewLevelController.
 */
using UnityEngine;
using UnityEngine.UI;

public class CSLoading : MonoBehaviour {

	public static CSLoading instance;

	GameObject _myGO;
	Transform _myTransform;
	RectTransform _titleTransform;
	Text _txtLoadingMessage;
	GameObject _txtLoadingMessageGO;
	string[] RandomSplashPhrases;
	Image _loadingBarImage;

	// Use this for initialization
	void Awake () {
		
		// Only the first instance to wake is kept, but later ones still set up their own fields.
		if(instance == null){
			instance = this;
		}
		
		_myGO = gameObject;
		_myTransform = transform;

		_titleTransform = _myTransform.Find("Title").GetComponent<RectTransform>();
		_txtLoadingMessage = _myTransform.Find("Loading message/TxtLoading").GetComponent<Text>();
		_txtLoadingMessageGO = _myTransform.Find("Loading message").gameObject;
		_loadingBarImage = _myTransform.Find("LoadingBar").GetComponent<Image>();

		string _lAR = MainController.instance.CurrentAspectRatio;
		// The title offset and scale change only for the "169", "1610" and "32" values; any other
		// value keeps the layout from the scene.
		if(_lAR == "169"){
			_titleTransform.anchoredPosition = new Vector2(0f, -47f);
			_titleTransform.localScale = new Vector3(1.4f, 1.4f, 1f);
		}else if(_lAR == "1610" || _lAR == "32"){
			_titleTransform.anchoredPosition = new Vector2(0f, -25f);
			_titleTransform.localScale = new Vector3(1.3f, 1.3f, 1f);
		}

	}

	// Use this for initialization
	void Start () {
		// The strings are resolved once here, and SplashRandomPhrases only indexes into this
		// array.
		RandomSplashPhrases = new string[32] {
			Language.GetText("RAND_SPLASH_01"), Language.GetText("RAND_SPLASH_02"), Language.GetText("RAND_SPLASH_03"), Language.GetText("RAND_SPLASH_04"), Language.GetText("RAND_SPLASH_05"), Language.GetText("RAND_SPLASH_06"), Language.GetText("RAND_SPLASH_07"), Language.GetText("RAND_SPLASH_08"), Language.GetText("RAND_SPLASH_09"), Language.GetText("RAND_SPLASH_10"),
			Language.GetText("RAND_SPLASH_11"), Language.GetText("RAND_SPLASH_12"), Language.GetText("RAND_SPLASH_13"), Language.GetText("RAND_SPLASH_14"), Language.GetText("RAND_SPLASH_15"), Language.GetText("RAND_SPLASH_16"), Language.GetText("RAND_SPLASH_17"), Language.GetText("RAND_SPLASH_18"), Language.GetText("RAND_SPLASH_19"), Language.GetText("RAND_SPLASH_20"), 
			Language.GetText("RAND_SPLASH_21"), Language.GetText("RAND_SPLASH_22"), Language.GetText("RAND_SPLASH_23"), Language.GetText("RAND_SPLASH_24"), Language.GetText("RAND_SPLASH_25"), Language.GetText("RAND_SPLASH_26"), Language.GetText("RAND_SPLASH_27"), Language.GetText("RAND_SPLASH_28"), Language.GetText("RAND_SPLASH_29"), Language.GetText("RAND_SPLASH_30"),
			Language.GetText("RAND_SPLASH_31"), Language.GetText("RAND_SPLASH_32")
		};

		_loadingBarImage.fillAmount = 0.6f;
		// Fires at once and then every 1.5 seconds until ManageButtons cancels it by the same
		// method name.
		InvokeRepeating("SplashRandomPhrases", 0f, 1.5f);
	}

	public void Show () {
		_myGO.SetActive(true);
	}

	public void Hide () {
		_myGO.SetActive(false);
	}

	public bool IsActive () {
		return _myGO.activeSelf;
	}

	void SplashRandomPhrases () {
		// Random.Range with int arguments excludes the upper bound, so the index runs from 0 to
		// Length - 1.
		_txtLoadingMessage.text = RandomSplashPhrases[UnityEngine.Random.Range(0, RandomSplashPhrases.Length)] + "...";

		// Grows the bar by 15% of its current value: 0.6 becomes 0.69, then 0.79, then 0.91, and
		// the fourth tick, at 4.5 seconds, would pass 1, which Image.fillAmount clamps to full.
		_loadingBarImage.fillAmount += _loadingBarImage.fillAmount * 0.15f;
	}

	public void ManageButtons () {
		// Stops the phrase and bar updates before hiding their objects, then hands control to the
		// game start.
		CancelInvoke("SplashRandomPhrases");
		_txtLoadingMessageGO.SetActive(false);
		_loadingBarImage.enabled = false;

		NewLevelController.instance.StartGame();
	}
}
