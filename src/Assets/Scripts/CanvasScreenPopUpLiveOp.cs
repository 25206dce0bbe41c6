/*
 * Empty component with no fields or methods, so attaching it adds no behaviour.
 */
using UnityEngine;
using UnityEngine.UI;

public class CanvasScreenPopUpLiveOp : MonoBehaviour {
	

}
