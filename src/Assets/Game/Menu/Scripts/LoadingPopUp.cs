/*
 * Keeps one persistent loading overlay: Awake registers the first instance, sets the localized
 * label and hides it, and ShowLoading changes the object only when its state differs.
 */
using UnityEngine;
using UnityEngine.UI;

public class LoadingPopUp : MonoBehaviour {

	public static LoadingPopUp Instance;
	public Text txtLoading;
	private GameObject _myGO;

	void Awake(){
		if (Instance == null) {
			Instance = this;
		} else {
			DestroyObject (this);
		}

		DontDestroyOnLoad(this);
		_myGO = gameObject;

		txtLoading.text = Language.GetText ("WORD_LOADING");

		ShowLoading (false);
	}

	public void ShowLoading(bool activate){
		if (_myGO.activeSelf && !activate) {
			_myGO.SetActive(false);
		} else if (!_myGO.activeSelf && activate) {
			_myGO.SetActive(true);
		}
	}
}
