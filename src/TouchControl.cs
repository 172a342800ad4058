/*
 * Turns a touch that begins over this object into an OnMouseDown message and tints it white,
 * handling at most one hit per frame.
 */
using UnityEngine;
using System;

public class TouchControl : MonoBehaviour {
	public AudioClip Sound;
	public float speed = 0.1f;
	public static DateTime LastTouch=DateTime.MinValue;

void Update() 
{
if(Input.touches.Length > 0) 
	{
RaycastHit hit;
       	hit=new RaycastHit();
int cHits=0;
	 for (int i = 0; i < Input.touchCount; ++i) 
		{
	if(Input.GetTouch(i).phase.Equals(TouchPhase.Began)) 
     		{
		Ray ray = Camera.main.ScreenPointToRay(Input.GetTouch(i).position);
		if ((cHits==0)&&(Physics.Raycast(ray,out hit)))
			{
			// LastTouch is static, so the 50 ms gap is shared by every TouchControl instance.
			TimeSpan ss= DateTime.Now-LastTouch;
			if ((hit.transform.gameObject==this.gameObject) 
			&& (ss.TotalMilliseconds>50))
				{
				renderer.material.color=Color.white;
				cHits=1;				
				LastTouch=DateTime.Now;
				hit.transform.gameObject.SendMessage("OnMouseDown");
				}
			}
	
		}
	      }
	}

}
}
