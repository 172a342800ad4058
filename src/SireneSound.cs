/*
 * Toggles a looping siren and the Rotation child renderers whenever a finger first touches the
 * _SireneButton joystick. The H key toggles the sound alone. Hiding the renderers also pauses
 * RotationLight's scaling, since it animates only while its renderer is enabled.
 */
using UnityEngine;
using System.Collections;

public class SireneSound : MonoBehaviour {
	public AudioSource sirenesound;
	private bool LastSirenePress;
	private GameObject sireneButton;
	
	// Use this for initialization
	void Start () {
        sireneButton = GameObject.Find("_SireneButton");
        if (sireneButton == null) {
		Debug.Log("SireneSound: Cannot find sirene button 1st time!");
		    // Retries once after 0.1 s in case the button does not exist yet; if still missing,
		    // only the H key works.
		    StartCoroutine(FindSireneButton());
        }
	}

	IEnumerator FindSireneButton()
    {
		Debug.Log("WaitFindSireneButton");
		yield return new WaitForSeconds(0.1f);
        sireneButton = GameObject.Find("_SireneButton");
		if (sireneButton == null) {
            Debug.LogError("SireneSound: Cannot find sirene button 2nd time!");
		} else {
		    Debug.Log("SireneSound: Sirene object found!");
		}
    }
	
	void TurnRotationLights(bool Status) {
		Transform[] transforms = GetComponentsInChildren<Transform>();
		if (transforms != null) {
			foreach (Transform t in transforms) {
				// IndexOf of 0 means the name starts with Rotation; GetComponentsInChildren also
				// returns this object's own transform.
				if (t != null && t.name.IndexOf("Rotation") == 0) {
					t.renderer.enabled = Status;
				}
			}
		}
	}
    
   	// Update is called once per frame
	void Update () {
        if (sireneButton != null) {
            // Acts only on a press edge, down now but up last frame, so holding the button does
            // not toggle every frame.
            if (!LastSirenePress && sireneButton.GetComponent<Joystick> ().IsFingerDown ()) {
			    if(!sirenesound.isPlaying){
				    sirenesound.loop = true;
				    sirenesound.Play();
				    TurnRotationLights(true);
			    }
			    else{
				    sirenesound.Stop();
				    TurnRotationLights(false);
			    }
            }
            LastSirenePress = sireneButton.GetComponent<Joystick> ().IsFingerDown ();
		
		}

		// H toggles only the sound; RotationLight reads the same key to toggle its own renderer.
		if (Input.GetKeyDown (KeyCode.H)) {
			if(!sirenesound.isPlaying){
				sirenesound.loop = true;
				sirenesound.Play();
			}
			else{
				sirenesound.Stop();
			}
		}
		
	}
}
