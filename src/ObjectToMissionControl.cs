/*
 * Every frame, copies this object's world position to the MissionControl on _Main.
 */
using UnityEngine;

public class ObjectToMissionControl: MonoBehaviour 
{

	private GameObject MainObject;
	private MissionControl MainMissionControl;

	// Use this for initialization
	void Start () {
		MainObject = GameObject.Find("_Main");
		if (MainObject != null)
			{
				MainMissionControl = MainObject.GetComponent<MissionControl>();

			}
	
	}
	
	// Update is called once per frame
	void Update () {

		// If _Main was absent at Start, the reference stays null and no position is sent.
		if (MainMissionControl != null)
		{
			MainMissionControl.UpdatePlayerPos(gameObject.transform.position.x, gameObject.transform.position.y, gameObject.transform.position.z);
		}
	
	}
}
