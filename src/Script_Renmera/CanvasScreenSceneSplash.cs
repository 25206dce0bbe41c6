/*
 * Drives a loading overlay: a singleton canvas that shows a random localized phrase and either a
 * home or an event background. Awake caches the child references and publishes Instance. Start
 * binds the canvas to the main camera, picks the phrase, and hides the overlay. Callers then use
 * LoadSceneBackground to reveal it and Hide to dismiss it. Start ends with Hide, so a
 * LoadSceneBackground call made before Start runs gets undone.
 */
using UnityEngine;
using UnityEngine.UI;

public class CanvasScreenSceneSplash : MonoBehaviour
{
    public static CanvasScreenSceneSplash Instance;

    private GameObject _myGO;
    private Transform _myTransform;
    private Canvas _myCanvas;
    private GameObject _myBGHome, _myBGEvent;
    private Text _myLoadingText;
    private Image _myLoadingBar;
    private string[] RandomSplashPhrases;

    private void Awake()
    {
        // Each Awake overwrites the static, so the most recently awakened instance is the one
        // other code reaches.
        Instance = this;
        _myTransform = transform;
        _myGO = gameObject;
        _myCanvas = GetComponent<Canvas>();
        _myBGHome = _myTransform.Find("BackGround_HOME").gameObject;
        _myBGEvent = _myTransform.Find("BackGround_EVENT").gameObject;
        _myLoadingText = _myTransform.Find("TxtLoading").GetComponent<Text>();
        _myLoadingBar = _myTransform.Find("LoadingBar").GetComponent<Image>();
    }

    private void Start()
    {
        _myCanvas.worldCamera = Camera.main;

        // Random loading text
        RandomSplashPhrases = new string[]{	Language.GetText("RAND_SPLASH_01"),
											Language.GetText("RAND_SPLASH_02"),
											Language.GetText("RAND_SPLASH_03"),
											Language.GetText("RAND_SPLASH_04"),
											Language.GetText("RAND_SPLASH_05"),
											Language.GetText("RAND_SPLASH_06"),
											Language.GetText("RAND_SPLASH_07"),
											Language.GetText("RAND_SPLASH_08"),
											Language.GetText("RAND_SPLASH_09"),
											Language.GetText("RAND_SPLASH_10"),
											Language.GetText("RAND_SPLASH_11"),
											Language.GetText("RAND_SPLASH_12"),
											Language.GetText("RAND_SPLASH_13"),
											Language.GetText("RAND_SPLASH_14"),
											Language.GetText("RAND_SPLASH_15"),
											Language.GetText("RAND_SPLASH_16"),
											Language.GetText("RAND_SPLASH_17"),
											Language.GetText("RAND_SPLASH_18"),
											Language.GetText("RAND_SPLASH_19"),
											Language.GetText("RAND_SPLASH_20"),
											Language.GetText("RAND_SPLASH_21"),
											Language.GetText("RAND_SPLASH_22"),
											Language.GetText("RAND_SPLASH_23"),
											Language.GetText("RAND_SPLASH_24"),
											Language.GetText("RAND_SPLASH_25"),
											Language.GetText("RAND_SPLASH_26"),
											Language.GetText("RAND_SPLASH_27"),
											Language.GetText("RAND_SPLASH_28"),
											Language.GetText("RAND_SPLASH_29"),
											Language.GetText("RAND_SPLASH_30"),
											Language.GetText("RAND_SPLASH_31"),
											Language.GetText("RAND_SPLASH_32") };
        // The integer overload of Random.Range excludes its maximum, so the index falls in 0..31.
        _myLoadingText.text = RandomSplashPhrases[Random.Range(0, RandomSplashPhrases.Length)] + "...";

        Hide();
    }

    public void Show()
    {
        _myGO.SetActive(true);
    }

    public void Hide()
    {
        // Both backgrounds are cleared so the next LoadSceneBackground call starts from a state
        // where neither is shown.
        _myBGHome.SetActive(false);
        _myBGEvent.SetActive(false);
        _myGO.SetActive(false);
    }

    public bool IsActive()
    {
        // activeSelf reflects only this object's own flag and ignores whether a parent is
        // inactive.
        return _myGO.activeSelf;
    }

    public void LoadSceneBackground(Renmera_script.LEVELS level)
    {
        // For a level other than HOME or EVENT, both backgrounds stay off but the overlay is still
        // shown.
        _myBGHome.SetActive(level == Renmera_script.LEVELS.HOME);
        _myBGEvent.SetActive(level == Renmera_script.LEVELS.EVENT);

        if (level == Renmera_script.LEVELS.EVENT)
            _myLoadingBar.fillAmount = 0.3f;

        Show();
    }
}
