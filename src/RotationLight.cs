/*
 * Pulses the object's scale between minsize and maxsize while its renderer is on; the H key can
 * toggle the renderer.
 */
using UnityEngine;

public class RotationLight : MonoBehaviour {

	private float sc = 0.1f;
	public float minsize;
	private float step = 0.1f;
	public float onoffspeed = 0.02f;
	public float maxsize = 1f;
	public float startsize = 1f;

	public bool OnOffSwitch = true;

	// Use this for initialization
	void Start () {
		step =  onoffspeed;
		sc = startsize;
	}
	
	// Update is called once per frame
	void Update () {
		
		if (OnOffSwitch && Input.GetKeyDown(KeyCode.H)){
			renderer.enabled = !renderer.enabled;
		}

		if (renderer.enabled){
		
			// The rate is step*100 per second, so onoffspeed 0.02 gives 2 units per second;
			// direction flips only after a bound is crossed, so sc can overshoot by one frame.
			sc += step * Time.deltaTime * 100f;
			if (sc>=maxsize){
				step = -onoffspeed;
			}
			if (sc<=minsize){
				step = onoffspeed; 
			}


			transform.localScale = new Vector3(sc,sc,sc);
		}

	}
}
