/*
 * Drives one draggable bill inside a ScrollRect. While the bill's content is below BILLEDGE, the
 * bill shrinks with the scroll position and snaps back on release. Once the content reaches the
 * limit, the bill is sent: reset, moved behind its siblings and reported through onSendingBill
 * with its index.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class ScrollBillController : MonoBehaviour
{
	public delegate void SendingBill(int index);
	public event SendingBill onSendingBill;

	private GameObject _myGO;
	private Transform _myTransform;
	private ScrollRect _myScrollRect;
	private Transform _myBill;
	private Image _myBillImage;
	private Transform _myContentBill;

	private RectTransform _myRectTRansform;
	private Vector3 _myPosition;
	private float _snapSpeed;

	private int _myIndex;

	/// <summary>
	/// BILLEDGE is set per aspect ratio in Start and stays 0 for values not listed there.
	/// </summary>
	private float BILLEDGE;

	void Awake()
	{
		_myGO = gameObject;
		_myTransform = transform;
		_myRectTRansform = _myGO.GetComponent<RectTransform>();
		_myPosition = _myRectTRansform.localPosition;
		_myContentBill = _myTransform.Find("ContentBill").transform;
		_myBill = _myTransform.Find("ContentBill/Bill").transform;
		_myBillImage = _myBill.GetComponent<Image>();
		_myScrollRect = _myGO.GetComponent<ScrollRect>();
	}

	void Start()
	{
		switch(MainController.instance.CurrentAspectRatio)
		{
			case "32":
				BILLEDGE = -200;
				break;
			case "43":
				BILLEDGE = -150;
				break;
			case "169":
			case "1610":
			case "200":
			case "12":
				BILLEDGE = -230;
				break;
		}
	}

	/// <summary>
	/// The index sets the sibling order and is the value later passed to onSendingBill.
	/// </summary>
	public void Init(int index)
	{
		_myTransform.SetSiblingIndex(index);
		_snapSpeed = 0.5f;
		_myIndex = index;

		InitDimensions();
	}

	void InitDimensions()
	{
		_myScrollRect.verticalNormalizedPosition = 1.0f;
		_myBill.localScale = new Vector3(1.0f, 1.0f, 1.0f);
		_myBillImage.enabled = true;
		_myRectTRansform.localPosition = _myPosition;
	}

	public void StartDrag()
	{
		if(_myContentBill.position.y >= BILLEDGE)
		{
			_myScrollRect.enabled = false;
			SendBill();
		}
		else
		{
			// Lerp with t equal to 1 returns the target, so the bill's scale simply equals the
			// normalized scroll position and shrinks as the bill moves down from 1.
			_myBill.localScale = Vector3.Lerp(_myBill.localScale, new Vector3(_myScrollRect.verticalNormalizedPosition, _myScrollRect.verticalNormalizedPosition, _myScrollRect.verticalNormalizedPosition), 1.0f);
		}
	}

	public void StopDrag()
	{
		if(!_myScrollRect.enabled)
		{
			_myScrollRect.enabled = true;
		}

		// Snaps back only if the release happens below the limit.
		if(_myContentBill.position.y < BILLEDGE)
		{
			StartCoroutine(SnappingScroll());
		}
	}

	/// <summary>
	/// Each frame halves the remaining distance to the top; starting from 0, it takes 7 frames to
	/// get within 0.01.
	/// </summary>
	IEnumerator SnappingScroll()
	{
		do
		{
			_myScrollRect.verticalNormalizedPosition = Mathf.Lerp(_myScrollRect.verticalNormalizedPosition, 1f, _snapSpeed);
			_myBill.localScale = new Vector3(_myScrollRect.verticalNormalizedPosition, _myScrollRect.verticalNormalizedPosition, _myScrollRect.verticalNormalizedPosition);
			yield return null;
		}
		while(Mathf.Abs(_myScrollRect.verticalNormalizedPosition - 1.0f) > 0.01);
	}

	void SendBill()
	{
		_myBillImage.enabled = false;
		InitDimensions();
		// The first sibling is drawn first in UI order, so the sent bill goes behind the others.
		_myTransform.SetAsFirstSibling();
		if (onSendingBill != null)
		{
			onSendingBill(_myIndex);
		}
	}
}
