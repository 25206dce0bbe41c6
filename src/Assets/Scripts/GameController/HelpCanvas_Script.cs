/*
 * Pages through the tutorial objects one at a time, hiding the left button on the first page and
 * the right button on the last.
 */
using UnityEngine;

public class HelpCanvas_Script : MonoBehaviour
{
    public GameObject[] ArrTuto;
    public GameObject   ButtonLeft;
    public GameObject   ButtonRight;

    int CurrentStep;

    void Start()
    {
        CurrentStep = 0;
        // A zero step shows page 0 and sets the buttons.
        MoveStep(0);
    }

    public void MoveStep(int step)
    {
        // Out-of-range moves are ignored entirely.
        if ((CurrentStep + step >= 0) && (CurrentStep + step < ArrTuto.Length))
        {
            ArrTuto[CurrentStep].SetActive(false);
            CurrentStep += step;
            ArrTuto[CurrentStep].SetActive(true);

            ButtonLeft.SetActive(true);
            ButtonRight.SetActive(true);
            if(CurrentStep == 0){
                ButtonLeft.SetActive(false);
             }else if(CurrentStep == (ArrTuto.Length - 1)){
                ButtonRight.SetActive(false);
            }//if
        }
    }
}
