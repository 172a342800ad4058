/*
 * Reports one hit to the MissionControl on _Main the first time a Player-tagged object collides,
 * then latches IsHitted so later collisions add nothing.
 */
using UnityEngine;

public class NegativeHit : MonoBehaviour {
	public AudioClip Sound;
	public static GUISkin skin;
    
    private int IsHitted; 
	
	void OnCollisionEnter(Collision collision) 
	{
		if (collision.gameObject.tag == "Player")
		{
			GameObject g = GameObject.Find("_Main");
			MissionControl mcontrol = g.GetComponent<MissionControl>();
            

			if (IsHitted == 0)
			{
			    IsHitted = 1;
			
    			mcontrol.AddHit(1);
                Debug.Log("Add hit");
			}
		}
	}
}
