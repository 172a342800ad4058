/*
 * Turns a checkpoint marker green and reports to MissionControl once a recognised vehicle has
 * stayed still, aligned and near its centre for five frames. OnTriggerEnter stores the vehicle's
 * collider, Update measures that collider each frame, and OnTriggerExit clears it and turns the
 * marker red again.
 */
using UnityEngine;

public class TriggerEnter : MonoBehaviour {
	public AudioClip Sound;
	public bool SoundPlayed;
	
	public static float PlayerCarSpeed;
	public static float PlayerCarSpeed2;
	/// <summary>
	/// Static, so every checkpoint shares one counter, and a reset by any checkpoint clears the
	/// progress for all of them.
	/// </summary>
	public static int	FramesInCorrectPosition = 0;
	
	public float AllowedRadius = 1.0f;
	public float MinSpeed = 1.0f;
	/// <summary>
	/// Moves the measured point along the vehicle's own forward axis before the distance test, so
	/// the tested point can sit ahead of or behind the object's pivot.
	/// </summary>
	public float VehicleCentarMassOffset;
	
	public string Text = string.Empty;
	public bool RequiresStop = true;
	
	public Material RedMaterial;
	public Material GreenMaterial;
	
	private Collider LastCollider;
    private TriggerEnter trig;

    public int Step;
    public int Function;
	public GameObject maingo;
	
	private float LastDist = 10000.0f;
 
	void Start() {
        maingo = GameObject.Find("_Main");
		SoundPlayed = false;
        trig = GetComponent<TriggerEnter>();
        renderer.sharedMaterial = trig.RedMaterial;
	}
	
	public int GetBeros() {
		return 3;
	}
	
	// Update is called once per frame
	void Update () {
	
		PlayerCarSpeed2 = 500.0f;
		
		if(LastCollider != null) {
			float Dist = Vector3.Distance(new Vector3(LastCollider.transform.position.x+VehicleCentarMassOffset*LastCollider.transform.forward.x, 0, LastCollider.transform.position.z + VehicleCentarMassOffset*LastCollider.transform.forward.z), new Vector3(transform.position.x, 0, transform.position.z));
			// This is the change in distance per second, not true velocity. For example, LastDist
			// 2.00, Dist 1.99 and deltaTime 0.02 give 0.5, which passes. On the first frame after
			// entry the value is compared with the 10000 start value or an old LastDist, so it is
			// huge and the counter resets.
			float Speed = Mathf.Abs(LastDist - Dist) / Time.deltaTime;
			float Angle = Mathf.Abs( Mathf.DeltaAngle(LastCollider.transform.rotation.eulerAngles.y, transform.rotation.eulerAngles.y));
			
			if(Dist<AllowedRadius && Speed<1f) {
			
				// A yaw difference under 15 degrees counts as aligned. Between 15 and 135 degrees
				// the counter is left unchanged, and over 135 degrees only _Main is renamed.
				if(Angle<15f) {
					FramesInCorrectPosition++;	
					renderer.sharedMaterial = trig.GreenMaterial;
				} else
				if(Angle>135f) {
					if(maingo != null) {
						maingo.name = "Turn around";
					}
				}
			} else {
				renderer.sharedMaterial = trig.RedMaterial;
				FramesInCorrectPosition = 0;
			}
			
			// After five qualifying frames, OnCheckpoint is called again on every later frame that
			// still qualifies. Only the sound is limited to one play, through SoundPlayed.
			if(FramesInCorrectPosition>=5) {
				
				GameObject maingo = GameObject.Find("_Main");
				MissionControl mc = maingo.GetComponent<MissionControl>();
				renderer.sharedMaterial = trig.GreenMaterial;
				if(mc.PlayerSpeed<MinSpeed) {
					if(LastCollider.name == "Collider Base" || LastCollider.tag == "Player" || LastCollider.name == "bodyMain") {
						if(Sound!=null && SoundPlayed==false) {
						 	AudioSource.PlayClipAtPoint(Sound, Camera.main.transform.position);
						}
						SoundPlayed = true;
	
						Debug.Log("GET NEXT CHECKPOINT");
						mc.OnCheckpoint(Step, Text, Function, RequiresStop);
					}
				}
			}
			LastDist = Dist;
		}
	}
	
	void OnTriggerEnter(Collider other) {
		
		Debug.Log("Trigger: " + other.name + " " + other.transform.rotation.eulerAngles.z + " " + other.transform.position.z);
		
		if(other.name == "Collider Base" || other.name=="MainBody" || other.name=="bodyMain" || other.name=="Box") {
			LastCollider = other;
		}
	}
	
	void OnTriggerExit(Collider other) {
		if(other.name == "Collider Base" || other.name=="MainBody" || other.name=="bodyMain") {
			GameObject maingo = GameObject.Find("_Main");
			MissionControl mc = maingo.GetComponent<MissionControl>();
			renderer.sharedMaterial = trig.RedMaterial;
			LastCollider = null;
		}
	}
}
