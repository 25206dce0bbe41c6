/*
 * Plays a two-page comic that leads into the team-choice screen. Each Play call uses _currentPage
 * to pick what to do and then increments it: the first call starts PlayPage1, the second starts
 * PlayPage2, and any later call hides the comic. Each page coroutine reveals its vignettes on
 * timed waits and then shows the Next button, labelled "Next" and then "Start". The Next button
 * calls Play again, and Skip calls Hide(false). Hide(false) opens the choice screen without its
 * close button, and Hide(true), used at startup, does not.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

/// <summary>
/// 	This is the screen that explain to the player the reason for the decision made on Choice, in the form of a comic.
/// </summary>
public class CanvasScreenComicChoice_script : MonoBehaviour
{
	public static CanvasScreenComicChoice_script Instance;

	private Transform _myTransform;
	private Canvas _myCanvas;

	#region Page 1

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
	public Text _page1_Vignette2_Bubble3Text;

	#endregion Page 1

	#region Page 2

	[Header ("Page 2")]
	public GameObject _page2GO;

	[Header ("Page 2 - Vignette 1")]
	public Transform _page2_Vignette1Transform;
	private RectTransform _page2_Vignette1RT;
	public Animator _page2_Vignette1Animator;
	public Text _page2_Vignette1_Bubble1Text;

	#endregion Page 2

	#region Next Button

	[Header ("Next Page button")]
	public Animator _myNextButtonAnimator;
	public Button _myNextButton;
	public Text _myNextButtonText;

	#endregion Next Button

	#region Skip Comic Button

	[Header ("Skip Comic button")]
	public Button _mySkipButton;
	public Text _mySkipButtonText;

	#endregion Skip Comic Button

	#region Black Screen

	[Header ("Black Image")]
	public GameObject _myBlackScreen;

	#endregion Black Screen

	/// <summary>
	/// Set to 1 in Start; this class never resets it, so once it passes 2 every Play just hides the
	/// comic.
	/// </summary>
	private byte _currentPage;
	
	void Awake ()
	{
		Instance = this;
		_myTransform = this.transform;
		_myCanvas = this.GetComponent<Canvas> ();
		_page1_Vignette1RT = _page1_Vignette1Transform.GetComponent<RectTransform> ();
		_page1_Vignette2RT = _page1_Vignette2Transform.GetComponent<RectTransform> ();
		_page2_Vignette1RT = _page2_Vignette1Transform.GetComponent<RectTransform> ();
	}

	void Start ()
	{
		_currentPage = 1;

		// Aspect-ratio keys not listed here keep the editor scale and positions.
		switch ( MainController.instance.CurrentAspectRatio )
		{
			case "32":
				_page1_Vignette1Transform.localScale = new Vector3(0.825f, 0.825f, 1);
				_page1_Vignette2Transform.localScale = new Vector3(0.825f, 0.825f, 1);
				_page1_Vignette2RT.anchoredPosition = new Vector2 (8f, -473f);
				_page2_Vignette1Transform.localScale = new Vector3(0.825f, 0.825f, 1);
				_page2_Vignette1RT.anchoredPosition = new Vector2 (0, -75f);
				break;
			case "43":
				_page1_Vignette1Transform.localScale = new Vector3(0.73f, 0.73f, 1);
				_page1_Vignette2Transform.localScale = new Vector3(0.73f, 0.73f, 1);
				_page1_Vignette1RT.anchoredPosition = new Vector2 (0, -60f - 0);
				_page1_Vignette2RT.anchoredPosition = new Vector2 (8f, -400);
				_page2_Vignette1Transform.localScale = new Vector3(0.73f, 0.73f, 1);
				_page2_Vignette1RT.anchoredPosition = new Vector2 (0, -60f);
				break;
			case "169":
			case "1610":
				_page1_Vignette1Transform.localScale = Vector3.one;
				_page1_Vignette2Transform.localScale = Vector3.one;
				_page1_Vignette2RT.anchoredPosition = new Vector2 (8f, -553f);
				_page2_Vignette1Transform.localScale = Vector3.one;
				_page2_Vignette1RT.anchoredPosition = new Vector2 (0, -87.1f);
				break;
			case "200":
			case "12":
				_page1_Vignette1Transform.localScale = Vector3.one;
				_page1_Vignette2Transform.localScale = Vector3.one;
				// Evaluates to -205 on the y axis for the tallest ratios.
				_page1_Vignette1RT.anchoredPosition = new Vector2 (0, -80 - 75 - 50f);
				_page1_Vignette2RT.anchoredPosition = new Vector2 (8f, -673f);
				_page2_Vignette1Transform.localScale = Vector3.one;
				_page2_Vignette1RT.anchoredPosition = new Vector2 (0, -80 - 75 - 50f);
				break;
		}
		
		_mySkipButton.onClick.AddListener(() =>{Hide(false);});
		_myNextButton.onClick.AddListener (() =>{Play ();});

		_mySkipButtonText.text = Language.GetText ("BUTTON_SKIP");
		_page1_Vignette1_Bubble1Text.text = Language.GetText ("COMIC_CHOICE_PAGE_1_VIGNETTE_1_1");
		_page1_Vignette1_Bubble2Text.text = Language.GetText ("COMIC_CHOICE_PAGE_1_VIGNETTE_1_2");
		_page1_Vignette2_Bubble1Text.text = Language.GetText ("COMIC_CHOICE_PAGE_1_VIGNETTE_2_1");
		_page1_Vignette2_Bubble2Text.text = Language.GetText ("COMIC_CHOICE_PAGE_1_VIGNETTE_2_2");
		_page1_Vignette2_Bubble3Text.text = Language.GetText ("COMIC_CHOICE_PAGE_1_VIGNETTE_2_3");
		_page2_Vignette1_Bubble1Text.text = Language.GetText ("COMIC_CHOICE_PAGE_2_VIGNETTE_1_1");

		// True so that hiding at startup does not open the choice screen.
		Hide (true);
	}

	public bool IsActive()
	{
		return gameObject.activeSelf;
	}

	/// <summary>
	/// Trace: _currentPage 1 plays page 1 and becomes 2; Next plays page 2 and becomes 3; the next
	/// tap calls Hide(false), which opens the choice screen, and the counter becomes 4.
	/// </summary>
	public void Play()
	{
		gameObject.SetActive (true);
		_myCanvas.enabled = true;

		if ( _currentPage == 1 )
		{
			StartCoroutine (PlayPage1 ());
		}
		else if ( _currentPage == 2 )
		{
			StartCoroutine (PlayPage2 ());
		}
		else
		{
			Hide (false);
		}
		// StartCoroutine runs the page up to its first yield before this increment executes.
		_currentPage++;
	}

	#region Play Page Methods

	IEnumerator PlayPage1 ()
	{
		_page1GO.SetActive (true);
		_page2GO.SetActive (false);

		//Comic info
		_page1_Vignette1Transform.gameObject.SetActive (true);
		// Enabling the Animator starts the vignette's animation; the second vignette stays hidden
		// through the 1.8 second wait.
		_page1_Vignette1Animator.enabled = true;
		_page1_Vignette2Transform.gameObject.SetActive (false);
		//Wait for the show animation of the vignette finish
		yield return new WaitForSeconds (1.8f);

		//Comic info
		_page1_Vignette2Transform.gameObject.SetActive (true);
		_page1_Vignette2Animator.enabled = true;
		yield return new WaitForSeconds (1.5f);

		//Set the next button text to be 'Next'
		_myNextButtonText.text = Language.GetText ("NEXT");
		//Show the Next button
		_myNextButtonAnimator.SetTrigger (Renmera_script.anim_show);

		yield return null;
	}

	IEnumerator PlayPage2 ()
	{
		//Next button hide animation
		_myNextButtonAnimator.SetTrigger (Renmera_script.anim_hide);

		//Black screen
		_myBlackScreen.SetActive (true);
		//wait for the animation with the black screen
		yield return new WaitForSeconds (0.65f);
		// The black screen stays on 0.65 seconds; then page 2 replaces page 1.
		_myBlackScreen.SetActive (false);

		_page2GO.SetActive (true);
		_page1GO.SetActive (false);

		//Comic info
		_page2_Vignette1Transform.gameObject.SetActive (true);
		_page2_Vignette1Animator.enabled = true;
		yield return new WaitForSeconds (1.9f);

		//Set the next button text to be 'Start'
		_myNextButtonText.text = Language.GetText ("START");
		//Show the Next button
		_myNextButtonAnimator.SetTrigger (Renmera_script.anim_show);

		yield return null;
	}
	#endregion Play Page Methods

	public void Hide(bool isHideOnAwake = false)
	{
		gameObject.SetActive (false);

		// The null check skips the choice screen if it has no instance; the flag skips it at
		// startup.
		if (!isHideOnAwake && CanvasScreenChoice_script.Instance != null) {
			//Show the Choice message with no option to close the screen.
			CanvasScreenChoice_script.Instance.Show (false);
		}
	}
}
