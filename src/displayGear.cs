/*
 * Shows the truck's gear as text: 0 shows R, 1 shows N, and higher values show one less, so 3
 * shows 2. The truck is looked up on enable, and if there is none the text stays N.
 */
using UnityEngine;

public class displayGear : MonoBehaviour {

    private tk2dTextMesh thisText;
    private Drivetrain truckScript;

	// Use this for initialization
	void Start () {
        thisText = transform.GetComponent<tk2dTextMesh>();
        thisText.text = "N";
	}

    void OnEnable(){
        truckScript = GameManager.Instance.Truck != null ? GameManager.Instance.Truck.GetComponent<Drivetrain>() : null;	
    }

    void FixedUpdate(){
        if (truckScript != null){
            thisText.text = truckScript.gear == 1 ? "N" : truckScript.gear == 0 ? "R" : (truckScript.gear-1).ToString(); 
        }
    }
}
