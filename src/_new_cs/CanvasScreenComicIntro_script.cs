/*
 * Drives a two-page intro comic. Start scales and places the four vignettes for the aspect ratio
 * that MainController reports, fills every text from Language, wires the Skip and Next buttons,
 * and then hides the screen. Each call to Play shows the screen, hides the tutorial and branches
 * on _currentPage. Page 1 runs PlayPage1; page 2 logs an analytics step and runs PlayPage2; any
 * later value logs another step and closes. The page coroutines reveal the vignettes one after
 * another and then bring in the Next button, so that same button both advances the comic and
 * finally closes it.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class CanvasScreenComicIntro_script : MonoBehaviour {
	/// <summary>
	/// Set in Awake with no check, so if several copies exist, the one that woke last is the one
	/// kept.
	/// </summary>
	public static CanvasScreenComicIntro_script Instance;

	private Transform _myTransform;
	private GameObject _myGO;

	[Header ("Page 1")]
	public GameObject _page1GO;

	[Header ("Page 1 - Vignette 1")]
	public Transform _page1_Vignette1Transform;
	private RectTransform _page1_Vignette1RT;
	public Animator _page1_Vignette1Animator;
	public Text _page1_Vignette1_Bubble1Text;
	public Text _page1_Vignette1_Bubble2Text;

	[Header ("Page 1 - Vignette 2")]
	public Transform _page1_Vignette2Transform;
	private RectTransform _page1_Vignette2RT;
	public Animator _page1_Vignette2Animator;
	public Text _page1_Vignette2_Bubble1Text;
	public Text _page1_Vignette2_Bubble2Text;
	public Text _page1_Vignette2_Year1Text;
	public Text _page1_Vignette2_Year2Text;
	public Text _page1_Vignette2_Year3Text;
	public Text _page1_Vignette2_Year4Text;
	public Text _page1_Vignette2_CrackText;

	[Header ("Page 2")]
	public GameObject _page2GO;

	[Header ("Page 2 - Vignette 1")]
	public Transform _page2_Vignette1Transform;
	private RectTransform _page2_Vignette1RT;
	public Animator _page2_Vignette1Animator;
	public Text _page2_Vignette1_Bubble1Text;
	public Text _page2_Vignette1_Bubble2Text;
	public Text _page2_Vignette1_Bubble3Text;

	[Header ("Page 2 - Vignette 2")]
	public Transform _page2_Vignette2Transform;
	private RectTransform _page2_Vignette2RT;
	public Animator _page2_Vignette2Animator;
	public Text _page2_Vignette2_Bubble1Text;
	public Text _page2_Vignette2_Bubble2Text;
	public Text _page2_Vignette2_Bubble3Text;
	public Text _page2_Vignette2_Bubble4Text;

	[Header ("Next Page button")]
	public Animator _myNextButtonAnimator;
	public Button _myNextButton;
	public Text _myNextButtonText;

	[Header ("Skip Comic button")]
	public Button _mySkipButton;
	public Text _mySkipButtonText;

	[Header ("Black Image")]
	public GameObject _myBlackScreen;

	/// <summary>
	/// The page the next Play call will show: set to 1 in Start and raised by one after every Play
	/// call; 3 and above means the comic is finished.
	/// </summary>
	private byte _currentPage;

	/// <summary>
	/// Caches the RectTransforms here because Start needs them to set anchoredPosition, and Awake
	/// always runs before Start.
	/// </summary>
	void Awake () {
		Instance = this;

		_myTransform = this.transform;
		_myGO = this.gameObject;

		_page1_Vignette1RT = _page1_Vignette1Transform.GetComponent<RectTransform> ();
		_page1_Vignette2RT = _page1_Vignette2Transform.GetComponent<RectTransform> ();
		_page2_Vignette1RT = _page2_Vignette1Transform.GetComponent<RectTransform> ();
		_page2_Vignette2RT = _page2_Vignette2Transform.GetComponent<RectTransform> ();
	}

	void Start () {
		_currentPage = 1;

		// An aspect-ratio string that matches none of these cases leaves the vignettes at the
		// scale and position set in the scene. For example, "43" shrinks all four vignettes to
		// 0.73 and moves both vignettes on each page.
		switch (MainController.instance.CurrentAspectRatio) {
		case "32":
			// At "32" only vignette 2 of each page is moved; vignette 1 keeps its authored
			// position and is just scaled to 0.825.
			_page1_Vignette1Transform.localScale = new Vector3 (0.825f, 0.825f, 1.0f);
			_page1_Vignette2Transform.localScale = new Vector3 (0.825f, 0.825f, 1.0f);
			_page1_Vignette2RT.anchoredPosition = new Vector2 (0.0f, -473.0f);

			_page2_Vignette1Transform.localScale = new Vector3 (0.825f, 0.825f, 1.0f);
			_page2_Vignette2Transform.localScale = new Vector3 (0.825f, 0.825f, 1.0f);
			_page2_Vignette2RT.anchoredPosition = new Vector2 (0.0f, -295.0f);
			break;
		case "43":
			_page1_Vignette1Transform.localScale = new Vector3 (0.73f, 0.73f, 1.0f);
			_page1_Vignette2Transform.localScale = new Vector3 (0.73f, 0.73f, 1.0f);
			_page1_Vignette1RT.anchoredPosition = new Vector2 (0.0f, -60.0f);
			_page1_Vignette2RT.anchoredPosition = new Vector2 (0.0f, -400.0f);

			_page2_Vignette1Transform.localScale = new Vector3 (0.73f, 0.73f, 1.0f);
			_page2_Vignette2Transform.localScale = new Vector3 (0.73f, 0.73f, 1.0f);
			_page2_Vignette1RT.anchoredPosition = new Vector2 (0.0f, -60.0f);
			_page2_Vignette2RT.anchoredPosition = new Vector2 (0.0f, -250.0f);
			break;
		case "169":
		// 16:9 and 16:10 share one layout at full scale; only vignette 2 on each page is
		// repositioned.
		case "1610":
			_page1_Vignette1Transform.localScale = Vector3.one;
			_page1_Vignette2Transform.localScale = Vector3.one;
			_page1_Vignette2RT.anchoredPosition = new Vector2 (0.0f, -554.0f);

			_page2_Vignette1Transform.localScale = Vector3.one;
			_page2_Vignette2Transform.localScale = Vector3.one;
			_page2_Vignette2RT.anchoredPosition = new Vector2 (0.0f, -342.0f);
			break;
		case "200":
		case "12":
			_page1_Vignette1Transform.localScale = Vector3.one;
			_page1_Vignette2Transform.localScale = Vector3.one;
			_page1_Vignette1RT.anchoredPosition = new Vector2 (0.0f, -205.0f);
			_page1_Vignette2RT.anchoredPosition = new Vector2 (0.0f, -673.0f);

			_page2_Vignette1Transform.localScale = Vector3.one;
			_page2_Vignette2Transform.localScale = Vector3.one;
			_page2_Vignette1RT.anchoredPosition = new Vector2 (0.0f, -205.0f);
			_page2_Vignette2RT.anchoredPosition = new Vector2 (0.0f, -470.0f);
			break;
		}

		// The listeners are added only once, here, so pressing Next always routes through Play and
		// its page counter.
		_mySkipButton.onClick.AddListener (delegate() {
			SkipComic();
		});

		_myNextButton.onClick.AddListener (delegate() {
			Play ();
		});

		_mySkipButtonText.text = Language.GetText ("SKIP_INTRO");

		_page1_Vignette1_Bubble1Text.text = Language.GetText ("COMIC_INTRO_PAGE_1_VIGNETTE_1_1");
		_page1_Vignette1_Bubble2Text.text = Language.GetText ("COMIC_INTRO_PAGE_1_VIGNETTE_1_2");
		_page1_Vignette2_Bubble1Text.text = Language.GetText ("COMIC_INTRO_PAGE_1_VIGNETTE_2_1");
		// All four year labels show the same localized string with a colon appended.
		_page1_Vignette2_Year1Text.text = _page1_Vignette2_Year2Text.text = _page1_Vignette2_Year3Text.text = _page1_Vignette2_Year4Text.text = Language.GetText ("COMIC_INTRO_PAGE_1_VIGNETTE_2_2") + ":";
		_page1_Vignette2_CrackText.text = Language.GetText ("COMIC_INTRO_PAGE_1_VIGNETTE_2_3");
		_page1_Vignette2_Bubble2Text.text = Language.GetText ("COMIC_INTRO_PAGE_1_VIGNETTE_2_4");

		_page2_Vignette1_Bubble1Text.text = Language.GetText ("COMIC_INTRO_PAGE_2_VIGNETTE_1_1");
		_page2_Vignette1_Bubble2Text.text = Language.GetText ("COMIC_INTRO_PAGE_2_VIGNETTE_1_2");
		_page2_Vignette1_Bubble3Text.text = Language.GetText ("COMIC_INTRO_PAGE_2_VIGNETTE_1_3");
		_page2_Vignette2_Bubble1Text.text = Language.GetText ("COMIC_INTRO_PAGE_2_VIGNETTE_2_1");
		_page2_Vignette2_Bubble2Text.text = Language.GetText ("COMIC_INTRO_PAGE_2_VIGNETTE_2_2");
		_page2_Vignette2_Bubble3Text.text = Language.GetText ("COMIC_INTRO_PAGE_2_VIGNETTE_2_3");
		_page2_Vignette2_Bubble4Text.text = Language.GetText ("COMIC_INTRO_PAGE_2_VIGNETTE_2_4");

		// Start ends by hiding the screen, so the comic stays inactive until something calls Play.
		Hide();
    }

	public bool IsActive () {
		return _myGO.activeSelf;
	}

	/// <summary>
	/// Show must come before StartCoroutine, because Unity refuses to start a coroutine on an
	/// inactive GameObject.
	/// </summary>
	public void Play () {
		Show ();
		Tutorial_script.instance.Hide ();

		if (_currentPage == 1) {
			StartCoroutine (PlayPage1 ());
		}
		else if (_currentPage == 2) {
			// COMIC_NEXT
			AnalyticController.instance.FirstSteps (Renmera_script.FIRST_STEP_COMIC_NEXT);

			StartCoroutine (PlayPage2 ());
		}
		else {
			// COMIC_START
			AnalyticController.instance.FirstSteps (Renmera_script.FIRST_STEP_COMIC_START);

			Hide ();
		}

		// The counter rises after the branch runs, so the first call plays page 1, the second
		// plays page 2 and the third closes the comic.
		_currentPage++;
	}

	void Show () {
		_myGO.SetActive (true);
	}

	/// <summary>
	/// Timeline: vignette 1 starts at once, vignette 2 appears at 1.8 s, and the Next button,
	/// labelled NEXT, shows at 3.3 s.
	/// </summary>
	IEnumerator PlayPage1 () {
		// SHOW PAGE1
		_page1GO.SetActive (true);
		_page2GO.SetActive (false);

		// SHOW VIGNETTE 1
		_page1_Vignette1Transform.gameObject.SetActive (true);
		_page1_Vignette1Animator.enabled = true;

		// HIDE VIGNETTE2
		_page1_Vignette2Transform.gameObject.SetActive (false);

		// Vignette 2 stays inactive until this wait ends, so its animation begins only when it is
		// revealed.
		yield return new WaitForSeconds (1.8f);

		// SHOW VIGNETTE 2
		_page1_Vignette2Transform.gameObject.SetActive (true);
		_page1_Vignette2Animator.enabled = true;

		yield return new WaitForSeconds (1.5f);

		_myNextButtonText.text = Language.GetText ("NEXT");
		_myNextButtonAnimator.SetTrigger (Renmera_script.anim_show);

		yield return null;
	}

	IEnumerator PlayPage2 () {
		// The Next button is hidden for the whole page transition and comes back after 0.65 + 1.9
		// + 2.1 = 4.65 s.
		_myNextButtonAnimator.SetTrigger(Renmera_script.anim_hide);

		// The black screen is shown for 0.65 s and switched off just before page 2 replaces page
		// 1.
		_myBlackScreen.SetActive (true);
		yield return new WaitForSeconds (0.65f);
		_myBlackScreen.SetActive (false);
		
		// SHOW PAGE2
		_page2GO.SetActive (true);
		_page1GO.SetActive (false);

		// SHOW VIGNETTE 1
		_page2_Vignette1Transform.gameObject.SetActive (true);
		_page2_Vignette1Animator.enabled = true;

		// HIDE VIGNETTE2
		_page2_Vignette2Transform.gameObject.SetActive (false);

		yield return new WaitForSeconds (1.9f);

		// SHOW VIGNETTE 2
		_page2_Vignette2Transform.gameObject.SetActive (true);
		_page2_Vignette2Animator.enabled = true;

		yield return new WaitForSeconds (2.1f);
		
		// The label changes to START because the next press reaches Play's final branch, which
		// closes the comic.
		_myNextButtonText.text = Language.GetText ("START");
		_myNextButtonAnimator.SetTrigger (Renmera_script.anim_show);
		
		yield return null;
	}

	public void Hide () {
		_myGO.SetActive(false);
	}

	public void SkipComic () {
		// A counter of 2 means page 1 has played but page 2 has not. Both the value 1 (before any
		// Play) and 3 (after page 2) log the second skip event instead.
		if (_currentPage == 2) {
			// COMIC_SKIP
			AnalyticController.instance.FirstSteps (Renmera_script.FIRST_STEP_COMIC_SKIP);
		}
		else {
			// COMIC_SKIP2
			AnalyticController.instance.FirstSteps (Renmera_script.FIRST_STEP_COMIC_SKIP2);
		}

		// Deactivating the GameObject also stops any PlayPage coroutine that is still running.
		Hide ();
	}
}
