/*
 * Makes a UI button that, when clicked, plays its BillParticles child effect, moves itself to
 * first sibling and raises onSendingBill with the index given to Init.
 */
using UnityEngine;
using UnityEngine.UI;

public class ButtonBillController : MonoBehaviour
{
    public delegate void SendingBill(int index);
    public event SendingBill onSendingBill;

    GameObject _myGO;
    Transform _myTransform;
    Button _myButtonBill;
    ParticleSystem _myParticles;
    int _myIndex;

    private void Awake()
    {
        _myGO = base.gameObject;
        _myTransform = base.transform;
        _myButtonBill = _myTransform.GetComponent<Button>();
        // Throws during Awake if no child named BillParticles exists.
        _myParticles = _myTransform.Find("BillParticles").GetComponent<ParticleSystem>();
    }
    // Start is called before the first frame update
    void Start()
    {
        _myButtonBill.onClick.AddListener(() => OnBillPressed());    
    }

    public void Init(int index)
    {
        // The same index sets both the starting sibling position and the value reported on click.
        _myTransform.SetSiblingIndex(index);
        _myIndex = index;
    }

    void OnBillPressed() {
        _myParticles.Play();
        // As first sibling it draws behind its siblings.
        _myTransform.SetAsFirstSibling();
        if (onSendingBill != null)
            onSendingBill(_myIndex);
    }
}
