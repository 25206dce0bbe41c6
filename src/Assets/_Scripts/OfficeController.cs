/*
 * Shows the office variant for a world type and sets its team icon from the player's team. It
 * pauses that variant's Animator while the renderer is not visible to any camera. Every method
 * indexes the arrays by world type.
 */
using UnityEngine;
using UnityEngine.UI;

public class OfficeController : MonoBehaviour
{
	[Header ("Office types")]
	public GameObject[] _arrayOfficesParentGO;
	private Animator[] _arrayOfficesAnimators;
	public Image[] _imgTeamIcon;

	private int _totalOfficeTypes;
	private int _indexCurrentWorldType;

	private void Awake()
	{
		_totalOfficeTypes = _arrayOfficesParentGO.Length;
		_arrayOfficesAnimators = new Animator[_totalOfficeTypes];
		// Builds an Animator array parallel to _arrayOfficesParentGO, so index i in one matches
		// index i in the other.
		for(int i = 0; i < _totalOfficeTypes; ++i)
		{
			_arrayOfficesAnimators[i] = _arrayOfficesParentGO[i].GetComponent<Animator>();
		}
	}

	public void Initialize(int worldType)
	{
		for(int i = 0; i < _totalOfficeTypes; ++i)
		{
			_arrayOfficesParentGO[i].SetActive(i == worldType);
		}
		_indexCurrentWorldType = worldType;
		SetTeamIcon(worldType);
	}

	public void SetTeamIcon(int worldType)
	{
		// With no team the icon is hidden; any team other than MAFIA gets the good icon.
		if (MainController.instance.PData.Team != Renmera_script.TEAM.NONE)
		{
			_imgTeamIcon[worldType].enabled = true;
			if (MainController.instance.PData.Team == Renmera_script.TEAM.MAFIA)
			{
				_imgTeamIcon[worldType].sprite = ImageBank.Instance.BadIcon;
			}
			else
			{
				_imgTeamIcon[worldType].sprite = ImageBank.Instance.GoodIcon;
			}
		}
		else
		{
			_imgTeamIcon[worldType].enabled = false;
		}
	}

	private void OnBecameInvisible()
	{
		_arrayOfficesAnimators[_indexCurrentWorldType].enabled = false;
	}

	private void OnBecameVisible()
	{
		_arrayOfficesAnimators[_indexCurrentWorldType].enabled = true;
	}
}
