/*
 * Reads the first touch. Pushed is true from touch start to touch end, and each lift registers one
 * input with PinataMinigameController. Pressure is clamped to 1..5, or fixed at 1 on devices
 * without pressure support.
 */
using UnityEngine;



public class PinataMinigameInput : MonoBehaviour {

    //PRIVATE VARIABLES
    PinataMinigameController _minigameController;

    PinataMinigameGUIController _myGUI;

    bool _pushed;
    float _pressure;
    float _maxPressure = 5;

    // Use this for initialization
    void Start() {
        _minigameController = PinataMinigameController.instance;
        _myGUI = GetComponent<PinataMinigameGUIController>();
    }

    // Update is called once per frame
    void Update() {
        //TOUCH INPUT
        if (Input.touchCount > 0) {
            if (Input.GetTouch(0).phase == TouchPhase.Began) {
                _pushed = true;
            }
            if (Input.GetTouch(0).phase == TouchPhase.Ended) {
                _pushed = false;
                // One input is registered per lift, not per press, so holding a finger down counts
                // once.
                PinataMinigameController.instance.RegisterInput();
            }
            if (Input.touchPressureSupported) {
                _pressure = GetPressure();
            }
            else {
                _pressure = 1;
            }
        }
    }

    /// <summary>
    /// Clamps the first touch's pressure to 1.._maxPressure. A reading of 7 returns 5, and 0.4
    /// returns 1.
    /// </summary>
    float GetPressure(){
        
        if (Input.GetTouch (0).pressure > _maxPressure) {
            return _maxPressure;
        } else if(Input.GetTouch (0).pressure < 1) {
            return 1;
        } else {
            return Input.GetTouch (0).pressure;
        }
    }

    public bool Pushed{
        get{ 
            return _pushed; 
        }
    }

    public float Pressure{
        get{ 
            return _pressure; 
        }
    }
}
