/*
 * Finds the object named MogaControllerManager and takes its Moga_ControllerManager component,
 * then registers a Moga controller and copies player one's A, B, X and Y key codes from that
 * component. MogaText gains one marker for each step reached.
 */
using UnityEngine;

public class MogaPelrora : MonoBehaviour 
{
	
	private KeyCode aButtonKeyCode;
	private KeyCode bButtonKeyCode;
	private KeyCode xButtonKeyCode;
	private KeyCode yButtonKeyCode;
	
	private GameObject mogaManagerObject; 
	private Moga_ControllerManager mogaManagerScript;
	private bool mogaFound = false;
	private string MogaText = "Moga: ";
	
	void Start () {
		// Find the Moga Manager
		mogaManagerObject = GameObject.Find("MogaControllerManager");
		if(mogaManagerObject != null)
		{
			MogaText = MogaText + "mogaManagerObject ";
			// Get its script
			mogaManagerScript = mogaManagerObject.GetComponent<Moga_ControllerManager>();
			if(mogaManagerScript != null)
			{
				MogaText = MogaText + "Script ";
				// Register Controller
				Moga_Input.RegisterMogaController();
				aButtonKeyCode = mogaManagerScript.p1ButtonA;
				bButtonKeyCode = mogaManagerScript.p1ButtonB;
				xButtonKeyCode = mogaManagerScript.p1ButtonX;
				yButtonKeyCode = mogaManagerScript.p1ButtonY;
				MogaText = MogaText + "Reg ";
				// Set only when both the object and its component were found, after registration
				// and the key-code copy.
				mogaFound = true;
			}
		}
	}

	void Update () {}
    void OnGUI()
    {
    }

}
