/*
 * The first collision with a Player-tagged object plays Sound and adds 1 through
 * MissionControl.AddValue; IsHitted blocks repeat awards.
 */
using UnityEngine;

public class TouchBonus : MonoBehaviour
{
	public AudioClip Sound;
	int IsHitted=0;
	void OnCollisionEnter(Collision collision) 
	{
	if (collision.gameObject.tag=="Player")
	if (IsHitted==0)
	{
	IsHitted=1;//double check
	AudioSource.PlayClipAtPoint(Sound, Camera.main.transform.position);
	GameObject gameMain = GameObject.Find("_Main");
	Debug.Log("Got:"+gameMain.name);
	MissionControl mc=gameMain.GetComponent<MissionControl>();
	mc.AddValue(1);
	}

	}
}
